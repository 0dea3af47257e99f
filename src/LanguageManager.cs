using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The current language and the font of each language.
/// </summary>
public static class LanguageManager
{
    /// <summary>
    /// The language texts are shown in.
    /// </summary>
    public static LanguageType NowLanguage { get; private set; }

    /// <summary>
    /// Font per language, filled by LanguageDataModule from Language_Config.
    /// </summary>
    public static Dictionary<LanguageType, Font> DicFont = new Dictionary<LanguageType, Font>();

    /// <summary>
    /// Takes the saved language choice, English when there is none.
    /// </summary>
    public static void SetNormalLanguage()
    {
        NowLanguage = (LanguageType)PlayerPrefsTools.GetData(PlayerPrefsKey.NowLanguage, (int)LanguageType.English);
    }
}
