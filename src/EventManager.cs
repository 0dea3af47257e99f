/*
 * Maps string keys to multicast delegates: Add chains a handler onto a key, Remove unchains it and
 * drops the key once no handlers are left, and Call runs every handler for a key in the order they
 * were added.
 */
using System.Collections.Generic;
using UnityEngine;

public static class EventManager
{
    private static Dictionary<string, GameEvent> mEventDic = new Dictionary<string, GameEvent>();

    public delegate void GameEvent(object data);
    public static void Add(string key, GameEvent ac)
    {
        if (mEventDic.ContainsKey(key))
        {
            // Adding the same handler twice makes it run twice on each Call.
            mEventDic[key] += ac;
        }
        else
        {
            mEventDic[key] = ac;
        }
    }

    public static void Remove(string key, GameEvent ac)
    {
        if (mEventDic.ContainsKey(key))
        {
            mEventDic[key] -= ac;
            if (mEventDic[key] == null)
            {
                mEventDic.Remove(key);
            }
        }
    }

    public static void Call(string key, object data = null)
    {
        if (mEventDic.ContainsKey(key) && mEventDic[key] != null)
        {
            mEventDic[key](data);
        }
    }
}
