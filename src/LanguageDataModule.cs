/*
 * Loads the language tables once at construction: item rows go into a map keyed by id, config rows
 * into a map keyed by ID, and each config also registers a font for its language type in
 * LanguageManager.DicFont.
 */
using LocalModels;
using LocalModels.Bean;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 语言数据模块

public class LanguageDataModule : DataModuleBase
{
    Dictionary<int, LanguageDataItem> dicDataItem = new Dictionary<int, LanguageDataItem>();
    Dictionary<int, LanguageDataConfig> dicDataConfig = new Dictionary<int, LanguageDataConfig>();

    public LanguageDataModule()
    {
        var item = DataModuleManger.localModelManager.GetLanguage_ItemModelInstance().GetAllElements();
        for (int i = 0; i < item.Count; i++)
        {
            LanguageDataItem itemData = new LanguageDataItem(item[i]);
            dicDataItem[item[i].id] = itemData;
        }


        var config = DataModuleManger.localModelManager.GetLanguage_ConfigModelInstance().GetAllElements();
        for (int i = 0; i < config.Count; i++)
        {
            LanguageDataConfig configData = new LanguageDataConfig(config[i]);
            dicDataConfig[config[i].ID] = configData;

            // The literal name Normal selects GameApp's NormalFont and any other name is loaded
            // through ResourcesManager.GetFont; configs sharing a LanguageType overwrite one
            // another, so the last one wins.
            if (configData.DataTemp.Font == "Normal")
            {
                LanguageManager.DicFont[configData.LanguageType] = SingletonMono<GameApp>.Instance.NormalFont;
            }
            else
            {
                LanguageManager.DicFont[configData.LanguageType] = ResourcesManager.GetFont(
                    configData.DataTemp.Font);
            }

        }

    }

    public LanguageDataItem GetItemDataById(int id)
    {
        if (dicDataItem.ContainsKey(id))
        {
            return dicDataItem[id];
        }

        return null;
    }

    public List<LanguageDataConfig> GetListConfigData()
    {
        // Builds a new list on each call, so callers can change it without touching the stored
        // map.
        return dicDataConfig.Values.ToList();
    }

}
