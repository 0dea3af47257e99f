using System.Collections.Generic;
using System.Linq;
using LocalModels;
using LocalModels.Bean;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of the data modules (read from Resources/DataModule through LocalModelManager) that the
/// run, the menu and the skin screen rest on.
/// </summary>
public class DataTests
{
    /// <summary>Fresh prefs (plus any saved values), then the data load of GameApp.OnStartUp.</summary>
    private static LocalModelManager Load(Dictionary<string, int> saved = null)
    {
        GameBoot.Fresh();
        foreach (var kv in saved ?? new Dictionary<string, int>())
        {
            PlayerPrefs.SetInt(kv.Key, kv.Value);
        }
        LanguageManager.SetNormalLanguage();
        SingleBase<DataModuleManger>.getInstance.RegisterDataModule();
        return DataModuleManger.localModelManager;
    }

    [Fact]
    public void MapStageParsesObsWeightsAndGoldenRange()
    {
        // A zero weight never draws its type; a trailing ';' is skipped; the key is the ObsType.
        MapDataItem onlyObs2 = new MapDataItem(new MapData_Item { ID = 1, ObsRandom = "0,0;1,7;", GoldenTotal = "3,8", Density = 100 });
        Assert.Equal(new Dictionary<ObsType, int> { { ObsType.Obs2, 100 } }, onlyObs2.GetObsInfo());
        Assert.Equal(new[] { 3, 8 }, onlyObs2.GoldenTotalRange);
        MapDataItem onlyObs1 = new MapDataItem(new MapData_Item { ID = 1, ObsRandom = "0,5;1,0", GoldenTotal = "0,1", Density = 4 });
        Assert.Equal(new Dictionary<ObsType, int> { { ObsType.Obs1, 4 } }, onlyObs1.GetObsInfo());

        // Every table row: Density draws, only of the types its ObsRandom gives a weight.
        Load();
        foreach (MapData_Item row in DataModuleManger.localModelManager.GetMapData_ItemModelInstance().GetAllElements())
        {
            Dictionary<ObsType, int> info = new MapDataItem(row).GetObsInfo();
            Assert.Equal((int)row.Density, info.Values.Sum());
            var weighted = row.ObsRandom.Split(';').Where(s => s != "").Select(s => s.Split(','))
                .Where(p => int.Parse(p[1]) > 0).Select(p => (ObsType)int.Parse(p[0]));
            Assert.All(info.Keys, t => Assert.Contains(t, weighted));
        }
    }

    [Fact]
    public void MapStagesForDistanceAreTheFirstMatchingStageAndAllBefore()
    {
        List<MapData_Item> rows = Load().GetMapData_ItemModelInstance().GetAllElements();
        MapDataModulle map = DataModuleManger.GetDataModule<MapDataModulle>();
        List<int> Ids(float d) => map.GetDataArray(d).Select(s => s.DataTemp.ID).ToList();
        for (int i = 0; i < rows.Count; i++)
        {
            List<int> upTo = rows.Take(i + 1).Select(r => r.ID).ToList();
            Assert.Equal(upTo, Ids((rows[i].MinDistance + rows[i].MaxDistance) / 2));
            // Bounds are inclusive; a distance on two stages' shared bound takes the earlier stage.
            Assert.Equal(upTo, Ids(rows[i].MaxDistance));
            bool sharedWithPrevious = i > 0 && rows[i - 1].MaxDistance >= rows[i].MinDistance;
            Assert.Equal(sharedWithPrevious ? upTo.Take(i).ToList() : upTo, Ids(rows[i].MinDistance));
        }
        Assert.Equal(rows.Select(r => r.ID), Ids(rows[rows.Count - 1].MaxDistance + 50));
        // Every Distance skill value (what MapControl passes with no skin buff) has stages.
        PlayerSkill_Item distance = DataModuleManger.localModelManager.GetPlayerSkill_ItemModelInstance().GetAllElements()
            .First(s => s.SkillType == (int)PlayerSkillType.Distance);
        foreach (PlayerSkill_Config level in DataModuleManger.localModelManager.GetPlayerSkill_ConfigModelInstance().GetAllElements().Where(c => c.SkillID == distance.ID))
        {
            Assert.NotEmpty(map.GetDataArray((float)GameTool.ToDouble(level.SkillValue)));
        }
    }

