/*
 * Drives a booted game through a CommandRunner, which clicks objects by path, advances simulated
 * time and dumps the screen as text. The tests then assert on view activity, label text, sprite
 * names and values held in singletons. Every test begins with GameBoot.AtMenu or GameBoot.Fresh,
 * so none relies on state left by another. The helpers below locate components inside a view and
 * build popup data whose callbacks record which button fired.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Screens that the menu does not open (settings, restart, popups, tips, the run's gold animation),
/// opened the way their callers would, and UIManager's, PopupBoxYesUI's and EventManager's rules.
/// </summary>
public class ScreenTests
{
    /// <summary>
    /// Looks the named component up under the view's own transform, so a test can reach a label or
    /// image without knowing where it sits in the hierarchy.
    /// </summary>
    private static T Find<T>(UIBase view, string name) where T : Component
    {
        return GameTool.FindObj<T>(view.transform, name);
    }

    /// <summary>
    /// Reads the sprite name of the "picIcon" child of a named group, which is how the settings
    /// toggles show their on or off state.
    /// </summary>
    private static string Icon(UIBase view, string group)
    {
        return Find<Transform>(view, group).Find("picIcon").GetComponent<Image>().sprite.name;
    }

    /// <summary>
    /// Builds popup data whose yes and no callbacks append "&lt;title&gt; yes" or "&lt;title&gt;
    /// no" to the shared list, so a test can check which button fired and in what order. With num 3
    /// the box shows "X3", and the info text is the title plus " info".
    /// </summary>
    private static PopupBoxData Box(PopupBoxType type, string title, List<string> said)
    {
        return new PopupBoxData
        {
            PopupBoxType = type, title = title, info = title + " info", num = 3, iconName = "U_zhujiemian_018",
            btnYesText = "OK", btnNoText = "NO", btnYesEvent = () => said.Add(title + " yes"), btnNoEvent = () => said.Add(title + " no")
        };
    }

    [Fact]
    public void SettingAndReStartScreens()
    {
        CommandRunner game = GameBoot.AtMenu();
        SoundManager sound = SingleBase<SoundManager>.getInstance;
        SettingUI setting = UIManager.getInstance.Open<SettingUI>();
        // Sound and vibration start from whatever was last saved, so every expectation is written
        // relative to these captured values, not fixed ones.
        bool wasSound = sound.IsSound, wasVibrate = sound.IsVibrate;
        // The "a" sprite stands for on and "b" for off: with sound on, GroupSound shows
        // UI_shezhi01a, and after one click it shows 01b.
        Assert.Equal(wasSound ? "UI_shezhi01a" : "UI_shezhi01b", Icon(setting, "GroupSound"));
        game.Run("click SettingUI(Clone)/GroupSound");
        game.Run("click SettingUI(Clone)/GroupVibration");
        Assert.Equal(!wasSound, sound.IsSound);
        Assert.Equal(!wasVibrate, sound.IsVibrate);
        // The sound toggle is also written to PlayerPrefs under SoundKey, so the new value
        // outlives the session.
        Assert.Equal(!wasSound, PlayerPrefsTools.GetData("SoundKey"));
        Assert.Equal(wasSound ? "UI_shezhi01b" : "UI_shezhi01a", Icon(setting, "GroupSound"));
        Assert.Equal(wasVibrate ? "UI_shezhi02b" : "UI_shezhi02a", Icon(setting, "GroupVibration"));
        // The language button opens LanguageUI on top of the settings screen, and clicking the
        // mask behind the settings closes it.
        game.Run("click SettingUI(Clone)/GroupLanguage");
        Assert.True(UIManager.getInstance.GetView<LanguageUI>().gameObject.activeSelf);
        game.Run("click SettingUI(Clone)/picMask");
        Assert.False(setting.gameObject.activeSelf);

        ReStartUI restart = UIManager.getInstance.Open<ReStartUI>();
        Text time = Find<Text>(restart, "lblTime");
        // The countdown starts at 5.
        Assert.Equal("5", time.text);
        double games = SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.GameTotal);
        // Pressing restart hides the screen, but the countdown keeps running. At 2.1 s it reads 3
        // (5, 4, 3) and the game has not yet ended. By 5.1 s it reads 0, the state is End and
        // GameTotal has grown by exactly one.
        game.Run("click ReStartUI(Clone)/btnReStart");
        Assert.False(restart.gameObject.activeSelf);
        game.Run("wait 2.1");
        Assert.Equal("3", time.text);
        Assert.NotEqual(GameState.End, SingletonMono<GameManager>.Instance.GameState);
        game.Run("wait 3");
        Assert.Equal("0", time.text);
        Assert.Equal(GameState.End, SingletonMono<GameManager>.Instance.GameState);
        Assert.Equal(games + 1, SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.GameTotal));

        UIManager.getInstance.Open<ReStartUI>();
        // Reopening the screen resets the same label to 5.
        Assert.Equal("5", time.text);
        // Quitting counts the game immediately. Waiting past the full countdown afterwards adds
        // nothing, so quitting also stops the countdown.
        game.Run("click ReStartUI(Clone)/btnQuit");
        Assert.False(restart.gameObject.activeSelf);
        Assert.Equal(games + 2, SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.GameTotal));
        game.Run("wait 6");
        Assert.Equal(games + 2, SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.GameTotal));
    }

    [Fact]
    public void PopupsAndTips()
    {
        CommandRunner game = GameBoot.AtMenu();
        List<string> said = new List<string>();
        PopupBoxManager.Show(Box(PopupBoxType.Yes, "First", said));
        double gold = SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.Gold);
        // A reward sent with the flag set raises a Gold popup, but it waits behind the popup
        // already open. It only appears once "First" is answered.
        SingleBase<PlayerInfo>.getInstance.SendReward(ItemType.Gold, 700, true);
        Assert.Equal(gold + 700, SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.Gold));
        // Carriage returns are stripped so the multi-line expectation matches on any platform.
        string screen = game.Run("screen").Replace("\r", "");
        Assert.Contains("PopupBoxRoot(Clone)\n  lblTitle: First\n  lblNum: X3\n  lblInfo: First info\n  [btnYes]\n  lblBtnYesText: OK", screen);
        // Clicking yes fires First's callback and brings up the queued reward box, showing title
        // Gold, "X700" and the gold icon.
        game.Run("click PopupBoxRoot(Clone)/PopupBoxYesUI(Clone)/btnYes");
        PopupBoxYesUI yes = UIManager.getInstance.GetView<PopupBoxYesUI>();
        Assert.Contains("lblTitle: Gold", game.Run("screen"));
        Assert.Equal("Gold", Find<Text>(yes, "lblTitle").text);
        Assert.Equal("X700", Find<Text>(yes, "lblNum").text);
        Assert.Equal("U_zhujiemian_019", Find<Image>(yes, "picIcon").sprite.name);
        // Closing by popup type hides the yes box without a click, so no callback fires.
        PopupBoxManager.Close(PopupBoxType.Yes);
        Assert.False(yes.gameObject.activeSelf);
        PopupBoxManager.Show(Box(PopupBoxType.YesOrNo, "Ask", said));
        PopupBoxData again = Box(PopupBoxType.YesOrNo, "Again", said);
        again.btnNoText = "LATER";
        // "Again" is queued behind "Ask", so the NO label still shows Ask's text until Ask is
        // answered.
        PopupBoxManager.Show(again);
        screen = game.Run("screen");
        Assert.Contains("lblTitle: Ask", screen);
        Assert.Contains("lblBtnNoText: NO", screen);
        // Answering No records "Ask no" and brings up "Again" with its LATER label.
        game.Run("click PopupBoxRoot(Clone)/PopupBoxYesOrNoUI(Clone)/btnNo");
        // A tip that ends while the queued popup is open leaves that popup on screen.
        PopupBoxManager.ShowTip("meanwhile");
        game.Run("wait 2.1");
        screen = game.Run("screen");
        Assert.Contains("lblBtnNoText: LATER", screen);
        Assert.DoesNotContain("meanwhile", screen);
        game.Run("click PopupBoxRoot(Clone)/PopupBoxYesOrNoUI(Clone)/btnYes");
        // Each box's callback fires exactly once, in queue order, and the popup root is gone once
        // the queue is empty.
        Assert.Equal(new[] { "First yes", "Ask no", "Again yes" }, said);
        Assert.DoesNotContain("PopupBoxRoot", game.Run("screen"));

        // A tip stays for more than 1.5 s. A second tip replaces the text and runs its own timer:
        // it still shows 1.5 s after it was called and is gone at 2.1 s.
        PopupBoxManager.ShowTip("hello");
        Assert.Contains("lblText: hello", game.Run("screen"));
        game.Run("wait 1.5");
        PopupBoxManager.ShowTip("again");
        game.Run("wait 1.5");
        Assert.Contains("lblText: again", game.Run("screen"));
        game.Run("wait 0.6");
        Assert.DoesNotContain("PopupBoxRoot", game.Run("screen"));
    }

    [Fact]
    public void BattleGoldAnimation()
    {
        CommandRunner game = GameBoot.AtMenu();
        game.Run("wait 3");
        game.Run("click btnStartGame");
        BattleUI battle = UIManager.getInstance.GetView<BattleUI>();
        Text total = Find<Text>(battle, "lblTotalGold");
        Transform coins = Find<Transform>(battle, "GoldAnimation");
        // The point lies 10 units in front of the camera, 2 right and 1 up, so it projects onto
        // the screen. Its pixel position is what the coins must start from.
        Vector3 from = Camera.main.transform.position + Camera.main.transform.rotation * new Vector3(2, 1, 10);
        Vector3 screen = Camera.main.WorldToScreenPoint(from);
        battle.ShowGoldAnimation(1200, from);
        // 1200 gold spawns two coin objects.
        Assert.Equal(2, coins.childCount);
        Vector2 start = ((RectTransform)coins.GetChild(0)).anchoredPosition;
        // Coins start at the source's pixel position measured from the screen centre. For example,
        // pixel (1200, 700) on a 1920x1080 screen becomes anchored position (240, 160).
        Assert.Equal(screen.x - UnityEngine.Screen.width / 2f, start.x, 1);
        Assert.Equal(screen.y - UnityEngine.Screen.height / 2f, start.y, 1);
        // The total label stays hidden until the coins land.
        Assert.False(total.gameObject.activeSelf);
        game.Run("wait 0.25");
        Assert.True(coins.GetChild(0).gameObject.activeSelf);
        // After 0.25 s the coins are still flying, and the second one has moved away from the
        // start point.
        Assert.NotEqual(start, ((RectTransform)coins.GetChild(1)).anchoredPosition);
        game.Run("wait 0.3");
        // By 0.55 s both coins have landed and been hidden. The total then shows "$" plus the
        // formatted amount at full opacity.
        Assert.False(coins.GetChild(0).gameObject.activeSelf || coins.GetChild(1).gameObject.activeSelf);
        Assert.True(total.gameObject.activeSelf);
        Assert.Equal("$" + GameTool.GoldToString(1200), total.text);
        Assert.Equal(1f, total.color.a);
        battle.ShowGoldAnimation(500, from);
        // The two coin objects are reused rather than added to, and the total keeps accumulating:
        // 1200 + 500 = 1700.
        Assert.Equal(2, coins.childCount);
        game.Run("wait 0.6");
        Assert.Equal("$" + GameTool.GoldToString(1700), total.text);
        // Under 500 gold still flies one coin; coins of an earlier call landing late show the total.
        battle.ShowGoldAnimation(300, from);
        game.Run("wait 0.6");
        Assert.Equal("$" + GameTool.GoldToString(2000), total.text);
        battle.ShowGoldAnimation(1200, from);
        game.Run("wait 0.25");
        battle.ShowGoldAnimation(1200, from);
        game.Run("wait 0.6");
        // A second call made while the first one's coins are still in the air is counted too: 2000
        // + 1200 + 1200 = 4400.
        Assert.Equal("$" + GameTool.GoldToString(4400), total.text);
        // Once the coins land, the total fades: its alpha is below 0.6 after 1.25 s and the label
        // is hidden 0.4 s later.
        game.Run("wait 1.25");
        Assert.True(total.color.a < 0.6f);
        game.Run("wait 0.4");
        Assert.False(total.gameObject.activeSelf);
    }

    [Fact]
    public void UIManagerSortOrdersAndCloseAll()
    {
        GameBoot.AtMenu();
        UIManager ui = UIManager.getInstance;
        // Sort orders are measured against MainUI's canvas as the base.
        int top = ui.GetView<MainUI>().Canvas.sortingOrder;
        SettingUI setting = ui.Open<SettingUI>();
        // Each view opened on top gets 50 more than the previous top. Reopening the view already
        // on top keeps its order, while reopening it from below moves it above ReStartUI, to top +
        // 150.
        Assert.Equal(top + 50, setting.Canvas.sortingOrder);
        ui.Open<SettingUI>();
        Assert.Equal(top + 50, setting.Canvas.sortingOrder);
        ReStartUI restart = ui.Open<ReStartUI>();
        Assert.Equal(top + 100, restart.Canvas.sortingOrder);
        ui.Open<SettingUI>();
        Assert.Equal(top + 150, setting.Canvas.sortingOrder);
        LanguageUI language = ui.LoadView<LanguageUI>();
        // A view marked as max layer is pinned at 9999 and does not advance the counter, so
        // ReStartUI opened after it gets top + 200.
        language.isMaxLayer = true;
        ui.Open<LanguageUI>();
        Assert.Equal(9999, language.Canvas.sortingOrder);
        ui.Close<LanguageUI>();
        ui.Open<ReStartUI>();
        Assert.Equal(top + 200, restart.Canvas.sortingOrder);

        // The names passed to CloseAll, here "SettingUI" and "Main", keep SettingUI and MainUI
        // open and close the rest. With no names, every view is closed.
        ui.CloseAll("SettingUI", "Main");
        Assert.True(setting.gameObject.activeSelf && ui.GetView<MainUI>().gameObject.activeSelf);
        Assert.False(restart.gameObject.activeSelf);
        ui.CloseAll();
        Assert.False(setting.gameObject.activeSelf || ui.GetView<MainUI>().gameObject.activeSelf);
    }

    [Fact]
    public void PopupBoxYesQueue()
    {
        GameBoot.AtMenu();
        List<string> said = new List<string>();
        PopupBoxData raw = Box(PopupBoxType.Yes, "Raw", said);
        raw.isRawIcon = true;
        raw.rawIcon = GameTool.GetBallRender(1);
        PopupBoxData sprite = Box(PopupBoxType.Yes, "Sprite", said);
        sprite.icon = ResourcesManager.GetSprite("U_zhujiemian_019");
        // Three yes boxes queue up. Closing the view shows the next one, and none of their
        // callbacks fire.
        PopupBoxManager.Show(Box(PopupBoxType.Yes, "Named", said));
        PopupBoxManager.Show(raw);
        PopupBoxManager.Show(sprite);
        PopupBoxYesUI yes = UIManager.getInstance.GetView<PopupBoxYesUI>();
        Image icon = Find<Image>(yes, "picIcon");
        RawImage rawIcon = Find<RawImage>(yes, "picRawIcon");
        Assert.Equal("Named", Find<Text>(yes, "lblTitle").text);
        // With only an icon name, the Image shows that named sprite.
        Assert.Equal("U_zhujiemian_018", icon.sprite.name);
        UIManager.getInstance.Close<PopupBoxYesUI>();
        Assert.Equal("Raw", Find<Text>(yes, "lblTitle").text);
        // A raw-icon box shows the RawImage with the given texture and hides the Image.
        Assert.True(rawIcon.gameObject.activeSelf && !icon.gameObject.activeSelf);
        Assert.Same(raw.rawIcon, rawIcon.texture);
        UIManager.getInstance.Close<PopupBoxYesUI>();
        Assert.Equal("Sprite", Find<Text>(yes, "lblTitle").text);
        // A sprite set on the data wins over the icon name: the box named 018 shows the 019 sprite
        // object it was given.
        Assert.True(icon.gameObject.activeSelf && !rawIcon.gameObject.activeSelf);
        Assert.Same(sprite.icon, icon.sprite);
        UIManager.getInstance.Close<PopupBoxYesUI>();
        Assert.False(yes.gameObject.activeSelf);
        Assert.Empty(said);
    }

    [Fact]
    public void EventManagerOrder()
    {
        GameBoot.Fresh();
        List<string> said = new List<string>();
        EventManager.GameEvent first = v => said.Add("first " + v);
        EventManager.GameEvent second = v => said.Add("second " + v);
        // Calling an event with no listeners is allowed.
        EventManager.Call("Probe", 0);
        EventManager.Add("Probe", first);
        EventManager.Add("Probe", second);
        // Adding the same handler twice registers it twice, and listeners run in the order they
        // were added.
        EventManager.Add("Probe", first);
        EventManager.Call("Probe", 1);
        Assert.Equal(new[] { "first 1", "second 1", "first 1" }, said);
        said.Clear();
        // Remove drops one registration, the most recently added one: the remaining order is
        // first, second, not second, first. Calling with no value gives listeners a value that
        // prints as nothing.
        EventManager.Remove("Probe", first);
        EventManager.Call("Probe");
        Assert.Equal(new[] { "first ", "second " }, said);
        EventManager.Remove("Probe", first);
        EventManager.Remove("Probe", second);
        // Removing a handler that is not registered, or from an event that was never added, raises
        // nothing.
        EventManager.Remove("Other", second);
        said.Clear();
        EventManager.Call("Probe", 2);
        Assert.Empty(said);
    }
}
