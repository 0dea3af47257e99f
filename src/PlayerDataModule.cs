/*
 * Indexes the player level table by Level and tracks the highest level seen in the static
 * MaxLevel, which PlayerDataItem.IsMaxLevel compares against. GetCurrData and GetNextData look up
 * PlayerInfo's current and next level through GetData and give null for a level the table lacks.
 */
using LocalModels;
using LocalModels.Bean;
using System.Collections.Generic;
using UnityEngine;

// 玩家提升等级
public class PlayerDataModule : DataModuleBase
{
    Dictionary<int, PlayerDataItem> dicData = new Dictionary<int, PlayerDataItem>();
    /// <summary>
    /// Starts at 1 and only grows; being static, it is shared by every instance and is not reset
    /// when a module is built again.
    /// </summary>
    public static int MaxLevel = 1;

    public PlayerDataModule()
    {
        var item = DataModuleManger.localModelManager.GetPlayer_ItemModelInstance().GetAllElements();
        for (int i = 0; i < item.Count; i++)
        {
            PlayerDataItem itemData = new PlayerDataItem(item[i]);
            dicData[item[i].Level] = itemData;

            if (item[i].Level> MaxLevel)
            {
                MaxLevel = item[i].Level;
            }
        }
    }

    public PlayerDataItem GetData(int level)
    {
        if (dicData.ContainsKey(level))
        {
            return dicData[level];
        }

        return null;
    }

    public PlayerDataItem GetCurrData
    {
        get { return GetData(SingleBase<PlayerInfo>.getInstance.CurrLevel); }
    }

    public PlayerDataItem GetNextData
    {
        get { return GetData(SingleBase<PlayerInfo>.getInstance.NextLevel); }
    }
}

public class PlayerDataItem:DataItemBase
{
    LocalModels.Bean.Player_Item dataTemp;
    public LocalModels.Bean.Player_Item DataTemp { get { return dataTemp; } }

    /// <summary>
    /// 是否满级
    /// </summary>
    public bool IsMaxLevel
    {
        get { return dataTemp.Level>= PlayerDataModule.MaxLevel; }
    }

    public PlayerDataItem(LocalModels.Bean.Player_Item dataTemp)
    {
        this.dataTemp = dataTemp;
    }
}