    [Fact]
    public void SkinBuffParsing()
    {
        Load();
        Assert.Empty(new SkinDataItem(new Skin_Item { ID = 40, SkillBuff = "-1", Prefab = "Ball1" }).dicSkillbuff);
        Assert.Equal(new Dictionary<PlayerSkillType, float> { { PlayerSkillType.Distance, 20f }, { PlayerSkillType.TriggerTotal, 3f }, { PlayerSkillType.OffLine, 7f } },
            new SkinDataItem(new Skin_Item { ID = 41, SkillBuff = "1,20;0,3;2,7;", Prefab = "Ball1" }).dicSkillbuff);
        // The skins of the table: each buff entry of its text, none for "-1".
        SkinDataModule skins = DataModuleManger.GetDataModule<SkinDataModule>();
        foreach (Skin_Item row in DataModuleManger.localModelManager.GetSkin_ItemModelInstance().GetAllElements())
        {
            int entries = row.SkillBuff == "-1" ? 0 : row.SkillBuff.Split(';').Count(s => s != "");
            Assert.Equal(entries, skins.GetData(row.ID).dicSkillbuff.Count);
        }
    }

    [Fact]
    public void FirstSkinOwnedAndEquippedAtFirstAndOwnEquipStateSurvivesReload()
    {
        Load();
        SkinDataModule skins = DataModuleManger.GetDataModule<SkinDataModule>();
        Assert.Equal(1, skins.EquipSkin.DataTemp.ID);
        Assert.Equal(new[] { 1 }, skins.ListData.Where(s => s.IsHave).Select(s => s.DataTemp.ID));
        Assert.Equal(new[] { 1 }, skins.ListData.Where(s => s.IsEquip).Select(s => s.DataTemp.ID));
        Assert.Equal(1, skins.HaveCount);

        // A random draw owns an unowned skin; equipping it unequips skin 1; a new load (next start) keeps both.
        SkinDataItem drawn = skins.GetRandomData;
        Assert.NotEqual(1, drawn.DataTemp.ID);
        skins.OnEquipSkin(drawn);
        SingleBase<DataModuleManger>.getInstance.RegisterDataModule();
        skins = DataModuleManger.GetDataModule<SkinDataModule>();
        Assert.Equal(drawn.DataTemp.ID, skins.EquipSkin.DataTemp.ID);
        Assert.Equal(new[] { drawn.DataTemp.ID }, skins.ListData.Where(s => s.IsEquip).Select(s => s.DataTemp.ID));
        Assert.True(skins.GetData(1).IsHave);
        Assert.Equal(2, skins.HaveCount);

        // Draws own every skin once, then return null.
        int total = skins.ListData.Count;
        HashSet<int> got = new HashSet<int>();
        for (int i = 2; i < total; i++)
        {
            Assert.True(got.Add(skins.GetRandomData.DataTemp.ID));
        }
        Assert.Equal(total, skins.HaveCount);
        Assert.Null(skins.GetRandomData);
    }

