/*
 * Fetches a JSON config over HTTP and copies its values into the static GameConfig fields.
 * DownloadConfig starts the coroutine through TaskManager. On a network or HTTP error, only the
 * error text is logged and GameConfig keeps its current values. Parse or copy failures are caught
 * and passed to DebugTools, which prints only when its log switch is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class DownloadGameConfig : SingleBase<DownloadGameConfig>
{
    private static readonly String DownloadPath = "https://config.example/GameConfig/raw/master/CityDestructionKing";

    public void DownloadConfig()
    {
        TaskManager.CreateTask(YieldDownload()).Start();
    }

    IEnumerator YieldDownload()
    {
        using (UnityWebRequest www = UnityWebRequest.Get(DownloadPath))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                try
                {
                    GameConfigData data = JsonUtility.FromJson<GameConfigData>(www.downloadHandler.text);
                    if (data != null)
                    {
                        GameConfig.CheckCheckSkillLevelUpGameNum = data.CheckCheckSkillLevelUpGameNum;
                        GameConfig.CheckFingerGuideTime = data.CheckFingerGuideTime;
                        GameConfig.IsInsertVideoOpen = data.IsInsertVideoOpen;
                        GameConfig.InsertOpenNum = data.InsertOpenNum;
                        GameConfig.FreeLevelUpCd = data.FreeLevelUpCd;
                        GameConfig.DicInsertVideoConfig.Clear();
                        // InsertConfig is read as flat triples: the first two ints form the key
                        // array and the third is the value. So [1,2,5,3,4,6] gives two entries,
                        // and elements left over past a multiple of three are ignored.
                        int entryCount = data.InsertConfig.Length / 3;
                        for (int i = 0; i < entryCount; i++)
                        {
                            GameConfig.DicInsertVideoConfig.Add(new int[] { data.InsertConfig[i * 3], data.InsertConfig[i * 3 + 1] }, data.InsertConfig[i * 3 + 2]);
                        }
                    }
                }
                catch (Exception e)
                {
                    DebugTools.Log(e, DebugType.Error);
                }
            }
        }
    }
}
