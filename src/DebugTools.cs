/*
 * Sends messages to Unity's console at the chosen severity only while the static IsOpenLog flag is
 * set; it starts false, so calls do nothing by default.
 */
using UnityEngine;
using System;

public static class DebugTools
{
    public static bool IsOpenLog = false;

    public static void Log(object o, DebugType type = DebugType.Normal)
    {
        if (!IsOpenLog)
        {
            return;
        }
        switch (type)
        {
            case DebugType.Normal:
                Debug.Log(o);
                break;
            case DebugType.Error:
                Debug.LogError(o);
                break;
            case DebugType.Warning:
                Debug.LogWarning(o);
                break;
            // The message text is wrapped in a new Exception for LogException.
            case DebugType.Exception:
                Debug.LogException(new Exception(o.ToString()));
                break;
        }
    }
}
