using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers shared by the game: time, numbers, colours, UI lookups and texts.
/// </summary>
public static class GameTool
{
    private static readonly string[] goldUnits = { "", "K", "M", "B", "T" };

    /// <summary>
    /// Whole seconds since 1970 (UTC).
    /// </summary>
    public static long GetTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// Server time in whole seconds since 1970; there is no time server, so the device clock.
    /// </summary>
    public static long GetServerTime()
    {
        return GetTime();
    }

    /// <summary>
    /// Parses a number written with a '.' decimal point; 0 when it is not a number.
    /// </summary>
    public static double ToDouble(string value)
    {
        double result;
        double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        return result;
    }

    /// <summary>
    /// Gold for labels: whole units below 1000, else at most two decimals and K, M, B or T.
    /// </summary>
    public static string GoldToString(double gold)
    {
        int unit = 0;
        while (gold >= 1000 && unit < goldUnits.Length - 1)
        {
            gold /= 1000;
            unit++;
        }
        if (unit == 0)
        {
            return Math.Floor(gold).ToString(CultureInfo.InvariantCulture);
        }
        // Truncated, not rounded, so 1999 shows 1.99K; the small bias absorbs binary fractions.
        double shown = Math.Floor(gold * 100 + 1e-6) / 100;
        return shown.ToString("0.##", CultureInfo.InvariantCulture) + goldUnits[unit];
    }

    /// <summary>
    /// Colour from "RRGGBBAA" hex.
    /// </summary>
    public static Color HexToColor(string hex)
    {
        float[] c = new float[4];
        for (int i = 0; i < 4; i++)
        {
            c[i] = int.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
        }
        return new Color(c[0], c[1], c[2], c[3]);
    }

    /// <summary>
    /// Anchored position in parent of a world point seen by the main camera (parent fills the screen).
    /// </summary>
    public static Vector2 WorldToUI(Vector3 world, RectTransform parent)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        float x = (screen.x / Screen.width - 0.5f) * parent.sizeDelta.x;
        float y = (screen.y / Screen.height - 0.5f) * parent.sizeDelta.y;
        return new Vector2(x, y);
    }

    /// <summary>
    /// The tween T on the transform whose group is group, or null.
    /// </summary>
    public static T GetTweenByGroup<T>(Transform trans, int group) where T : Tween.TweenBase
    {
        T[] tweens = trans.GetComponents<T>();
        for (int i = 0; i < tweens.Length; i++)
        {
            if (tweens[i].group == group)
            {
                return tweens[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Text id in the current language; the id itself when there is none.
    /// </summary>
    public static string ToLanguage(int id)
    {
        LanguageDataItem item = DataModuleManger.GetDataModule<LanguageDataModule>().GetItemDataById(id);
        string text = item == null ? null : item.DataTemp.GetText(LanguageManager.NowLanguage);
        return text ?? id.ToString();
    }

    /// <summary>
    /// Preview texture of skin skinId: Resources Texture/ + the skin's Prefab name.
    /// </summary>
    public static Texture GetBallRender(int skinId)
    {
        SkinDataItem skin = DataModuleManger.GetDataModule<SkinDataModule>().GetData(skinId);
        return ResourcesManager.Load<Texture2D>(skin.DataTemp.Prefab, GameConfig.ImagePath);
    }

    /// <summary>
    /// Makes action the button's only click handler, with the click sound; returns the button.
    /// </summary>
    public static Button SetBtnFunc(this Button button, Action action)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            SingleBase<SoundManager>.getInstance.PlaySound(SoundName.ButtonClick);
            action();
        });
        return button;
    }

    /// <summary>
    /// Component T of the first descendant called name (depth first), or null.
    /// </summary>
    public static T FindObj<T>(this Transform trans, string name) where T : Component
    {
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            if (child.name == name)
            {
                return child.GetComponent<T>();
            }
            T found = FindObj<T>(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
