/*
 * Plays the game from boot through CommandRunner commands and checks what the player sees and what
 * is saved. Each test starts a fresh engine on its own PlayerPrefs folder through GameBoot, so
 * nothing carries over between tests. Tests that check a restart reuse the same folder, so only
 * saved values carry over. Until advances game time in 0.1 s steps and collects what the game
 * prints, so tests can check a state and the log lines it produced. The last test skips the boot
 * and calls PlayerInfo directly to pin the arithmetic of gold, experience and levels.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameBoot;

/// <summary>
/// Boot, the first-run guide, a run to its result, the payout with experience and level-up, skill
/// upgrades, the settings toggles and offline earnings; then the rules these rest on.
/// </summary>
public class RunTests
{
    private static PlayerControl Player => SingletonMono<PlayerControl>.Instance;
    private static PlayerInfo Info => SingleBase<PlayerInfo>.getInstance;
    /// <summary>
    /// True only while view T is loaded and its root object is active; a loaded but hidden view
    /// counts as not shown.
    /// </summary>
    private static bool Shown<T>() where T : UIBase
    {
        T view = View<T>();
        return view != null && view.gameObject.activeSelf;
    }

    /// <summary>
    /// The path is relative to the view's root, so "SkillItem1/picBg/lblSkillValue" reaches a label
    /// nested in the view.
    /// </summary>
    private static string Label<T>(string path) where T : UIBase
    {
        return View<T>().transform.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// Uses activeInHierarchy, so an element whose own flag is on but whose parent is off counts as
    /// inactive.
    /// </summary>
    private static bool Active<T>(string name) where T : UIBase
    {
        return View<T>().transform.FindObj<Transform>(name).gameObject.activeInHierarchy;
    }

    /// <summary>Runs 0.1 s steps until done holds (failing after seconds); returns what was printed.</summary>
    private static string Until(CommandRunner game, Func<bool> done, float seconds, Action each = null)
    {
        // Gathers the text of every step so callers can look for log lines such as "[phone]
        // vibrate" that appear while waiting.
        StringBuilder printed = new StringBuilder();
        // The condition is checked before each step, so a condition that already holds returns at
        // once with an empty string.
        for (float t = 0; !done(); t += 0.1f)
        {
            // With seconds = 5 the loop fails after about 50 steps of 0.1 s.
            Assert.True(t < seconds, "timed out");
            printed.Append(game.Run("wait 0.1"));
            // Runs after each step so callers can sample state that exists only for part of the
            // run, or keep moving an object.
            each?.Invoke();
        }
        return printed.ToString();
    }

    /// <summary>A returning player with these stored values, at the main menu.</summary>
    private static CommandRunner AtMenu(string dir, params (string key, double value)[] stored)
    {
        // Writes the values into the folder before the boot; GameBoot.AtMenu calls Fresh again
        // with the same folder, so the boot it runs uses these values.
        GameBoot.Fresh(dir);
        foreach (var (key, value) in stored)
        {
            PlayerPrefsTools.SetData(key, value);
        }
        return GameBoot.AtMenu(dir);
    }

    /// <summary>
    /// A new PlayerPrefs folder with Targets at its max (40): the track holds fewer hits, so a run's
    /// forward leg ends by distance.
    /// </summary>
    private static string MaxTargets()
    {
        // Fresh on a new folder; callers pass the returned folder to Start or AtMenu, which reuse
        // it.
        string dir = GameBoot.Fresh();
        PlayerPrefsTools.SetData("PlayerSkillLevelKeyTriggerTotal", 5);
        return dir;
    }

    /// <summary>From the menu: start a run and wait for its result view.</summary>
    private static string RunToResult(CommandRunner game, Action each = null)
    {
        // Waits 1.1 s on the menu before pressing start.
        game.Run("wait 1.1");
        game.Run("click btnStartGame");
        // BattleUI must show as soon as start is clicked; the result then has up to 40 s to
        // appear.
        Assert.True(Shown<BattleUI>());
        return Until(game, Shown<GameResultUI>, 40, each);
    }

    /// <summary>The price the result pays for the run's hits, and their experience.</summary>
    private static (double gold, int exp) HitsWorth()
    {
        double gold = 0;
        int exp = 0;
        foreach (ObsBase obs in Player.listTriggerObs)
        {
            // A golden hit pays its price times the obstacle's GoldenValue: a price of 5 with
            // GoldenValue 3 gives 15. Other hits pay the price once.
            gold += obs.DataTemp.Price * (obs.IsGolden ? obs.DataTemp.DataTemp.GoldenValue : 1);
            // Experience ignores the golden state; every listed hit adds its AddExp.
            exp += obs.DataTemp.DataTemp.AddExp;
        }
        return (gold, exp);
    }

    [Fact]
    public void BootShowsLoadingThenGuideMenuThenWholeMenu()
    {
        string dir = NewDir();
        CommandRunner game = GameBoot.Start(dir);
        game.Run("wait 0.3");
        string early = game.Run("screen");
        game.Run("wait 0.6");
        string later = game.Run("screen");
        // Reads the loading slider's percentage from the screen dump. Requiring early to be at
        // least 1 and below later shows that loading had started and is still going.
        Func<string, int> percent = s => int.Parse(Regex.Match(s, @"LoadSceneUI\(Clone\)\s+lblSlider: \((\d+)%\)").Groups[1].Value);
        Assert.InRange(percent(early), 1, percent(later) - 1);

        game.Run("wait 7");
        // On the first start the menu shows only the skip button, since the guide animation runs
        // over it.
        Assert.Equal(new[] { "MainUI(Clone)", "  [btnSkip]" }, game.Run("screen").Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')));
        Assert.True(SingletonMono<MapControl>.Instance.GuideAnimationParent.activeSelf);
        game.Run("quit");

        // Same folder: the second start finds the guide already seen, so the whole menu shows
        // after 4 s.
        game = GameBoot.Start(dir);
        game.Run("wait 4");
        string menu = game.Run("screen");
        Assert.DoesNotContain("btnSkip", menu);
        Assert.DoesNotContain("LoadSceneUI", menu);
        foreach (string shown in new[] { "[btnStartGame]", "[btnSkin]", "[btnAdd]", "[btnSetting]", "lblNowLevel: 1", "lblNextLevel: 2",
            "lblSkillName: Targets", "lblSkillValue: 20 targets", "lblSkillName: Distance", "lblSkillValue: 100m",
            "lblSkillName: Offline Earnings", "lblSkillValue: $10/min", "lblLevelUpCost: $50" })
        {
            Assert.Contains(shown, menu);
        }
        // Two value labels and three skill backgrounds appear on the full menu.
        Assert.Equal(2, Regex.Matches(menu, "lblValue: ").Count);
        Assert.Equal(3, Regex.Matches(menu, @"\[picBg\]").Count);
    }

    [Fact]
    public void FirstRunGuideEndsByItselfAndTutorialWaitsForSwipe()
    {
        CommandRunner game = GameBoot.Start(MaxTargets());
        // After 11 s the guide has not yet started the run; within 2 s more it must switch to
        // Gameing by itself.
        game.Run("wait 11");
        Assert.Equal(GameState.Ready, SingletonMono<GameManager>.Instance.GameState);
        Until(game, () => SingletonMono<GameManager>.Instance.GameState == GameState.Gameing, 2);
        Assert.True(Shown<BattleUI>());
        // Uses Unity's == null, which is true once the guide object is destroyed.
        Assert.True(SingletonMono<MapControl>.Instance.GuideAnimationParent == null);

        // The game waits for the first swipe.
        Until(game, () => Player.ActorState == ActorState.Back, 10);
        // At the first return the game freezes time and shows the swipe hint until the player
        // swipes.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active<BattleUI>("picGuide"));
        game.Run("wait 2");
        Assert.Equal(ActorState.Back, Player.ActorState);
        // A 2 s wait while frozen leaves the ball where it stopped.
        Assert.Equal(0f, Player.MoveDistance);
        game.Run("swipe 60");
        // The swipe restores normal time, hides the hint and records the guide as done.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active<BattleUI>("picGuide"));
        Assert.True(PlayerPrefsTools.GetData("IsGuideComplete"));
        Until(game, Shown<GameResultUI>, 20);
    }

    [Fact]
    public void GuideSkipStartsTheRunAtOnce()
    {
        CommandRunner game = GameBoot.Start();
        game.Run("wait 3");
        // Skip ends the guide at once: the run starts with BattleUI and no MainUI.
        game.Run("click btnSkip");
        Assert.Equal(GameState.Gameing, SingletonMono<GameManager>.Instance.GameState);
        Assert.True(Shown<BattleUI>() && !Shown<MainUI>());
        Assert.True(SingletonMono<MapControl>.Instance.GuideAnimationParent == null);
        game.Run("wait 12");
        // After 12 s the run has left Ready.
        Assert.NotEqual(GameState.Ready, SingletonMono<GameManager>.Instance.GameState);
    }

    [Fact]
    public void RunFromStartCountsHitsSteersAndEndsInResult()
    {
        CommandRunner game = GameBoot.AtMenu(MaxTargets());
        game.Run("wait 1.1");
        game.Run("click btnStartGame");
        string printed = Until(game, () => Player.TriggerCount > 0, 5);
        // The first hit vibrates for 100 ms and prints that to the log.
        Assert.Contains("[phone] vibrate 100 ms", printed);
        // The hit counter shows the current count in a larger size over the target total;
        // MaxTargets makes that total 40.
        Assert.Equal("<size=63>" + Player.TriggerCount + "</size>/40", Label<BattleUI>("lblTriggerInfo"));
        Assert.Equal((int)Player.MoveDistance + "m", Label<BattleUI>("lblDistance"));
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<ObsPriceItem>(), p => p.GetComponentInChildren<Text>().text.StartsWith("+$"));
        Assert.True(GameObject.Find("SoundManager").GetComponent<AudioSource>() != null);

        // Swipes larger than the track move the ball only to the right or left edge, never past
        // it.
        game.Run("swipe 300");
        Assert.Equal(SingletonMono<MapControl>.Instance.MaxXRange.localPosition.x, Player.BallPoint.localPosition.x);
        game.Run("swipe -600");
        Assert.Equal(SingletonMono<MapControl>.Instance.MinXRange.localPosition.x, Player.BallPoint.localPosition.x);

        ActorState back = ActorState.Run;
        float hits = 0;
        int labels = 0;
        string tally = "";
        Until(game, Shown<GameResultUI>, 30, () =>
        {
            // Keeps the first state other than Run and Action; the test expects that to be Back.
            back = back == ActorState.Run && Player.ActorState != ActorState.Action ? Player.ActorState : back;
            hits = Math.Max(hits, Player.TriggerCount);
            // Keeps the largest number of floating price labels seen at once, one per hit.
            labels = Math.Max(labels, View<BattleUI>().GetComponentsInChildren<Text>().Count(t => t.name == "TweenText(Clone)"));
            // Keeps the last text of the running gold tally while BattleUI shows it, for
            // comparison with the result.
            tally = Shown<BattleUI>() && Active<BattleUI>("lblResultGold") ? Label<BattleUI>("lblResultGold") : tally;
        });
        // The run pays every hit counted, the forward leg's as well as the return's.
        Assert.Equal(ActorState.Back, back);
        Assert.Equal(ActorState.Run, Player.ActorState);
        // When the result shows, the ball is back in Run, and the counted hits, the listed hits
        // and the price labels all agree.
        Assert.Equal((int)hits, Player.listTriggerObs.Count);
        Assert.Equal((int)hits, labels);
        string total = "$" + GameTool.GoldToString(HitsWorth().gold);
        Assert.Equal(total, Label<GameResultUI>("lblGold"));
        Assert.Equal(total, tally);
        // The result offers a multiplier from x2 to x7.
        Assert.Matches(@"^Get x[2-7]$", Label<GameResultUI>("lblMultiple"));
    }

    [Fact]
    public void EachResultCountsOnlyItsOwnRunsHits()
    {
        CommandRunner game = AtMenu(NewDir());
        // Two runs in a row; each result must count only its own run's hits.
        for (int run = 0; run < 2; run++)
        {
            float hits = 0;
            ActorState back = ActorState.Run;
            // The launch point is taken before each run, because each return must bring the ball
            // back to it.
            float launch = Player.Point.position.z;
            RunToResult(game, () =>
            {
                hits = Math.Max(hits, Player.TriggerCount);
                back = Player.ActorState == ActorState.SuperBack ? Player.ActorState : back;
            });
            // The return is the super one once the hit total is reached.
            Assert.Equal(hits >= PlayerInfo.TriggerTotal, back == ActorState.SuperBack);
            // Hits in a golden stretch join the list without adding to the count.
            Assert.True(Player.listTriggerObs.Count >= hits);
            // Either return brings the ball back to where it was launched.
            Assert.Equal(launch, Player.Point.position.z, 2.0);
            // The first click collects; the loop keeps clicking btnCollect until the menu shows,
            // which also closes any view that appears after collecting, such as LevelUpRewardUI,
            // since it closes with the same button.
            game.Run("click btnCollect");
            Until(game, Shown<MainUI>, 10, () => game.Run("click btnCollect"));
        }
    }

    [Fact]
    public void GoldenHitsFillTheBarAndStartTheGoldenStretch()
    {
        CommandRunner game = AtMenu(NewDir());
        game.Run("wait 1.1");
        game.Run("click btnStartGame");
        // Only active obstacles under MapControl's ObsParent count as being on the track.
        Func<ObsBase[]> obstacles = () => UnityEngine.Object.FindObjectsOfType<ObsBase>()
            .Where(o => o.transform.parent == SingletonMono<MapControl>.Instance.ObsParent && o.gameObject.activeSelf).ToArray();
        Until(game, () => obstacles().Length > 0, 3);
        foreach (ObsBase obs in obstacles())
        {
            // Every obstacle on the track turns golden, so any hit fills the golden bar.
            obs.IsGolden = true;
        }
        // An ordinary obstacle kept 20 units behind the ball lies where the golden stretch goes.
        ObsBase ordinary = obstacles().OrderBy(o => o.transform.position.z).Last();
        ordinary.IsGolden = false;
        Action trail = () =>
        {
            if (!Player.IsGoldenReward)
            {
                ordinary.transform.position = Player.Point.position - Vector3.forward * 20;
            }
        };
        trail();
        string printed = Until(game, () => Player.GoldenCount > 0, 5, trail);
        for (int i = 1; i <= 5; i++)
        {
            // The bar shows one lit segment per golden hit, up to five segments.
            Assert.Equal(i <= Player.GoldenCount, Active<BattleUI>("picGoldenSlider" + i));
        }
        Assert.Equal(Player.IsGoldenReward, Active<BattleUI>("GroupShowTime"));
        printed += Until(game, () => Player.IsGoldenReward, 5, trail);
        Assert.Contains("logEvent goldtime", printed);
        Assert.True(Active<BattleUI>("GroupShowTime"));
        // The stretch begins 10 units behind the ball; at least GoldenRefreshTotal golden
        // obstacles must lie at or beyond that point.
        float start = Player.Point.position.z - 10;
        Assert.True(obstacles().Count(o => o.IsGolden && o.transform.position.z <= start) >= Player.GoldenRefreshTotal);
        // The ordinary obstacle must be either turned off or turned golden by the stretch.
        Assert.False(ordinary.gameObject.activeSelf && !ordinary.IsGolden);
    }

    [Fact]
    public void CollectPaysGoldAndExperienceAndLevelUpReward()
    {
        // Starts with 30 gold and 48 experience; level 1 needs 50, so collecting a run that pays
        // experience raises the level to 2.
        CommandRunner game = AtMenu(NewDir(), ("Item_Gold", 30d), ("Item_Exp", 48d));
        (double gold, int exp) worth = (0, 0);
        // Tries up to three runs until one pays experience; runs that pay none are collected and
        // the next run starts.
        for (int i = 0; i < 3 && worth.exp == 0; i++)
        {
            RunToResult(game);
            worth = HitsWorth();
            // Waits 1.6 s before collecting the run that paid experience.
            game.Run("wait 1.6");
            if (worth.exp == 0)
            {
                game.Run("click btnCollect");
            }
        }
        Assert.True(worth.exp > 0, "three runs without a paid hit");
        double before = Gold;
        game.Run("click btnCollect");
        // Collect pays exactly the hits' worth from HitsWorth and returns to the menu with the new
        // gold shown.
        Assert.Equal(before + worth.gold, Gold);
        Assert.True(Shown<MainUI>() && !Shown<GameResultUI>());
        Assert.Equal(GameTool.GoldToString(Gold), Label<MainUI>("GroupGold/lblValue"));
        Assert.Contains(View<MainUI>().transform.Find("GoldAnimation").GetComponentsInChildren<GoldAnimation>(), g => g.gameObject.activeSelf);

        game.Run("wait 0.5");
        Assert.Equal(2, Info.CurrLevel);
        // The level-up leaves 0 experience at level 2 and opens the $200 reward, which the next
        // btnCollect adds to the gold.
        Assert.Equal(0d, Info.CurrExp);
        Assert.True(Shown<LevelUpRewardUI>());
        Assert.Equal("2", Label<MainUI>("lblNowLevel"));
        Assert.Equal("3", Label<MainUI>("lblNextLevel"));
        Assert.Equal("$200", Label<LevelUpRewardUI>("lblReward"));
        before = Gold;
        game.Run("click btnCollect");
        Assert.Equal(before + 200, Gold);
        Assert.False(Shown<LevelUpRewardUI>());

        // Experience below the next level only fills the bar.
        PlayerPrefsTools.SetData("Item_Exp", 0d);
        // 25 experience at level 2 fills a quarter of the bar, so level 2 needs 100 experience;
        // the level stays at 2.
        View<MainUI>().OnShowAddExpAni(25);
        game.Run("wait 0.6");
        Assert.Equal(25d, Info.CurrExp);
        Assert.Equal(0.25f, View<MainUI>().transform.Find("picLevelSliderValue").GetComponent<Image>().fillAmount, 3);
        Assert.Equal(2, Info.CurrLevel);
    }

    [Fact]
    public void GoldBuysSkillUpgradesUpToMaxLevel()
    {
        CommandRunner game = AtMenu(NewDir(), ("Item_Gold", 780d));
        // After CheckFingerGuideTime on the menu with enough gold, a finger points at the first
        // skill.
        game.Run("wait " + GameConfig.CheckFingerGuideTime);
        Transform finger = View<MainUI>().transform.Find("GoldAnimation/picFinger");
        Assert.True(finger.gameObject.activeSelf);
        Assert.Equal(new Vector3(337, 400, 0), finger.GetComponent<Tween.TweenPosition>().from);

        string[] values = { "25 targets", "30 targets", "35 targets", "40 targets" };
        string[] costs = { "$100", "$200", "$400", "Max Lvl" };
        double gold = 780;
        // Costs 50, 100, 200 and 400 add up to 750, leaving 30 of the 780. Each label then shows
        // the next level's value and cost, and "Max Lvl" after the fourth upgrade.
        double[] paid = { 50, 100, 200, 400 };
        for (int i = 0; i < 4; i++)
        {
            game.Run("click MainUI(Clone)/SkillItem1/picBg");
            gold -= paid[i];
            Assert.Equal(gold, Gold);
            Assert.Equal(values[i], Label<MainUI>("SkillItem1/picBg/lblSkillValue"));
            Assert.Equal(costs[i], Label<MainUI>("SkillItem1/picBg/lblLevelUpCost"));
        }
        Assert.Equal(5, Info.GetPlayerSkillLevel(PlayerSkillType.TriggerTotal));
        Assert.Equal(40, PlayerInfo.TriggerTotal);
        // A fifth click at level 5 is refused and takes no gold.
        Assert.Contains("refused", game.Run("click MainUI(Clone)/SkillItem1/picBg"));
        Assert.Equal(30d, Gold);
        foreach (string item in new[] { "SkillItem2", "SkillItem3" })
        {
            Transform bg = View<MainUI>().transform.Find(item + "/picBg");
            // For the other two skills, the free label is shown exactly when the button can be
            // pressed.
            Assert.Equal(bg.Find("lblFree").gameObject.activeSelf, bg.GetComponent<Button>().interactable);
        }
    }

    [Fact]
    public void SoundAndVibrationTogglesAreKeptAfterRestart()
    {
        string dir = NewDir();
        CommandRunner game = AtMenu(dir);
        game.Run("click btnSetting");
        Assert.True(Active<MainUI>("SoundOn") && Active<MainUI>("VibrationOn"));
        game.Run("click btnSound");
        game.Run("click btnVibration");
        Assert.True(Active<MainUI>("SoundOff") && Active<MainUI>("VibrationOff"));
        // The quit keeps both toggles off in the folder; the next start reads them back.
        game.Run("quit");

        game = AtMenu(dir);
        Assert.False(SingleBase<SoundManager>.getInstance.IsSound);
        Assert.False(SingleBase<SoundManager>.getInstance.IsVibrate);
        game.Run("click btnSetting");
        Assert.True(Active<MainUI>("SoundOff") && Active<MainUI>("VibrationOff"));
        Assert.False(Active<MainUI>("SoundOn") || Active<MainUI>("VibrationOn"));
        float hits = 0;
        string printed = RunToResult(game, () => hits = Math.Max(hits, Player.TriggerCount));
        Assert.True(hits > 0);
        // With vibration off no vibrate line is printed even when hits happen; with sound off no
        // SoundManager object exists.
        Assert.DoesNotContain("vibrate", printed);
        Assert.True(GameObject.Find("SoundManager") == null);
    }

    [Fact]
    public void OfflineEarningsOpenTheViewAfterAMinuteAndPayProRataBelow()
    {
        string dir = NewDir();
        // A first start and quit on the folder before the offline time is set.
        AtMenu(dir).Run("quit");
        CommandRunner game = AtMenu(dir, ("OffLineTimeKey", GameTool.GetTime() - 600));
        Assert.True(Shown<OffLineUI>());
        string shown = Label<OffLineUI>("lblOffLineValue");
        game.Run("click btnCollect");
        double paid = Gold;
        // 600 s away at $10/min pays 100; the extra 0.5 allows for the seconds that pass while the
        // test runs.
        Assert.InRange(paid, 100, 100.5);
        Assert.Equal("+$" + GameTool.GoldToString(paid), shown);
        Assert.False(Shown<OffLineUI>());
        game.Run("quit");

        // 30 s away is under a minute: no view opens, but half a minute at $10/min, about 5, is
        // paid directly.
        game = AtMenu(dir, ("OffLineTimeKey", GameTool.GetTime() - 30));
        Assert.False(Shown<OffLineUI>());
        Assert.InRange(Gold - paid, 5, 5.5);

        // A resume after a pause checks the time away as a start does.
        game.Run("pause");
        // While paused the last offline time is set back 600 s; resume must check it as a start
        // does and open the view.
        PlayerPrefsTools.SetData("OffLineTimeKey", GameTool.GetTime() - 600);
        game.Run("resume");
        Assert.True(Shown<OffLineUI>());
    }

    [Fact]
    public void OfflineRewardIsRefusedWhenTheClockWentBack()
    {
        // A clock before this version's first start, or before the last login, pays nothing.
        long now = GameTool.GetTime();
        // Sets each key in turn 1000 s ahead of now, as a clock that was turned back would leave
        // it.
        foreach (string key in new[] { Application.version, "LastLoginTimeKey" })
        {
            string dir = NewDir();
            AtMenu(dir).Run("quit");
            AtMenu(dir, ("OffLineTimeKey", now - 600), (key, now + 1000));
            Assert.False(Shown<OffLineUI>());
            Assert.Equal(0d, Gold);
            // Nothing is paid and the stored time is left as it was.
            Assert.Equal(now + 1000, PlayerPrefsTools.GetData(key, 0d));
        }
    }

    [Fact]
    public void CostRaisesTheLevelAtTheExpMarkAndLevelsStayInBounds()
    {
        // Loads the data modules and PlayerInfo without booting the scene.
        GameBoot.Fresh();
        PlayerPrefsTools.SetData("PlayerCurrLevel", 1);
        LanguageManager.SetNormalLanguage();
        SingleBase<DataModuleManger>.getInstance.RegisterDataModule();
        Info.Init();
        Assert.Equal((1, 2, 1), (Info.CurrLevel, Info.NextLevel, Info.LastLevel));

        // Positive amounts add and negative amounts subtract: 100 - 40 = 60. With the third
        // argument true the value is set, so 7.
        Info.Cost(ItemType.Gold, 100);
        Info.Cost(ItemType.Gold, -40);
        Assert.Equal(60d, Gold);
        Info.Cost(ItemType.Gold, 7, true);
        Assert.Equal(7d, Gold);

        // Reaching the level's Exp (50) raises the level; the overflow is dropped.
        Info.Cost(ItemType.Exp, 30);
        Assert.Equal((1, 30d, false), (Info.CurrLevel, Info.CurrExp, PlayerInfo.PlayerIsLevelUp));
        // 30 + 25 = 55 passes level 1's mark of 50. The level rises to 2, the extra 5 is dropped,
        // and the new level is saved.
        Info.Cost(ItemType.Exp, 25);
        Assert.Equal((2, 0d, true), (Info.CurrLevel, Info.CurrExp, PlayerInfo.PlayerIsLevelUp));
        Assert.Equal((3, 1), (Info.NextLevel, Info.LastLevel));
        Assert.Equal(2, PlayerPrefsTools.GetData("PlayerCurrLevel", 0));
        // 100 is exactly level 2's mark, so the level rises to 3.
        Info.Cost(ItemType.Exp, 100);
        Assert.Equal((3, 4, 2), (Info.CurrLevel, Info.NextLevel, Info.LastLevel));

        // At the top level (10) the level stays and no level-up is flagged.
        PlayerPrefsTools.SetData("PlayerCurrLevel", 9);
        Info.Init();
        PlayerInfo.PlayerIsLevelUp = false;
        // From level 9, 450 experience reaches level 10; NextLevel stays 10 because that is the
        // top level.
        Info.Cost(ItemType.Exp, 450);
        Assert.Equal((10, 10, 9, true), (Info.CurrLevel, Info.NextLevel, Info.LastLevel, PlayerInfo.PlayerIsLevelUp));
        PlayerInfo.PlayerIsLevelUp = false;
        // At level 10, 500 more experience leaves 0 and does not flag a level-up.
        Info.Cost(ItemType.Exp, 500);
        Assert.Equal((10, 0d, false), (Info.CurrLevel, Info.CurrExp, PlayerInfo.PlayerIsLevelUp));
    }
}
