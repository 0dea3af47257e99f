/*
 * Sends analytics events to a UMengLogEvent method on the current Android activity through a
 * lazily created GameObject that persists across scenes. An empty value selects the one-argument
 * Java call, and any other value the two-argument one. Any exception is caught and logged to the
 * console.
 */
using UnityEngine;

public class UMengSdk : MonoBehaviour
{
    private static UMengSdk instance;
    public static UMengSdk GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("UMengSdk").AddComponent<UMengSdk>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public void UMLogEvent(string key, string value = "")
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (value == "")
                {
                    jo.Call("UMengLogEvent", key);
                }
                else
                {
                    jo.Call("UMengLogEvent", key, value);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Unity-ShowAD:" + e.ToString());
        }
    }
}
