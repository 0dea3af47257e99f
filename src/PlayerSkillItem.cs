/*
 * Shows one upgradable player skill: its name, its current value and either a level-up price or a
 * free offer, with images and colors that show whether it can be upgraded now. RefreshUI binds the
 * row to a skill type and must run before the event handlers, which read the bound data. Game
 * timer ticks are counted while the gold price is affordable. Once the count reaches
 * GameConfig.FreeLevelUpCd, the next paid upgrade turns the row into a free offer, and clicking
 * that offer plays a rewarded video whose reward upgrades the skill. RefreshLevelUpCost puts the
 * display into one of three states: max level, free with an ad available, or priced in gold.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 技能实例对象
/// </summary>
public class PlayerSkillItem : UIBase
{
    /// <summary>
    /// 技能升级按钮
    /// </summary>
    private Button btnSkillLevelUp = null;
    /// <summary>
    /// 技能名称文本
    /// </summary>
    private Text lblSkillName = null;
    /// <summary>
    /// 技能值文本
    /// </summary>
    private Text lblSkillValue = null;
    /// <summary>
    /// 升级所花费钱币文本
    /// </summary>
    private Text lblLevelUpCost = null;
    /// <summary>
    /// 图标
    /// </summary>
    private Image picIcon = null;
    /// <summary>
    /// 免费图片
    /// </summary>
    private Image picFree = null;
    /// <summary>
    /// 免费文本
    /// </summary>
    private Text lblFree = null;
    /// <summary>
    /// 技能数据结构
    /// </summary>
    private PlayerSkillDataItem playerSkillDataItem = null;
    /// <summary>
    /// 技能枚举类型
    /// </summary>
    [HideInInspector]
    public PlayerSkillType PlayerSkillType;

    /// <summary>
    /// 免费倒计时
    /// </summary>
    private int freeTime = 0;

    /// <summary>
    /// 准备免费升级
    /// </summary>
    private bool isPreFree = false;
    /// <summary>
    /// 是否能免费升级
    /// </summary>
    private bool isFree = false;
    /// <summary>
    /// 是否达到最高等级
    /// </summary>
    private bool isMaxLevel = false;

    #region 颜色码与图片名称
    /// <summary>
    /// 字体颜色码
    /// 数组长度6，顺序【可升级技能名颜色，不可升级技能名颜色，可升级技能值颜色，不可升级技能值颜色，可升级花费颜色，不可升级花费颜色】
    /// </summary>
    private Dictionary<PlayerSkillType, string[]> dicTextColor = new Dictionary<PlayerSkillType, string[]>()
    {
        {
            PlayerSkillType.TriggerTotal,
            new string[6] { "FFFFFFFF","d8d8d8FF", "FEFC53FF","AEAEAEFF",
                            "D43E31FF","828282FF" }

        },
        {
            PlayerSkillType.Distance,
            new string[6] { "FFFFFFFF","d8d8d8FF", "FEFC53FF","AEAEAEFF",
                            "D43E31FF","828282FF" }

        },
        {
            PlayerSkillType.OffLine,
            new string[6] { "FFFFFFFF","d8d8d8FF",  "FEFC53FF","AEAEAEFF",
                            "A62B9AFF","828282FF" }

        },
    };
    /// <summary>
    /// 背景按钮图片名称表
    /// 数组长度4，顺序【技能图标亮，技能图标灭，可升级按钮背景，不可升级按钮背景】
    /// </summary>
    private Dictionary<PlayerSkillType, string[]> dicImageName = new Dictionary<PlayerSkillType, string[]>()
    {
        {
            PlayerSkillType.TriggerTotal,
            new string[4]{ "U_zhujiemian_03", "U_zhujiemian_015","U_zhujiemian_06","U_zhujiemian_026" }
        },
        {
            PlayerSkillType.Distance,
            new string[4]{"U_zhujiemian_02","U_zhujiemian_014","U_zhujiemian_05","U_zhujiemian_026" }
        },
        {
            PlayerSkillType.OffLine,
            new string[4]{ "U_zhujiemian_01", "U_zhujiemian_013","U_zhujiemian_04","U_zhujiemian_026" }
        },
    };
    #endregion

    protected override void InitView()
    {
        base.InitView();

        // The level-up button is the background image child, so SetBgColor changes the button's
        // own sprite.
        btnSkillLevelUp = GetChildElement<Button>("picBg");
        lblSkillName = GetChildElement<Text>("lblSkillName");
        lblSkillValue = GetChildElement<Text>("lblSkillValue");
        lblLevelUpCost = GetChildElement<Text>("lblLevelUpCost");
        picIcon = GetChildElement<Image>("picIcon");
        picFree = GetChildElement<Image>("picFree");
        lblFree = GetChildElement<Text>("lblFree");

        GameTool.SetBtnFunc(btnSkillLevelUp, OnBtnSkillLevelUpClick);
    }

    protected override void OnActive()
    {
        base.OnActive();
        // Each Add is undone in OnDisActive, so a hidden row ignores level-ups, gold changes and
        // timer ticks.
        EventManager.Add(EventNames.PlayerSkillLevelUp, OnPlayerSkillLevelUp);
        EventManager.Add(EventNames.ItemNumChange, OnItemNumChange);
        EventManager.Add(EventNames.ON_GAME_TIMER, ON_GAME_TIMER);
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove(EventNames.PlayerSkillLevelUp, OnPlayerSkillLevelUp);
        EventManager.Remove(EventNames.ItemNumChange, OnItemNumChange);
        EventManager.Remove(EventNames.ON_GAME_TIMER, ON_GAME_TIMER);
    }

    /// <summary>
    /// 刷新技能实例界面
    /// </summary>
    /// <param name="playerSkillType"></param>
    public void RefreshUI(PlayerSkillType playerSkillType)
    {
        playerSkillDataItem = PlayerInfo.PlayerSkillDataModule.GetData(playerSkillType);
        PlayerSkillType = playerSkillType;
        // The name is set only here; RefreshSkillValue fills in the value and the cost, which
        // later events refresh without binding the row again.
        lblSkillName.text = GameTool.ToLanguage(playerSkillDataItem.DataTemp.SkillName);
        RefreshSkillValue();
    }
    /// <summary>
    /// 技能升级界面刷新
    /// </summary>
    /// <param name="value"></param>
    private void OnPlayerSkillLevelUp(object value)
    {
        // The event payload is the upgraded skill type; rows for other skills ignore it.
        PlayerSkillType t = (PlayerSkillType)value;
        if (playerSkillDataItem.PlayerSkillType == t)
        {
            RefreshSkillValue();
            // After refreshing itself, the row asks MainUI to recheck which skill may be offered
            // free.
            SingleBase<UIManager>.getInstance.GetView<MainUI>().CheckSkillFreeLevelUp();
        }
    }

    private void OnItemNumChange(object value)
    {
        ItemType itemType = (ItemType)value;
        // Only gold changes matter, because gold decides whether the price is affordable.
        if (itemType == ItemType.Gold)
        {
            RefreshLevelUpCost();
        }
    }

    private void ON_GAME_TIMER(object v)
    {
        // Ticks are counted only while the gold upgrade is affordable; the count is not reset when
        // gold drops, it just pauses.
        if (IsCanGoldLevelUp)
        {
            freeTime++;
            // Reaching the cooldown only sets isPreFree; the free offer appears after the next
            // paid upgrade click.
            if (freeTime >= GameConfig.FreeLevelUpCd)
            {
                isPreFree = true;
            }
        }
    }

    private void OnBtnSkillLevelUpClick()
    {
        // Logs an analytics event naming which skill's upgrade was tapped, before either upgrade
        // path runs.
        switch (PlayerSkillType)
        {
            case PlayerSkillType.Distance:
                SDKManager.LogEvent(PointName.lvlup2, "");
                break;
            case PlayerSkillType.OffLine:
                SDKManager.LogEvent(PointName.lvlup3, "");
                break;
            case PlayerSkillType.TriggerTotal:
                SDKManager.LogEvent(PointName.lvlup1, "");
                break;
        }
        // Free path: the skill is upgraded only from the video's reward callback, with isVideo
        // true. The countdown restarts at once, but the free offer is withdrawn only when MainUI's
        // IsSkillGoldLevelUp is true.
        if (isFree)
        {
            SDKManager.ShowVideo(GetADTrigger, () =>
             {
                 DoReward(true);
             });
            isPreFree = false;
            freeTime = 0;

            if (SingleBase<UIManager>.getInstance.GetView<MainUI>().IsSkillGoldLevelUp)
            {
                SetFree(false);
            }
        }
        else
        {
            // The paid path upgrades at once; if the countdown had already finished, the row then
            // becomes a free offer.
            DoReward(false);
            if (isPreFree)
            {
                SetFree(true);
            }
        }
    }

    void DoReward(bool isVideo)
    {
        // isVideo is passed through so PlayerInfo can tell reward upgrades from paid ones.
        SingleBase<PlayerInfo>.getInstance.LevelUpPlayerSkill(playerSkillDataItem.PlayerSkillType, isVideo);
    }

    /// <summary>
    /// 刷新技能值
    /// </summary>
    void RefreshSkillValue()
    {
        // Each skill type adds its own localized suffix, and OffLine values are formatted as gold;
        // any other type leaves the earlier text in place.
        switch (playerSkillDataItem.PlayerSkillType)
        {
            case PlayerSkillType.Distance:
                lblSkillValue.text = playerSkillDataItem.GetCurrData.SkillValue.ToString() + GameTool.ToLanguage(1005);
                break;
            case PlayerSkillType.OffLine:
                lblSkillValue.text = "$" + GameTool.GoldToString(playerSkillDataItem.GetCurrData.SkillValue) + GameTool.ToLanguage(1006);
                break;
            case PlayerSkillType.TriggerTotal:
                lblSkillValue.text = playerSkillDataItem.GetCurrData.SkillValue.ToString() + GameTool.ToLanguage(1007);
                break;
            default:
                break;
        }
        RefreshLevelUpCost();
    }

    /// <summary>
    /// 设置是否是免费
    /// </summary>
    /// <param name="isFree"></param>
    public void SetFree(bool isFree)
    {
        // At max level the call does nothing, so a maxed skill never gets a free offer;
        // RefreshLevelUpCost also clears isFree in that case.
        int current = SingleBase<PlayerInfo>.getInstance.GetPlayerSkillLevel(PlayerSkillType);
        int max = PlayerInfo.PlayerSkillDataModule.GetData(PlayerSkillType).MaxLevel;
        if (current >= max) return;
        this.isFree = isFree;
        RefreshLevelUpCost();
    }
    /// <summary>
    /// 刷新升级花费界面
    /// </summary>
    private void RefreshLevelUpCost()
    {
        // Max level takes priority: the button is disabled and the free flag is cleared.
        isMaxLevel = SingleBase<PlayerInfo>.getInstance.GetPlayerSkillLevel(PlayerSkillType) >= PlayerInfo.PlayerSkillDataModule.GetData(PlayerSkillType).MaxLevel;
        if (isMaxLevel)
        {
            isFree = false;
            btnSkillLevelUp.interactable = false;
            lblLevelUpCost.text = "Max Lvl";
            lblLevelUpCost.gameObject.SetActive(true);
            lblFree.gameObject.SetActive(false);
            picFree.gameObject.SetActive(false);
            SetBgColor(false);
        }
        else if (isFree && SDKManager.IsEnabledAd(GetADTrigger))
        {
            // The free state shows only while an ad is available for this skill's trigger;
            // otherwise the row falls back to the gold price, although isFree stays set.
            lblLevelUpCost.gameObject.SetActive(false);
            lblFree.gameObject.SetActive(true);
            picFree.gameObject.SetActive(true);
            btnSkillLevelUp.interactable = true;
            SetBgColor(true);
        }
        else
        {
            lblLevelUpCost.gameObject.SetActive(true);
            lblFree.gameObject.SetActive(false);
            picFree.gameObject.SetActive(false);
            lblLevelUpCost.text = "$" + GameTool.GoldToString(playerSkillDataItem.GetCurrData.LevelUpCost);
            // The button is enabled and brightened only when current gold covers the price.
            bool isCanUpgrade = SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.Gold, 0) >= playerSkillDataItem.GetCurrData.LevelUpCost;
            btnSkillLevelUp.interactable = isCanUpgrade;
            SetBgColor(isCanUpgrade);
        }
    }

    /// <summary>
    /// Follows RefreshLevelUpCost: false at max level, ad availability when free, affordability
    /// otherwise. isMaxLevel is the value stored by the last cost refresh.
    /// </summary>
    public bool IsCanLevelUp
    {
        get
        {
            if (isMaxLevel)
            {
                return false;
            }
            if (isFree)
            {
                return SDKManager.IsEnabledAd(GetADTrigger);
            }
            else
            {
                return IsCanGoldLevelUp;
            }
        }
    }
    /// <summary>
    /// Compares gold with the current price directly and ignores the max-level and free flags.
    /// </summary>
    public bool IsCanGoldLevelUp
    {
        get
        {
            return SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.Gold, 0) >= playerSkillDataItem.GetCurrData.LevelUpCost;
        }
    }

    private void SetBgColor(bool isTrue)
    {
        // Bright uses image entries 2 and 0 and color entries 0, 2 and 4; dim uses image entries 3
        // and 1 and color entries 1, 3 and 5.
        string imagePathName = isTrue ?
                        dicImageName[PlayerSkillType][2] :
                        dicImageName[PlayerSkillType][3];
        string iconPathName = isTrue ?
                       dicImageName[PlayerSkillType][0] :
                       dicImageName[PlayerSkillType][1];
        picIcon.sprite = ResourcesManager.GetSprite(iconPathName);
        btnSkillLevelUp.image.sprite =
                  ResourcesManager.GetSprite(imagePathName);
        Color cTextSkill = isTrue ?
                            GameTool.HexToColor(dicTextColor[PlayerSkillType][0]) :
                            GameTool.HexToColor(dicTextColor[PlayerSkillType][1]);

        Color cTextValue = isTrue ?
                           GameTool.HexToColor(dicTextColor[PlayerSkillType][2]) :
                           GameTool.HexToColor(dicTextColor[PlayerSkillType][3]);

        Color cTextCost = isTrue ?
                        GameTool.HexToColor(dicTextColor[PlayerSkillType][4]) :
                        GameTool.HexToColor(dicTextColor[PlayerSkillType][5]);
        lblSkillName.color = cTextSkill;
        lblSkillValue.color = cTextValue;
        lblLevelUpCost.color = cTextCost;
    }

    private ADTrigger GetADTrigger
    {
        get
        {
            // Each skill type maps to its own ad trigger, and any other type falls back to
            // FreeLevelUp1.
            ADTrigger trigger = ADTrigger.FreeLevelUp1;
            switch (PlayerSkillType)
            {
                case PlayerSkillType.Distance:
                    trigger = ADTrigger.FreeLevelUp2;
                    break;
                case PlayerSkillType.OffLine:
                    trigger = ADTrigger.FreeLevelUp3;
                    break;
                case PlayerSkillType.TriggerTotal:
                    trigger = ADTrigger.FreeLevelUp1;
                    break;
            }
            return trigger;
        }
    }

}