    [Fact]
    public void SkillAndPlayerLevelLookupsOfTheMenu()
    {
        LocalModelManager models = Load(new Dictionary<string, int> { { "PlayerSkillLevelKey" + PlayerSkillType.Distance, 99 } });
        SingleBase<PlayerInfo>.getInstance.Init();
        List<PlayerSkill_Config> config = models.GetPlayerSkill_ConfigModelInstance().GetAllElements();
        foreach (PlayerSkill_Item skill in models.GetPlayerSkill_ItemModelInstance().GetAllElements())
        {
            PlayerSkillDataItem data = PlayerInfo.PlayerSkillDataModule.GetData((PlayerSkillType)skill.SkillType);
            List<PlayerSkill_Config> mine = config.Where(c => c.SkillID == skill.ID).ToList();
            Assert.Equal(mine.Max(c => c.Level), data.MaxLevel);
            Assert.Null(data.GetData(data.MaxLevel + 1));
            // The current data is the saved level's row: level 1 when none is saved, a saved level
            // above the table's top is shown as MaxLevel (its cost is the top row's).
            bool saved = data.PlayerSkillType == PlayerSkillType.Distance;
            PlayerSkill_Config current = mine.First(c => c.Level == (saved ? data.MaxLevel : 1));
            Assert.Same(current, data.GetCurrData.DataTemp);
            Assert.Equal(GameTool.ToDouble(current.LevelUpCost), data.GetCurrData.LevelUpCost);
            Assert.Equal(GameTool.ToDouble(current.SkillValue), data.GetCurrData.SkillValue);
        }

        // Player levels: MaxLevel is the table's top; only its row is IsMaxLevel; the next level stops there.
        List<Player_Item> levels = models.GetPlayer_ItemModelInstance().GetAllElements();
        int top = levels.Max(l => l.Level);
        Assert.Equal(top, PlayerDataModule.MaxLevel);
        Assert.Equal(new[] { top }, levels.Where(l => PlayerInfo.PlayerDataModule.GetData(l.Level).IsMaxLevel).Select(l => l.Level));
        Assert.Equal(1, PlayerInfo.PlayerDataModule.GetCurrData.DataTemp.Level);
        Assert.Equal(2, PlayerInfo.PlayerDataModule.GetNextData.DataTemp.Level);
        PlayerPrefs.SetInt("PlayerCurrLevel", top);
        SingleBase<PlayerInfo>.getInstance.Init();
        Assert.Equal(top, PlayerInfo.PlayerDataModule.GetNextData.DataTemp.Level);
    }

    [Fact]
    public void ObstaclesGroupedByType()
    {
        List<Obs_Item> rows = Load().GetObs_ItemModelInstance().GetAllElements();
        ObsDataModule obs = DataModuleManger.GetDataModule<ObsDataModule>();
        foreach (ObsType type in rows.Select(r => (ObsType)r.ObsType).Distinct())
        {
            Assert.Equal(rows.Where(r => r.ObsType == (int)type).Select(r => r.ID), obs.GetDataArray(type).Select(o => o.DataTemp.ID));
            Assert.All(obs.GetDataArray(type), o => Assert.Equal(type, o.ObsType));
        }
        // GameApp preloads and MapControl spawns these two prefabs by name.
        Assert.Contains("ObsTest1", rows.Select(r => r.PrefabName));
        Assert.Contains("ObsTest2", rows.Select(r => r.PrefabName));
    }

    [Fact]
    public void TextsFollowTheSavedLanguageElseEnglish()
    {
        List<Language_Item> rows = Load().GetLanguage_ItemModelInstance().GetAllElements();
        Assert.Equal(LanguageType.English, LanguageManager.NowLanguage);
        Assert.All(rows, r => Assert.Equal(r.English, GameTool.ToLanguage(r.id)));

        rows = Load(new Dictionary<string, int> { { PlayerPrefsKey.NowLanguage, (int)LanguageType.Chinese } })
            .GetLanguage_ItemModelInstance().GetAllElements();
        Assert.Equal(LanguageType.Chinese, LanguageManager.NowLanguage);
        Assert.All(rows, r => Assert.Equal(r.Chinese, GameTool.ToLanguage(r.id)));
        // Each language of Language_Config gets its font: a named one is loaded from Resources/Font.
        foreach (Language_Config c in DataModuleManger.localModelManager.GetLanguage_ConfigModelInstance().GetAllElements())
        {
            Assert.True(LanguageManager.DicFont.ContainsKey((LanguageType)c.EnumIndex));
            Assert.True(c.Font == "Normal" || LanguageManager.DicFont[(LanguageType)c.EnumIndex] != null, c.Font);
        }
    }
}
