/*
 * Declares shared constants for the program. The static classes hold fixed strings for preference
 * keys and event point names. The enums name languages, buff effects, skills, actor and game
 * states, sounds, ads, popup kinds, item kinds and scenes. PopupBoxData bundles what one popup
 * needs.
 */
using System;
using UnityEngine;

/// <summary>
/// Each key's string value is identical to its identifier, so changing a value changes the key
/// itself and not just the name.
/// </summary>
public static class PlayerPrefsKey
{
    public const string SoundKey = "SoundKey";
    public const string VibrateKey = "VibrateKey";

    public const string NowLanguage = "NowLanguage";
    public const string IsShowGuideAnimation = "IsShowGuideAnimation";


    public const string GoldKey = "GoldKey";
    public const string DiamondKey = "DiamondKey";
    public const string PlayerSkillLevelKey = "PlayerSkillLevelKey";

    public const string LastLoginTimeKey = "LastLoginTimeKey";
    public const string OffLineTimeKey = "OffLineTimeKey";

    public const string PlayerCurrLevel = "PlayerCurrLevel";
    public const string PlayerNoExp = "PlayerNoExp";

    public const string IsGuideComplete = "IsGuideComplete";
}

/// <summary>
/// Values are lowercase strings equal to their identifiers; lvlup1 to lvlup3 are three distinct
/// strings.
/// </summary>
public static class PointName
{
    public const string entergametotal = "entergametotal";
    public const string skipguide = "skipguide";
    public const string completeguide = "completeguide";
    public const string resultNO = "resultNO";
    public const string lvlup1 = "lvlup1";
    public const string lvlup2 = "lvlup2";
    public const string lvlup3 = "lvlup3";
    public const string enterskin = "enterskin";
    public const string entergame = "entergame";
    public const string goldtime = "goldtime";
}

/// <summary>
/// Members take implicit values from 0, so English is 0 and Russian is 13; inserting a member
/// mid-list renumbers every later one.
/// </summary>
public enum LanguageType
{
    English,
    Chinese,
    Italian,
    Spanish,
    Turkish,
    Arabic,
    India,
    Portuguese,
    Traditionalchinese,
    German,
    French,
    Korean,
    Japanese,
    Russian, //俄罗斯
}

/// <summary>
/// Implicit numbering runs from Vertigo at 0 to HitFly at 7.
/// </summary>
public enum BuffType
{
    Vertigo,                    // 眩晕
    Repel,
    ContinueBloodLoss,          // 持续掉血
    ContinueBloodReturn,        // 持续加血
    BloodLoss,                  // 掉血
    BloodReturn,                // 恢复生命值
    SlowDown,                   // 减速
    HitFly
}
public enum PlayerSkillType
{
    TriggerTotal,
    Distance,
    OffLine,
}
public enum ActorState
{
    Run,
    Action,
    Back,
    SuperBack
}

public enum SoundName
{
    StartGame,
    ObsBoom,
    ResultGetGold,
    GoldenObsBoom,
    ShowTime,
    ButtonClick,
    LevelUp
}
public enum GameState
{
    Ready,
    Gameing,
    End
}
public enum ObsType
{
    Obs1,
    Obs2
}
public enum BuffExecuteType
{
    Once,
    Loop,
    Duration
}
public enum DebugType
{
    Normal,
    Error,
    Warning,
    Exception
}

public enum ADTrigger
{
    OffLineReward,
    AddGold,
    FreeLevelUp1,
    FreeLevelUp2,
    FreeLevelUp3,
    GetSkin,
    GameResult,
    InsertVideo,
    PlayerLevelUp,
}

/// <summary>
/// As a struct, a default instance has null strings, texture, sprite and actions, num 0, isRawIcon
/// false, and PopupBoxType Yes, since Yes is the 0 member.
/// </summary>
public struct PopupBoxData
{
    public PopupBoxType PopupBoxType;

    public string title;
    public string info;
    public double num;
    public bool isRawIcon;
    public Texture rawIcon;
    public Sprite icon;
    public string iconName;

    public string btnYesText;
    public string btnNoText;

    public Action btnYesEvent;
    public Action btnNoEvent;
}
public enum PopupBoxType
{
    Yes,
    YesOrNo
}
public enum ItemType
{
    Gold,
    Diamond,
    Exp,
    GameTotal
}

/// <summary>
/// Loading is 0 and Main is 1.
/// </summary>
public enum SceneType
{
    Loading,
    Main
}
