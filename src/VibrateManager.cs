using UnityEngine;

/// <summary>
/// Phone vibration through the Java bridge.
/// </summary>
public static class VibrateManager
{
    /// <summary>
    /// Vibrates for ms milliseconds; off the phone the bridge throws and the error is logged.
    /// </summary>
    public static void Vibrate(long ms)
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("unityVibrate", ms);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Unity-Vibrate:" + e.ToString());
        }
    }
}
