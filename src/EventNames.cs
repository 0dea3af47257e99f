/// <summary>
/// Names the string keys for game events; each constant's value spells the constant's own name, so
/// code that uses the constant and code that types the string produce the same key.
/// </summary>
public class EventNames
{
    public const string GAME_START = "GAME_START";

    public const string APPLICATION_PAUSE = "APPLICATION_PAUSE";

    public const string APPLICATION_FOCUS = "APPLICATION_FOCUS";

    /// <summary>
    /// This value is mixed case, and string keys compare case-sensitively, so an all-uppercase
    /// spelling would not match it.
    /// </summary>
    public const string APPLICATION_Quit = "APPLICATION_Quit";

    public const string ON_GAME_TIMER = "ON_GAME_TIMER";

    //游戏状态变化事件

    public const string SelectLanguage = "SelectLanguage";
    public const string OnGameStateChange = "OnGameStateChange";

    public const string OnTriggerObs = "OnTriggerObs";
    public const string ItemNumChange = "ItemNumChange";
    public const string DiamondChange = "DiamondChange";

    public const string PlayerSkillLevelUp = "PlayerSkillLevelUp";

    public const string ActorStateChange = "ActorStateChange";

    public const string PlayerDistanceChange = "PlayerDistanceChange";

    public const string RefreshGoldenObsValue = "RefreshGoldenObsValue";

    public const string EquipSkinChange = "EquipSkinChange";

    public const string GetNewSkin = "GetNewSkin";
    public const string SelectSkinChange = "SelectSkinChange";
    public const string OnSkinPageChange = "OnSkinPageChange";

    public const string ShowGoldAnimation = "ShowGoldAnimation";

    public const string ShowFingerGuide = "ShowFingerGuide";
}
