/*
 * Bridges the game to methods on the current Android activity for showing ads, checking ad
 * availability and logging analytics events. It does this through AndroidJavaClass calls on the
 * Unity player class. One persistent GameObject named CALLBACK_OBJ hosts the component, so the
 * Java side can report ad results back by object name and method name to OnAdCallback. CreateAd
 * stores a callback per position name before asking Java to show the ad, and OnAdCallback later
 * looks it up. Each Java call catches exceptions and logs them, so where the calls fail,
 * IsEnabledAd returns false.
 */
using UnityEngine;

public class LorbetraSdkUtil : MonoBehaviour
{
    public const string CALLBACK_OBJ = "LorbetraSdkUtil";

    private static LorbetraSdkUtil instance;
    /// <summary>
    /// AddComponent runs Awake right away, which sets instance, so the new component is what gets
    /// returned.
    /// </summary>
    public static LorbetraSdkUtil GetInstance()
    {
        if (instance == null)
        {
            new GameObject(CALLBACK_OBJ).AddComponent<LorbetraSdkUtil>();
        }
        return instance;
    }
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        instance = this;
    }
    void OnDestroy()
    {
        instance = null;
    }

    private System.Collections.Generic.Dictionary<string, System.Action<bool>> callbackMap = new
            System.Collections.Generic.Dictionary<string, System.Action<bool>>();

    /// <summary>
    /// Expects "position|result". A missing result counts as "0", which is success: "Reward" alone
    /// reports true and "Reward|1" reports false. Unknown positions are ignored.
    /// </summary>
    public void OnAdCallback(string positionAdResult)
    {
        var resultsArray = positionAdResult.Split('|');
        string positionName = resultsArray[0];
        string result = resultsArray.Length > 1 ? resultsArray[1] : "0";
        if (callbackMap.ContainsKey(positionName) && callbackMap[positionName] != null)
        {
            callbackMap[positionName](result == "0");
        }
    }

    public void CreateAd(string adPositionName, System.Action<bool> callback = null)
    {
        // A new request for the same position replaces the earlier callback; a null callback means
        // the result is ignored.
        callbackMap[adPositionName] = callback;
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("unityShowAd", adPositionName, CALLBACK_OBJ, "OnAdCallback");
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Unity-ShowAD:" + e.ToString());
        }
    }

    public bool IsEnabledAd(string adPositionName)
    {
        bool result = false;
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                result = jo.Call<bool>("unityIsEnabledAd", adPositionName);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Unity-IsEnabledAd:" + e.ToString());
        }
        return result;
    }

    public void LogEvent(string key, string value = "")
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("unityLogEvent", key, value);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Unity-LogEvent:" + e.ToString());
        }
    }

    public void LogEvent(string key, System.Collections.Generic.Dictionary<string, string> dic)
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                // The Java side supplies the map object; each dictionary pair is put into it
                // before it is sent as the event payload.
                AndroidJavaObject jm = jo.Call<AndroidJavaObject>("unityLogEventMap");
                foreach (var item in dic)
                {
                    jm.Call("put", item.Key, item.Value);
                }
                jo.Call("unityLogEvent", key, jm);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Unity-LogEvent:" + e.ToString());
        }
    }
}
