// Stands in for the phone side of the Java bridge (com.unity3d.player.UnityPlayer and its
// currentActivity): rewarded ads, analytics and vibration. Not rebuilt: each call prints one line,
// and a shown ad waits for the host's answer, then answers back through GameObject.SendMessage as
// UnitySendMessage does on the phone.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    /// <summary>Registered by the host under "com.unity3d.player.UnityPlayer".</summary>
    public class UnityPlayerStandIn
    {
        public Activity currentActivity = new Activity();

        /// <summary>How the shown (or the next) rewarded ad ends: the host's "ad ok|fail".</summary>
        public static void EndAd(bool ok)
        {
            Activity.Current?.EndAd(ok);
        }

        /// <summary>Whether an ad is available at every position: the host's "ad on|off".</summary>
        public static void EnableAds(bool on)
        {
            Activity.Current?.adsOn = on;
        }
    }

    /// <summary>The members the game calls through AndroidJavaObject.Call.</summary>
    public class Activity
    {
        internal static Activity Current;
        internal bool adsOn = true;

        private string adPosition, adObject, adMethod;
        private bool? answer;

        public Activity()
        {
            if (Current != null)
            {
                Host.AfterUpdate -= Current.Tick;
            }
            Current = this;
            Host.AfterUpdate += Tick;
        }

        public bool unityIsEnabledAd(string position)
        {
            return adsOn;
        }

        public void unityShowAd(string position, string objectName, string method)
        {
            Print("ad shows: " + position);
            adPosition = position;
            adObject = objectName;
            adMethod = method;
        }

        public void unityLogEvent(string key, string value)
        {
            Print("logEvent " + key + "=" + value);
        }

        public void unityLogEvent(string key, JavaMap map)
        {
            Print("logEvent " + key + " " + map);
        }

        public JavaMap unityLogEventMap()
        {
            return new JavaMap();
        }

        public void UMengLogEvent(string key)
        {
            Print("UMeng " + key);
        }

        public void UMengLogEvent(string key, string value)
        {
            Print("UMeng " + key + "=" + value);
        }

        public void unityVibrate(long ms)
        {
            Print("vibrate " + ms + " ms");
        }

        internal void EndAd(bool ok)
        {
            answer = ok;
        }

        private void Tick(float deltaTime)
        {
            if (adPosition == null || answer == null)
            {
                return;
            }
            bool ok = answer.Value;
            string text = adPosition + (ok ? "|0" : "|1");
            GameObject target = GameObject.Find(adObject);
            adPosition = null;
            answer = null;
            Print("ad ends: " + (ok ? "watched" : "failed"));
            if (target == null)
            {
                Print("no object " + adObject + " for " + adMethod);
                return;
            }
            target.SendMessage(adMethod, text);
        }

        private static void Print(string line)
        {
            Console.WriteLine("[phone] " + line);
        }
    }

    /// <summary>The java.util.HashMap that unityLogEventMap hands out.</summary>
    public class JavaMap
    {
        private readonly Dictionary<string, string> map = new Dictionary<string, string>();

        public void put(string key, string value)
        {
            map[key] = value;
        }

        public override string ToString()
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in map)
            {
                pairs.Add(pair.Key + "=" + pair.Value);
            }
            return "{" + string.Join(", ", pairs) + "}";
        }
    }
}
