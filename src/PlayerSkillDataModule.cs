/*
 * Builds a two-level skill lookup: the module maps each skill type to a PlayerSkillDataItem, and
 * each item holds the per-level PlayerSkillDataConfig rows whose SkillID matches its ID.
 * GetCurrData asks PlayerInfo for the player's level in that skill and returns the matching
 * config, or null when the table has no row for that level.
 */
using LocalModels;
using LocalModels.Bean;
using System.Collections.Generic;
using UnityEngine;

// 玩家技能
public class PlayerSkillDataModule : DataModuleBase
{
    Dictionary<PlayerSkillType, PlayerSkillDataItem> dicData = new Dictionary<PlayerSkillType, PlayerSkillDataItem>();

    public PlayerSkillDataModule()
    {
        var item = DataModuleManger.localModelManager.GetPlayerSkill_ItemModelInstance().GetAllElements();
        for (int i = 0; i < item.Count; i++)
        {
            PlayerSkillDataItem itemData = new PlayerSkillDataItem(item[i]);
            // Rows with the same SkillType overwrite earlier ones, so only the last row for a type
            // is kept.
            dicData[itemData.PlayerSkillType] = itemData;
        }
    }

    public PlayerSkillDataItem GetData(PlayerSkillType type)
    {
        if (dicData.ContainsKey(type))
        {
            return dicData[type];
        }
        return null;
    }
}


/// <summary>
/// 技能数据
/// </summary>
public class PlayerSkillDataItem : DataItemBase
{
    LocalModels.Bean.PlayerSkill_Item dataTemp;


    public LocalModels.Bean.PlayerSkill_Item DataTemp { get { return dataTemp; } }

    public PlayerSkillType PlayerSkillType { get { return playerSkillType; } }

    PlayerSkillType playerSkillType;

    /// <summary>
    /// Highest Level among this skill's config rows; stays 0 if none match.
    /// </summary>
    int maxLevel;
    public int MaxLevel { get { return maxLevel; } }


    Dictionary<int, PlayerSkillDataConfig> dicLevel = new Dictionary<int, PlayerSkillDataConfig>();


    public PlayerSkillDataItem(LocalModels.Bean.PlayerSkill_Item dataTemp)
    {
        this.dataTemp = dataTemp;
        playerSkillType = (PlayerSkillType)dataTemp.SkillType;

        // 加载数据
        var item = DataModuleManger.localModelManager.GetPlayerSkill_ConfigModelInstance().GetAllElements();
        // The whole config table is scanned once per skill, keeping only rows whose SkillID equals
        // this skill's ID; a repeated Level replaces the earlier row.
        for (int i = 0; i < item.Count; i++)
        {
            if (item[i].SkillID == dataTemp.ID)
            {
                PlayerSkillDataConfig itemData = new PlayerSkillDataConfig(item[i]);
                dicLevel[item[i].Level] = itemData;

                if (item[i].Level > maxLevel)
                {
                    maxLevel = item[i].Level;
                }
            }
        }
    }

    /// <summary>
    /// 当前数据
    /// </summary>
    public PlayerSkillDataConfig GetCurrData
    {
        // The level is read from PlayerInfo on every access, so the result follows upgrades
        // without rebuilding this item.
        get { return GetData (SingleBase<PlayerInfo>.getInstance.GetPlayerSkillLevel(this.PlayerSkillType)); }
    }

    public PlayerSkillDataConfig GetData(int level)
    {
        if (dicLevel.ContainsKey(level)) {
            return dicLevel[level];
        }
        return null;
    }
}


/// <summary>
/// 技能的等级数据
/// </summary>
public class PlayerSkillDataConfig : DataItemBase
{
    LocalModels.Bean.PlayerSkill_Config dataTemp;
    public LocalModels.Bean.PlayerSkill_Config DataTemp { get { return dataTemp; } }

    double levelUpCost;
    /// <summary>
    /// 升级消耗
    /// </summary>
    public double LevelUpCost { get { return levelUpCost; } }

    double skillValue;
    /// <summary>
    /// 技能效果
    /// </summary>
    public double SkillValue { get { return skillValue; } }

    public PlayerSkillDataConfig(LocalModels.Bean.PlayerSkill_Config dataTemp)
    {
        this.dataTemp = dataTemp;
        // Cost and effect are converted to double once at construction, so repeated reads do no
        // parsing.
        levelUpCost = GameTool.ToDouble(dataTemp.LevelUpCost);
        skillValue = GameTool.ToDouble(dataTemp.SkillValue);
    }
}
