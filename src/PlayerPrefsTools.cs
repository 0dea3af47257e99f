using System.Globalization;
using UnityEngine;

/// <summary>
/// Typed access to PlayerPrefs; doubles are stored as exact text, bools as 0/1.
/// </summary>
public static class PlayerPrefsTools
{
    /// <summary>
    /// The double under key, or defaultValue.
    /// </summary>
    public static double GetData(string key, double defaultValue)
    {
        double value;
        if (PlayerPrefs.HasKey(key) && double.TryParse(PlayerPrefs.GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return defaultValue;
    }

    /// <summary>
    /// The int under key, or defaultValue.
    /// </summary>
    public static int GetData(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    /// <summary>
    /// The bool under key, or defaultValue.
    /// </summary>
    public static bool GetData(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    /// <summary>
    /// Stores a double exactly (round-trip text).
    /// </summary>
    public static void SetData(string key, double value)
    {
        PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stores an int.
    /// </summary>
    public static void SetData(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stores a bool as 1 or 0.
    /// </summary>
    public static void SetData(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        PlayerPrefs.Save();
    }
}
