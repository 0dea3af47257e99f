/*
 * Plain serializable shape that JsonUtility fills from the downloaded config; field names must
 * match the JSON keys.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class GameConfigData
{
    public int CheckCheckSkillLevelUpGameNum;
    public int CheckFingerGuideTime;
    public bool IsInsertVideoOpen;
    public int InsertOpenNum;
    public int FreeLevelUpCd;
    public int[] InsertConfig;
}
