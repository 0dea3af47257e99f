/*
 * A singleton registry of buff templates and the entry point for applying and removing buffs.
 * ReadBuffTemp loads the template text asynchronously, and ReadBuffTempComplete fills the id-keyed
 * dictionary that GetBuffTemp and AddBuff by type read afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffManager : SingleBase<BuffManager>
{
    private Dictionary<int, BuffTemp> dicTemp = new Dictionary<int, BuffTemp>();

    public void ReadBuffTemp(Action<float> progressCallBack)
    {
        SingleBase<ResourcesManager>.getInstance.LoadAsync<TextAsset>(GameConfig.BuffDataTemp,
            GameConfig.DataModulePath, progressCallBack, ReadBuffTempComplete);
    }

    private void ReadBuffTempComplete(TextAsset data)
    {
        string[] line;
        if (data != null)
        {
            // Records are separated by '|'; empty ones are skipped, and a later record with the
            // same id replaces an earlier one.
            line = data.text.Split('|');
            for (int i = 0; i < line.Length; i++)
            {
                if (!string.IsNullOrEmpty(line[i]))
                {
                    BuffTemp temp = new BuffTemp(line[i]);
                    dicTemp[temp.tempID] = temp;
                }
            }
        }
    }

    public void AddBuff(ActorBuff actorBuff , int tempID)
    {
        // ActorBuff may still drop this buff if a buff of the same template is already present.
        BuffData buffData = new  BuffData(actorBuff, tempID);
        actorBuff.AddBuff(buffData);
    }
    
    public void AddBuff(ActorBuff actorBuff , BuffType type)
    {
        // Takes the first matching template in dictionary enumeration order; with no match,
        // nothing is added.
        foreach (var temp in dicTemp)
        {
            if (temp.Value.buffType == type)
            {
                AddBuff(actorBuff, temp.Key);
                break;
            }
        }
    }

    public void RemoveBuff(ActorBuff actorBuff, long buffId)
    {
        actorBuff.RemoveBuff(buffId);
    }

    public BuffTemp GetBuffTemp(int tempID)
    {
        if (dicTemp.ContainsKey(tempID))
        {
            return dicTemp[tempID];
        }

        return null;
    }

    public long CreateBuffDataId()
    {
        return DateTime.UtcNow.Ticks;
    }
}
