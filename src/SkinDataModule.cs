/*
 * Keeps every skin from the skin table, each with owned and equipped flags that PlayerPrefsTools
 * stores per skin. The module records the equipped skin found at load. OnEquipSkin moves the
 * equipped flag from the old skin to the new one and raises EquipSkinChange, and GetRandomData
 * grants a random unowned skin and raises GetNewSkin. SkinDataItem also parses each skin's skill
 * buffs into a map keyed by skill type.
 */
using LocalModels;
using LocalModels.Bean;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;


public class SkinDataModule : DataModuleBase
{
    Dictionary<int, SkinDataItem> dicData = new Dictionary<int, SkinDataItem>();
    List<SkinDataItem> listData;

    // 装备的皮肤
    SkinDataItem equipSkin;

    public SkinDataModule()
    {
        var item = DataModuleManger.localModelManager.GetSkin_ItemModelInstance().GetAllElements();
        for (int i = 0; i < item.Count; i++)
        {
            SkinDataItem itemData = new SkinDataItem(item[i]);
            dicData[itemData.DataTemp.ID] = itemData;

            // If several skins load as equipped, the last one visited becomes EquipSkin.
            if (itemData.IsEquip)
            {
                EquipSkin = itemData;
            }

        }
    }

    public int HaveCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < ListData.Count; i++)
            {
                if (ListData[i].IsHave)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public List<SkinDataItem> ListData
    {
        get {
            // Built lazily on first access; dicData is only filled in the constructor, so the
            // cached list stays complete.
            if(listData == null)
            {
                listData = new List<SkinDataItem>();
                foreach (var item in dicData)
                {
                    listData.Add(item.Value);
                }
            }
            return listData;
        }
    }

    /// <summary>
    /// 装备的皮肤
    /// </summary>
    public SkinDataItem EquipSkin { get { return equipSkin; } private set { equipSkin = value; } }

    /// <summary>
    /// 装备皮肤
    /// </summary>
    /// <param name="skin"></param>
    public void OnEquipSkin(SkinDataItem skin)
    {
        // 如果是同一个皮肤，则不处理
        if (EquipSkin != null)
        {
            // Equipping the skin already worn returns early, so no event fires.
            if (EquipSkin.DataTemp.ID == skin.DataTemp.ID)
            {
                return;
            }

            // The previous skin is stored as unequipped before the new one is stored as equipped.
            EquipSkin.IsEquip = false;
        }

        EquipSkin = skin;

        // 设置装备
        EquipSkin.IsEquip = true;

        EventManager.Call(EventNames.EquipSkinChange, null);
    }

    public SkinDataItem GetData(int id)
    {
        if (dicData.ContainsKey(id))
        {
            return dicData[id];
        }
        return null;
    }

    /// <summary>
    /// 随机获取皮肤
    /// </summary>
    public SkinDataItem GetRandomData
    {
        get {

            // 单抽
            List<SkinDataItem> notHaveList = new List<SkinDataItem>();
            for (int i = 0; i < ListData.Count; i++)
            {
                if (!ListData[i].IsHave)
                {
                    notHaveList.Add(ListData[i]);
                }
            }

            // Each read draws again, marks the chosen skin owned through the storing setter and
            // raises GetNewSkin with it; once every skin is owned it returns null and changes
            // nothing.
            if (notHaveList.Count>0)
            {
                int index = UnityEngine.Random.Range(0, notHaveList.Count);
                notHaveList[index].IsHave = true;
                EventManager.Call(EventNames.GetNewSkin, notHaveList[index]);
                return notHaveList[index];
            }

            return null;
        }
    }
}



public class SkinDataItem : DataItemBase
{
    LocalModels.Bean.Skin_Item dataTemp;
    public LocalModels.Bean.Skin_Item DataTemp { get { return dataTemp; } }

    string IsHave_Key = "IsHave_Key";
    bool isHave;
    public bool IsHave
    {
        get { return isHave; }
        set {
            isHave = value;
            PlayerPrefsTools.SetData(IsHave_Key, value);
        }
    }
    string IsEquip_Key = "IsEquip_Key";
    bool isEquip;
    public bool IsEquip
    {
        get { return isEquip; }
        set {
            isEquip = value;
            PlayerPrefsTools.SetData(IsEquip_Key, value);
        }
    }


    public Dictionary<PlayerSkillType, float> dicSkillbuff = new Dictionary<PlayerSkillType, float>();

    public SkinDataItem(LocalModels.Bean.Skin_Item dataTemp)
    {
        this.dataTemp = dataTemp;

        // Appending the ID gives each skin its own storage keys, e.g. IsHave_Key7 and IsEquip_Key7
        // for skin 7.
        IsHave_Key = IsHave_Key + dataTemp.ID;
        IsEquip_Key = IsEquip_Key + dataTemp.ID;

        // SkillType,Value;SkillType,Value。。。
        string[] skillArr = dataTemp.SkillBuff.Split(';');
        foreach (string str in skillArr)
        {
            // SkillBuff is split on semicolons, then commas, skipping empty segments and any
            // containing -1 anywhere; values parse with invariant culture, so a dot decimal works
            // under any locale. Example: 1,0.2;3,0.5 maps type 1 to 0.2 and type 3 to 0.5.
            if (!string.IsNullOrEmpty(str) && str.IndexOf("-1") == -1)
            {
                string[] buffData = str.Split(',');
                PlayerSkillType type = (PlayerSkillType)int.Parse(buffData[0]);
                float value = float.Parse(buffData[1], CultureInfo.InvariantCulture);
                dicSkillbuff[type] = value;
            }
        }

        isHave = PlayerPrefsTools.GetData(IsHave_Key, false);
        
        // 没有的情况并且是第一个皮肤，则添加
        if (dataTemp.ID == 1 && !IsHave) {
            // Skin 1 is granted and equipped through the storing setters, and the early return
            // skips reading its stored equip flag, so it starts owned and equipped.
            IsHave = true;
            IsEquip = true;
            return;
        }

        isEquip = PlayerPrefsTools.GetData(IsEquip_Key, false);
    }


}
