/*
 * Drives the game through text commands ("click", "wait", "swipe", "ad ok"/"ad fail"/"ad off") and
 * checks the gold, levels, skins and printed "[phone]" lines that each ad path leaves behind. The
 * helpers build a player at the menu, optionally with gold already saved, play runs to the result
 * screen, and answer the pending ad before the assertions read labels through View<T>. A few tests
 * step outside the runner: one sets a private game counter by reflection, and Printed captures
 * Console output for game methods called directly. The last two tests call the SDK layer with no
 * UI at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameBoot;

/// <summary>
/// Every rewarded-ad path as the player takes it (the host answers each ad with "ad ok" or
/// "ad fail"), the interstitial, the skin screen, and the ad rules.
/// </summary>
public class AdTests
{
    /// <summary>
    /// Read on every access, so each test sees the same PlayerInfo object the game itself changes.
    /// </summary>
    private static PlayerInfo Player => SingleBase<PlayerInfo>.getInstance;

    private static string Label<T>(string name) where T : UIBase
    {
        // Reads the current text of the named Text under the view of type T, as GameBoot's View<T>
        // returns it.
        return GameTool.FindObj<Text>(View<T>().transform, name).text;
    }

    /// <summary>The multiplier at the end of a label such as "Get x3" or "4倍".</summary>
    private static int Multiple(string text)
    {
        // Keeps every digit and drops the rest: "Get x3" gives "3" and "4倍" gives "4". Two numbers
        // in one label would be joined ("x2 of 10" gives 210), and a label with no digits makes
        // int.Parse throw FormatException.
        string digits = "";
        foreach (char c in text)
        {
            digits += char.IsDigit(c) ? c.ToString() : "";
        }
        return int.Parse(digits);
    }

    /// <summary>A returning player at the menu who had earned this gold before the start.</summary>
    private static CommandRunner AtMenuWithGold(double gold)
    {
        // The reward goes in after Fresh and before AtMenu(dir), so the game starts with that gold
        // already in the player's data.
        string dir = GameBoot.Fresh();
        Player.SendReward(ItemType.Gold, gold);
        return GameBoot.AtMenu(dir);
    }

    /// <summary>The host watches the shown ad to its end; returns what was printed.</summary>
    private static string Watch(CommandRunner game)
    {
        // The 0.1 s wait lets the reward callback run before the caller asserts. Both outputs are
        // joined so a check can match text from either step.
        return game.Run("ad ok") + game.Run("wait 0.1");
    }

    /// <summary>One run from the menu to the result screen.</summary>
    private static void Play(CommandRunner game)
    {
        game.Run("wait 1.5");
        game.Run("click btnStartGame");
        game.Run("wait 1");
        game.Run("swipe 100");
        // 25 s of game time is enough for a run to end and the result screen to open.
        game.Run("wait 25");
    }

    /// <summary>Plays runs until one pays gold; leaves the result screen open.</summary>
    private static double PlayToResult(CommandRunner game)
    {
        // A run can pay nothing, so up to six runs are tried, each zero-gold result collected
        // before the next one. On the sixth (i == 5) the gold is returned even if it is 0, and the
        // caller's gold > 0 assertion reports that.
        for (int i = 0; i < 6; i++)
        {
            Play(game);
            // The label reads like "$120". TrimStart drops the dollar sign so double.Parse gets
            // the bare number.
            double gold = double.Parse(Label<GameResultUI>("lblGold").TrimStart('$'));
            if (gold > 0 || i == 5)
            {
                return gold;
            }
            game.Run("wait 1.5");
            game.Run("click btnCollect");
            game.Run("wait 1.5");
        }
        return 0;
    }

    private static string ActiveBall()
    {
        // The skin shown is the first active child under BallPoint, returned by name (for example
        // "Ball1(Clone)"), or null if none is active.
        Transform point = SingletonMono<PlayerControl>.Instance.BallPoint;
        for (int i = 0; i < point.childCount; i++)
        {
            if (point.GetChild(i).gameObject.activeSelf)
            {
                return point.GetChild(i).name;
            }
        }
        return null;
    }

    [Fact]
    public void GoldVideoPaysSkillLevelsTimes500()
    {
        CommandRunner game = AtMenuWithGold(50);
        game.Run("click MainUI(Clone)/SkillItem2/picBg");
        game.Run("click btnAdd");
        // The 50 starting gold buys one SkillItem2 upgrade first. Gold later ends at exactly 2000,
        // so 50 − 50 for the upgrade + 2000 from the video.
        Assert.Equal("$2K", Label<GetGoldUI>("lblReward"));
        string printed = game.Run("click btnVideo") + Watch(game);
        Assert.Contains("[phone] ad shows: AddGold", printed);
        Assert.Contains("[phone] logEvent AddGold_Complete=", printed);
        Assert.Equal(2000, Gold);
        Assert.False(View<GetGoldUI>().gameObject.activeSelf);
    }

    [Fact]
    public void FailedAdPaysNothingAndLogsFail()
    {
        CommandRunner game = GameBoot.AtMenu();
        // "ad fail" is set before btnVideo, so the host answers the next ad with a failure. The
        // offer stays open and gold stays 0.
        game.Run("click btnAdd");
        game.Run("ad fail");
        string printed = game.Run("click btnVideo") + game.Run("wait 1");
        Assert.Contains("[phone] ad ends: failed", printed);
        Assert.Contains("[phone] logEvent AddGold_Fail=", printed);
        Assert.DoesNotContain("AddGold_Complete", printed);
        Assert.Equal(0, Gold);
        Assert.True(View<GetGoldUI>().gameObject.activeSelf);
    }

    [Fact]
    public void ResultVideoPaysRunGoldTimesMultiplier()
    {
        CommandRunner game = GameBoot.AtMenu();
        double gold = PlayToResult(game);
        Assert.True(gold > 0);
        double before = Gold;
        int multiple = Multiple(Label<GameResultUI>("lblMultiple"));
        // The multiplier shown on the result screen is expected to be between 2 and 7.
        Assert.InRange(multiple, 2, 7);
        string printed = game.Run("click btnVideoCollect") + Watch(game);
        Assert.Contains("GameResult_Complete", printed);
        // Collecting through the video must not be followed by an interstitial in the same output.
        Assert.DoesNotContain("InsertVideo", printed);
        // The run's gold is paid once, multiplied, and not added again on top: for example 40 gold
        // at x3 raises Gold by 120.
        Assert.Equal(before + gold * multiple, Gold);
        Assert.False(View<GameResultUI>().gameObject.activeSelf);
    }

    [Fact]
    public void ResultWithoutAdOffersOkThatPaysRunGoldOnce()
    {
        CommandRunner game = GameBoot.AtMenu();
        // With ads off, the result screen offers only btnOK, and it pays the plain run gold.
        game.Run("ad off");
        Play(game);
        double gold = double.Parse(Label<GameResultUI>("lblGold").TrimStart('$'));
        Assert.True(gold > 0);
        Transform view = View<GameResultUI>().transform;
        Assert.True(view.FindObj<Transform>("btnOK").gameObject.activeSelf);
        Assert.False(view.FindObj<Transform>("btnVideoCollect").gameObject.activeSelf);
        Assert.False(view.FindObj<Transform>("btnCollect").gameObject.activeSelf);
        double before = Gold;
        game.Run("click btnOK");
        Assert.Equal(before + gold, Gold);
        Assert.False(View<GameResultUI>().gameObject.activeSelf);
        // The menu it goes back to offers no ad buttons.
        Assert.False(View<MainUI>().transform.FindObj<Transform>("btnAdd").gameObject.activeInHierarchy);
        Assert.False(View<MainUI>().transform.FindObj<Transform>("btnSkin").gameObject.activeInHierarchy);
    }

    [Fact]
    public void LevelUpVideoPaysRewardTimesMultiplier()
    {
        CommandRunner game = GameBoot.AtMenu();
        // 50 experience takes a new player from level 1 to 2. Starting gold is 0, so Gold
        // afterwards equals 200 × multiplier.
        View<MainUI>().OnShowAddExpAni(50);
        game.Run("wait 1");
        Assert.Equal(2, Player.CurrLevel);
        Assert.Equal("$200", Label<LevelUpRewardUI>("lblReward"));
        int multiple = Multiple(Label<LevelUpRewardUI>("lblMultiple"));
        string printed = game.Run("click LevelUpRewardUI(Clone)/btnVideoCollect") + Watch(game);
        Assert.Contains("PlayerLevelUp_Complete", printed);
        Assert.Equal(200 * multiple, Gold);
        Assert.False(View<LevelUpRewardUI>().gameObject.activeSelf);
    }

    [Fact]
    public void OfflineVideoPaysEarningsTimesMultiplier()
    {
        string dir = GameBoot.Fresh();
        GameBoot.AtMenu(dir).Run("quit");
        // The player comes back ten minutes after quitting: 600 s at $10/min.
        PlayerPrefsTools.SetData("OffLineTimeKey", PlayerPrefsTools.GetData("OffLineTimeKey", 0d) - 600);
        CommandRunner game = GameBoot.Start(dir);
        game.Run("wait 3");
        // StartsWith, because the label may carry text after the amount.
        Assert.StartsWith("+$100", Label<OffLineUI>("lblOffLineValue"));
        int multiple = Multiple(Label<OffLineUI>("lblMultiple"));
        string printed = game.Run("click OffLineUI(Clone)/btnVideo") + Watch(game);
        Assert.Contains("OffLineReward_Complete", printed);
        // A second or two may pass between the quit and the start, each worth 1/6 of a dollar.
        Assert.InRange(Gold, 100.0 * multiple, 100.5 * multiple);
        Assert.False(View<OffLineUI>().gameObject.activeSelf);
    }

    [Fact]
    public void FreeUpgradeAfterCooldownOfAffordableUpgrades()
    {
        CommandRunner game = AtMenuWithGold(100);
        // Set after the menu opens, so the 3 s cooldown takes effect from here on.
        GameConfig.FreeLevelUpCd = 3;
        GameObject free = View<MainUI>().transform.Find("SkillItem1/picBg/lblFree").gameObject;
        game.Run("wait 3.5");
        // The cooldown has passed, yet the tag stays hidden while the player still has 100 gold.
        // It shows only after the paid upgrade.
        Assert.False(free.activeSelf);
        game.Run("click MainUI(Clone)/SkillItem1/picBg");
        Assert.Equal(2, Player.GetPlayerSkillLevel(PlayerSkillType.TriggerTotal));
        Assert.True(free.activeSelf);
        string printed = game.Run("click MainUI(Clone)/SkillItem1/picBg") + Watch(game);
        Assert.Contains("[phone] ad shows: FreeLevelUp1", printed);
        Assert.Contains("FreeLevelUp1_Complete", printed);
        Assert.Equal(3, Player.GetPlayerSkillLevel(PlayerSkillType.TriggerTotal));
        // 100 − 50 for the paid upgrade leaves 50, and the free upgrade through the ad costs
        // nothing, so the level reaches 3 with gold still at 50.
        Assert.Equal(50, Gold);
    }

    [Fact]
    public void RandomSkinVideoAndPopupEquip()
    {
        CommandRunner game = GameBoot.AtMenu();
        SkinDataModule skins = DataModuleManger.GetDataModule<SkinDataModule>();
        game.Run("click btnSkin");
        Assert.Equal("Ball1(Clone)", ActiveBall());
        string printed = game.Run("click btnRandom") + Watch(game);
        Assert.Contains("GetSkin_Complete", printed);
        // The starting Ball1 plus the one skin granted by the video.
        Assert.Equal(2, skins.HaveCount);
        Assert.True(View<PopupBoxYesOrNoUI>().gameObject.activeSelf);
        SkinDataItem got = skins.ListData.Find(s => s.IsHave && s.DataTemp.ID != 1);
        game.Run("click PopupBoxRoot(Clone)/PopupBoxYesOrNoUI(Clone)/btnYes");
        Assert.Same(got, skins.EquipSkin);
        Assert.Equal(got.DataTemp.Prefab + "(Clone)", ActiveBall());
        // 2 skins owned of 8.
        Assert.Contains("2/8", Label<SkinUI>("lblCollectCount"));

        // Yes on the two-button popup closes that popup, so the next one shows its own skin.
        game.Run("click btnRandom");
        Watch(game);
        // The skin must differ from the first one granted, which shows that the second popup
        // equips the newly granted skin.
        SkinDataItem next = skins.ListData.Find(s => s.IsHave && s.DataTemp.ID != 1 && s != got);
        game.Run("click PopupBoxRoot(Clone)/PopupBoxYesOrNoUI(Clone)/btnYes");
        Assert.Same(next, skins.EquipSkin);
    }

    [Fact]
    public void SkinScreenPagesSelectAndEquip()
    {
        CommandRunner game = GameBoot.AtMenu();
        SkinDataModule skins = DataModuleManger.GetDataModule<SkinDataModule>();
        // Skin 7 is marked owned before the screen opens, so it appears as page 2's first item.
        skins.GetData(7).IsHave = true;
        game.Run("click btnSkin");
        Transform dots = GameTool.FindObj<Transform>(View<SkinUI>().transform, "GroupPageIndex");
        Assert.Equal(2, dots.childCount);
        // The sprite ending in _010 marks the current page and _09 marks the others. After the
        // drag their roles swap.
        Assert.Equal("U_shoujijiemian_010", dots.GetChild(0).GetComponent<Image>().sprite.name);
        game.Run("drag PageView -300");
        Assert.Equal("U_shoujijiemian_09", dots.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal("U_shoujijiemian_010", dots.GetChild(1).GetComponent<Image>().sprite.name);
        Assert.True(GameTool.FindObj<Transform>(View<SkinUI>().transform, "Content").localPosition.x < 0);
        Transform page2 = GameTool.FindObj<Transform>(View<SkinUI>().transform, "Content").GetChild(1);
        // The second page is not full, so its third slot is hidden.
        Assert.False(page2.Find("SkinItem3").gameObject.activeSelf);
        Button equip = GameTool.FindObj<Button>(View<SkinUI>().transform, "btnEquip");
        game.Run("click SkinUI(Clone)/PageView/Content/SkinPageItem(Clone)/SkinItem1/picIcon");
        // Clicking the skin that is already equipped leaves Equip disabled.
        Assert.False(equip.interactable);
        // Both pages are clones named alike, so the page-2 icon is clicked by object rather than
        // by path.
        Host.Click(page2.Find("SkinItem1/picIcon").gameObject);
        Assert.True(page2.Find("SkinItem1/picSelect").gameObject.activeSelf);
        Assert.Equal("+5 targets", Label<SkinUI>("lblSkillValue1"));
        Assert.Equal("+$10/min", Label<SkinUI>("lblSkillValue2"));
        Assert.True(equip.interactable);
        game.Run("click btnEquip");
        Assert.Equal(7, skins.EquipSkin.DataTemp.ID);
        Assert.True(page2.Find("SkinItem1/picIsSelect").gameObject.activeSelf);
        Assert.Equal("Ball7(Clone)", ActiveBall());
        Assert.False(equip.interactable);
    }

    [Fact]
    public void InterstitialAfterCollectOnceTotalAndRangeCountReached()
    {
        CommandRunner game = GameBoot.AtMenu();
        // Open from 2 games, one range [0,100] every 2 games. Game 1: count 1, no ad. Game 2:
        // count 2, ad shown and the count resets. Game 3: count 1 again, no ad.
        GameConfig.InsertOpenNum = 2;
        GameConfig.DicInsertVideoConfig.Clear();
        GameConfig.DicInsertVideoConfig.Add(new[] { 0, 100 }, 2);
        List<bool> shown = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            Play(game);
            string printed = game.Run("wait 1.5") + game.Run("click btnCollect");
            // Watch only when an interstitial is pending; otherwise "ad ok" would have no ad to
            // answer.
            printed += printed.Contains("ad shows: InsertVideo") ? Watch(game) : "";
            shown.Add(printed.Contains("InsertVideo_Complete"));
        }
        Assert.Equal(new[] { false, true, false }, shown);
    }

    /// <summary>What the game prints while action runs outside the command runner.</summary>
    private static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        // Console.Out is restored in finally, so output after a throwing action still reaches the
        // real console.
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    [Fact]
    public void ShowInsertVideoRanges()
    {
        GameBoot.AtMenu();
        GameManager manager = SingletonMono<GameManager>.Instance;
        // The private game counter is set directly, so each case can state how many games have
        // passed without playing them.
        FieldInfo count = typeof(GameManager).GetField("insertVideoGameNum", BindingFlags.Instance | BindingFlags.NonPublic);
        Func<double, int, bool> shows = (total, games) =>
        {
            // Sets the player's GameTotal through Cost and the counter, then calls ShowInsertVideo
            // outside the command runner.
            Player.Cost(ItemType.GameTotal, total, true);
            count.SetValue(manager, games);
            return Printed(manager.ShowInsertVideo).Contains("ad shows: InsertVideo");
        };
        // Defaults: from 1 game on; totals (0,5] every 5 games, (5,30] every 3, above 30 every 2.
        Assert.False(shows(0, 9));
        Assert.False(shows(5, 4));
        Assert.True(shows(5, 5));
        // Showing the interstitial resets the counter.
        Assert.Equal(0, count.GetValue(manager));
        Assert.False(shows(6, 2));
        Assert.True(shows(6, 3));
        Assert.True(shows(31, 2));
        GameConfig.InsertOpenNum = 0;
        // With InsertOpenNum 0, even no games at all is enough.
        Assert.True(shows(0, 0));
        GameConfig.IsInsertVideoOpen = false;
        Assert.False(shows(31, 9));
        // When interstitials are off, the counter is left as it was.
        Assert.Equal(9, count.GetValue(manager));
    }

    [Fact]
    public void OnAdCallbackParsing()
    {
        GameBoot.Fresh();
        LorbetraSdkUtil sdk = LorbetraSdkUtil.GetInstance();
        List<string> got = new List<string>();
        sdk.CreateAd("A", ok => got.Add("A" + ok));
        sdk.CreateAd("B", ok => got.Add("B" + ok));
        // "A|0" is success and "A|1" is failure. The callback stays registered, so A fires twice.
        sdk.OnAdCallback("A|0");
        sdk.OnAdCallback("A|1");
        // A name with no code counts as success, and any nonzero code such as 2 is a failure. The
        // unregistered "C" is ignored.
        sdk.OnAdCallback("B");
        sdk.OnAdCallback("B|2");
        sdk.OnAdCallback("C|0");
        // Re-creating "A" replaces its callback (giving "A2True"). Re-creating "B" without a
        // callback makes its next answer produce nothing.
        sdk.CreateAd("A", ok => got.Add("A2" + ok));
        sdk.OnAdCallback("A|0");
        sdk.CreateAd("B");
        sdk.OnAdCallback("B|0");
        Assert.Equal(new[] { "ATrue", "AFalse", "BTrue", "BFalse", "A2True" }, got);
    }

    [Fact]
    public void LogEventForms()
    {
        GameBoot.Start();
        string printed = Printed(() =>
        {
            SDKManager.LogEvent("e1", new LogEventParams("k", "1"), new LogEventParams("k", "2"), new LogEventParams("j"));
            SDKManager.LogEvent("e2", new LogEventParams("m", "3"));
            UMengSdk.GetInstance.UMLogEvent("u1");
            UMengSdk.GetInstance.UMLogEvent("u2", "v");
        });
        // A repeated key keeps its last value (k=2), and a key with no value prints as "j=".
        Assert.Contains("[phone] logEvent e1 {k=2, j=}", printed);
        Assert.Contains("[phone] logEvent e2 {m=3}", printed);
        // A UMeng event with only a name prints the name and the line end, with no "=".
        Assert.Contains("[phone] UMeng u1" + Environment.NewLine, printed);
        Assert.Contains("[phone] UMeng u2=v", printed);
    }
}
