/*
 * Keeps the player's lasting progress: level, skill levels and item amounts are read from and
 * written to PlayerPrefs, while bonuses from the equipped skin sit in a static table. Init must
 * run first; it loads the three skill levels and the player level, each defaulting to 1, and
 * applies the current skin's bonuses. The static MaxDistance, TriggerTotal and OffLineReward add
 * the skill table's current value to the skin bonus. Item amounts change through Cost, which also
 * levels the player up on experience and raises ItemNumChange after each change.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfo : SingleBase<PlayerInfo> {
    // 当前等级
    private int currLevel;
    public int CurrLevel => currLevel;
    // 下一个等级
    public int NextLevel {
        get {
            var result = currLevel + 1;
            // 等级大于最大等级时限制住等级取最大等级
            if (result > PlayerDataModule.MaxLevel) {
                result = PlayerDataModule.MaxLevel;
            }
            return result;
        }
    }
    // 上一个等级
    public int LastLevel {
        get {
            var result = currLevel - 1;
            if (result <= 1)     {
                result = 1;
            }
            return result;
        }
    }

    // 当前经验
    public double CurrExp { get => GetItemType(ItemType.Exp); }
    /// <summary>
    /// Fraction of the current level's required experience; e.g. 30 of 120 gives 0.25.
    /// </summary>
    public float ExpValue {
        get {
            var costValue = PlayerDataModule.GetCurrData.DataTemp.Exp;
            return (float)CurrExp / costValue;
        }
    }
    // 玩家技能
    private Dictionary<PlayerSkillType, int> dicPlayerSkillLevel = new Dictionary<PlayerSkillType, int>(); // 技能字典
    public static bool PlayerIsLevelUp = false; // 玩家是否升级了
    private static PlayerSkillDataModule playerSkillDataModule;
    /// <summary>
    /// Looked up on first use and kept in a static field afterwards; PlayerDataModule below works
    /// the same way.
    /// </summary>
    public static PlayerSkillDataModule PlayerSkillDataModule {
        get {
            if (playerSkillDataModule == null) {
                playerSkillDataModule = DataModuleManger.GetDataModule<PlayerSkillDataModule>();
            }
            return playerSkillDataModule;
        }
    }
    private static PlayerDataModule playerDataModule;
    public static PlayerDataModule PlayerDataModule {
        get {
            if (playerDataModule == null) {
                playerDataModule = DataModuleManger.GetDataModule<PlayerDataModule>();
            }
            return playerDataModule;
        }
    }

    
    /// <summary>
    /// A skill with no saved level starts at level 1.
    /// </summary>
    public void Init() {
        // 初始化各技能等级
        dicPlayerSkillLevel[PlayerSkillType.TriggerTotal] = PlayerPrefsTools.GetData(PlayerPrefsKey.PlayerSkillLevelKey + PlayerSkillType.TriggerTotal.ToString(),1);
        dicPlayerSkillLevel[PlayerSkillType.Distance] = PlayerPrefsTools.GetData(PlayerPrefsKey.PlayerSkillLevelKey + PlayerSkillType.Distance.ToString(),1);
        dicPlayerSkillLevel[PlayerSkillType.OffLine] = PlayerPrefsTools.GetData(PlayerPrefsKey.PlayerSkillLevelKey + PlayerSkillType.OffLine.ToString(), 1);
        // 角色初始等级为1
        currLevel = PlayerPrefsTools.GetData(PlayerPrefsKey.PlayerCurrLevel, 1);
        EventManager.Add(EventNames.EquipSkinChange, OnEquipSkinChange);
        OnEquipSkinChange(null);
    }
    /// <summary>
    /// 升级玩家技能
    /// </summary>
    /// <param name="skillType">技能类型</param>
    public void LevelUpPlayerSkill(PlayerSkillType skillType, bool isVideo = false) {
        // 技能等级为当前玩家技能等级
        int currLevel = dicPlayerSkillLevel[skillType];
        // A skill already at its maximum is left unchanged, on either the paid or the video path.
        if (currLevel >= PlayerSkillDataModule.GetData(skillType).MaxLevel) { return; }
        // 玩家技能数据为技能类型
        var playerData = PlayerSkillDataModule.GetData(skillType);
        // 如果是广告则不用金币等级直接升级
        if (isVideo == true) {
            // 技能等级升级
            dicPlayerSkillLevel[skillType] += 1;
            SetPlayerSkillLevel(skillType, dicPlayerSkillLevel[skillType]);
            // 发送技能升级事件
            EventManager.Call(EventNames.PlayerSkillLevelUp, skillType);
            return;
        }
        // 如果金币大于等于技能升级价格则执行技能升级
        if (GetItemType(ItemType.Gold) >= playerData.GetData(currLevel).LevelUpCost) {
            // 技能等级升级
            dicPlayerSkillLevel[skillType] += 1;
            SetPlayerSkillLevel(skillType, dicPlayerSkillLevel[skillType]);
            // 花费技能升级消耗的金币
            Cost(ItemType.Gold, -playerData.GetData(currLevel).LevelUpCost);
            // 发送技能升级事件
            EventManager.Call(EventNames.PlayerSkillLevelUp, skillType);
        }
    }
    /// <summary>
    /// Copies each bonus of the equipped skin into the shared table, overwriting earlier values; a
    /// key the skin does not list keeps its previous value.
    /// </summary>
    public static void OnEquipSkinChange(object v) {
        foreach (var item in DataModuleManger.GetDataModule<SkinDataModule>().EquipSkin.dicSkillbuff) {
            dicSkinBuff[item.Key] = item.Value;
        }
    }
    /// <summary>
    /// 根据类型获取相应的技能等级
    /// </summary>
    /// <param name="skillType">技能类型</param>
    /// <returns>技能等级</returns>
    public int GetPlayerSkillLevel(PlayerSkillType skillType) {
        if (dicPlayerSkillLevel[skillType] > PlayerSkillDataModule.GetData(skillType).MaxLevel)
            return PlayerSkillDataModule.GetData(skillType).MaxLevel;
        return dicPlayerSkillLevel[skillType];
    }
    /// <summary>
    /// 保存技能等级到本地
    /// </summary>
    /// <param name="skillType">技能类型</param>
    /// <param name="level">技能等级</param>
    void SetPlayerSkillLevel(PlayerSkillType skillType, int level) {
        PlayerPrefsTools.SetData(PlayerPrefsKey.PlayerSkillLevelKey + skillType.ToString(), level);
    }
    public static int MaxDistance {
        // Each part is cut to an int separately; e.g. skill value 100 and skin bonus 20.5 give
        // 120.
        get { return (int)PlayerSkillDataModule.GetData(PlayerSkillType.Distance).GetCurrData.SkillValue + (int)dicSkinBuff[PlayerSkillType.Distance]; }
    }
    /// <summary>
    /// 目标数量
    /// </summary>
    public static int TriggerTotal {
        get { return (int)PlayerSkillDataModule.GetData(PlayerSkillType.TriggerTotal).GetCurrData.SkillValue + (int)dicSkinBuff[PlayerSkillType.TriggerTotal]; }
    }
    /// <summary>
    /// 离线收益
    /// </summary>
    public static double OffLineReward {
        // Unlike the two above, this sum stays a double with no truncation.
        get { return PlayerSkillDataModule.GetData(PlayerSkillType.OffLine).GetCurrData.SkillValue + dicSkinBuff[PlayerSkillType.OffLine]; }
    }

    /// <summary>
    /// 玩家升级
    /// </summary>
    public void PlayerLevelUp() {
        // At the level limit the level stays put, with no sound and no level-up flag; the level is
        // saved in either case.
        currLevel += 1;
        // 如果等级大于等级上限则取等级上限
        if (currLevel>PlayerDataModule.MaxLevel) {
            currLevel = PlayerDataModule.MaxLevel;
        }
        else {
            SingleBase<SoundManager>.getInstance.PlaySound(SoundName.LevelUp);
            PlayerIsLevelUp = true;
        }
        PlayerPrefsTools.SetData(PlayerPrefsKey.PlayerCurrLevel, currLevel);
    }

    /// <summary>
    /// 获取物品类型数量
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public double GetItemType(ItemType type, double defValue = 0) {
        // Each item type is stored under "Item_" plus its enum name.
        return PlayerPrefsTools.GetData("Item_" + type.ToString(), defValue);
    }

    // 设置物品类型数量
    private void SetItemType(ItemType type, double value) {
        PlayerPrefsTools.SetData("Item_" + type.ToString(), value);
    }

    /// <summary>
    /// 花费物品
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public void Cost(ItemType type, double value, bool isReset = false) {
        if (isReset) {
            SetItemType(type, value);
        }
        else {
            var current = GetItemType(type);
            // 如果当前为经验，且当前经验加需要花费或增加的大于当前等级的所需经验
            if (type == ItemType.Exp && current + value >= PlayerDataModule.GetCurrData.DataTemp.Exp) {
                current = 0;
                value = 0;
                PlayerLevelUp();
            }

            SetItemType(type, current + value);
        }

        EventManager.Call(EventNames.ItemNumChange, type);
    }
    /// <summary>
    /// 获取物品奖励
    /// </summary>
    /// <param name="type">物品类型</param>
    /// <param name="value">物品数量</param>
    /// <param name="isShowBox">是否弹出奖励提示</param>
    public void SendReward(ItemType type, double value, bool isShowBox = false) {
        Cost(type, value);
        if (isShowBox == true) {
            switch (type) {
                case ItemType.Gold:
                    PopupBoxManager.Show(new PopupBoxData() {
                        icon = GetItemIcon(type),
                        info = "This is some gold!",
                        title = "Gold",
                        btnYesText = "领取",
                        PopupBoxType = PopupBoxType.Yes,
                        num = value
                    });
                    break;
                case ItemType.Diamond:
                    PopupBoxManager.Show(new PopupBoxData() {
                        icon = GetItemIcon(type),
                        info = "This is some diamond!",
                        title = "Diamond",
                        btnYesText = "领取",
                        PopupBoxType = PopupBoxType.Yes,
                        num = value
                    });
                    break;
            }
        }
    }

    // 获取当前物品图片
    public Sprite GetItemIcon(ItemType type) {
        switch (type) {
            case ItemType.Gold:
                return ResourcesManager.GetSprite("U_zhujiemian_019");
            case ItemType.Diamond:
                return ResourcesManager.GetSprite("U_zhujiemian_018");
        }
        // Item types other than gold and diamond have no icon here.
        return null;
    }

    /// <summary>
    /// All three bonuses start at 0, so the static properties can read them before any skin has
    /// been applied.
    /// </summary>
    private static Dictionary<PlayerSkillType, float> dicSkinBuff = new Dictionary<PlayerSkillType, float> {
        {PlayerSkillType.Distance,0 },
        {PlayerSkillType.OffLine,0 },
        {PlayerSkillType.TriggerTotal,0 }
    };

    public void SaveData() {

    }
}
