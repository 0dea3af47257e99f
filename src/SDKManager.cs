/*
 * Static front end over LorbetraSdkUtil that turns ADTrigger values into ad position names and
 * logs analytics events. ShowVideo logs a _Click event and requests the ad. It then logs _Complete
 * or _Fail from the result and runs the reward callback only on success.
 */
using UnityEngine;
using System.Collections.Generic;
public static class SDKManager
{
    public static void LoadInsertVideo()
    {
    }

    public static void ShowInsertVideo()
    {
        // The interstitial plays only when the config switch is on and the player's GameTotal
        // count has reached InsertOpenNum; with InsertOpenNum 3, a count of 3 or more qualifies.
        if (GameConfig.IsInsertVideoOpen && SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.GameTotal) >= GameConfig.InsertOpenNum)
        {
            ShowVideo(ADTrigger.InsertVideo);
        }
    }

    public static void ShowBanner(bool isShow = true)
    {
    }

    /// <summary>
    /// 显示免费视频
    /// </summary>
    public static void ShowVideo(ADTrigger aDTrigger, System.Action VideoCallBack = null)
    {
        LogEvent(GetTriggerName(aDTrigger) + "_Click");
        LorbetraSdkUtil.GetInstance().CreateAd(GetTriggerName(aDTrigger), result =>
        {
            if (result)
            {
                LogEvent(GetTriggerName(aDTrigger) + "_Complete");
                if (VideoCallBack != null)
                {
                    VideoCallBack();
                }
            }
            else
            {
                LogEvent(GetTriggerName(aDTrigger) + "_Fail");
            }
        });
    }

    public static bool IsEnabledAd(ADTrigger aDTrigger)
    {
        return LorbetraSdkUtil.GetInstance().IsEnabledAd(GetTriggerName(aDTrigger));
    }

    public static void LogEvent(string pointName, string value = "")
    {
        LorbetraSdkUtil.GetInstance().LogEvent(pointName, value);
    }

    /// <summary>
    /// A shared scratch dictionary is cleared on each call before being filled, so later calls
    /// overwrite its contents; duplicate keys keep the last value.
    /// </summary>
    static Dictionary<string, string> dicValue = new Dictionary<string, string>();
    public static void LogEvent(string pointName, params LogEventParams[] value)
    {
        dicValue.Clear();
        for (int i = 0; i < value.Length; i++)
        {
            dicValue[value[i].Key] = value[i].Value;
        }
        LorbetraSdkUtil.GetInstance().LogEvent(pointName, dicValue);
    }

    #region 私有相关

    /// <summary>
    /// 获取触发点名
    /// </summary>
    private static string GetTriggerName(ADTrigger aDTrigger)
    {
        // Position names are the enum member names, so renaming an ADTrigger member changes the
        // name sent to the SDK and the logged event names.
        return aDTrigger.ToString();
    }

    #endregion
}

public class LogEventParams
{
    private string key;
    private string value;

    public string Key
    {
        get { return key; }
        private set { key = value; }
    }

    public string Value
    {
        get { return value; }
        private set { this.value = value; }
    }

    public LogEventParams(string key, string value = "")
    {
        Key = key;
        Value = value;
    }
}
