/*
 * Keeps the buffs applied to one actor and advances each of them on every physics step. AddBuff
 * ignores a buff whose template is already present, and otherwise first drops the buffs that the
 * new template lists as covered. Buffs leave through RemoveBuff by instance Id, which BuffData
 * reaches through BuffManager when its effect ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorBuff : ActorCompent
{
    private List<BuffData> listBuff = new List<BuffData>();

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        TriggerBuff();
    }

    public void AddBuff(BuffData buffData)
    {
        // When the list is empty, both checks are skipped, so the first buff is always added.
        if (listBuff.Count > 0)
        {
            for (int i = 0; i < listBuff.Count; i++)
            {
                if (listBuff[i].BuffTemp.tempID == buffData.BuffTemp.tempID)
                {
                    return;
                }
            }

            if (buffData.BuffTemp.listCoverBuff.Count > 0)
            {
                for (int i = 0; i < buffData.BuffTemp.listCoverBuff.Count; i++)
                {
                    // Walking backwards keeps the indices valid after RemoveAt, so every matching
                    // buff is removed.
                    for (int j = listBuff.Count - 1; j >= 0; j--)
                    {
                        if (listBuff[j].BuffTemp.tempID == buffData.BuffTemp.listCoverBuff[i])
                        {
                            listBuff.RemoveAt(j);
                        }
                    }
                }
            }
        }

        listBuff.Add(buffData);
    }

    public void RemoveBuff(long buffID)
    {
        for (var i = 0; i < listBuff.Count; i++)
        {
            // Only the first buff with this Id is removed.
            if (listBuff[i].Id == buffID)
            {
                listBuff.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Iterates backwards by index because a buff that ends removes itself from this list during the
    /// loop.
    /// </summary>
    private void TriggerBuff()
    {
        if (listBuff.Count > 0)
        {
            for (var i = listBuff.Count - 1; i >= 0; i--)
            {
                listBuff[i].OnTrigger();
            }
        }
    }
}
