/*
 * Runs the main menu: currency counters, a sound and vibration settings panel, three skill upgrade
 * slots, the level bar, flying coins and a pointing-finger hint. While active it listens for item,
 * coin-animation and finger-guide events raised by reward screens and other systems. Open either
 * builds the full menu with a start-game cooldown or, when the guide flag is unset, shows only the
 * skip button. Experience flows through OnShowAddExpAni, which animates the bar, credits the exp
 * and opens LevelUpRewardUI when the level-up flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Tween;
using UnityEngine;
using UnityEngine.UI;

public class MainUI : UIBase
{
    Button btnSetting;
    Button btnStartGame;

    TweenScale groupSetting;
    /// <summary>
    /// Index 0 is shown when the setting is on and index 1 when it is off. objSound uses the same
    /// layout.
    /// </summary>
    GameObject[] objVibration = new GameObject[2];
    GameObject[] objSound = new GameObject[2];
    Button btnSound;
    Button btnVibration;
    Text lblGoldValue;
    Text lblDiamondValue;
    Transform groupGold;
    TweenScale twnGoldScale;
    Transform groupDiamond;
    Button btnSkin;

    Image picLevelSliderValue;
    Text lblPlayerCurrLevel;
    Text lblPlayerNextLevel;

    Transform goldAnimation;
    GoldAnimation picGoldTemp;
    Button btnAddGold;

    TweenPosition picFinger;
    /// <summary>
    /// Filled from children SkillItem1 to SkillItem3. Open assigns them TriggerTotal, Distance and
    /// OffLine, and dicFingerPos uses the same indexes 0 to 2.
    /// </summary>
    PlayerSkillItem[] playerSkillItemArray = new PlayerSkillItem[3];

    Button btnSkip;

    float StartGameCD = 1.0f;
    TaskManager.TaskState startGameCd;

    bool settingActive;
    public bool SettingActive
    {
        get { return settingActive; }
        // Acts only when the request differs from the panel's active state. Opening syncs the
        // icons to SoundManager. Closing plays the tween backwards and deactivates the panel when
        // it ends. The panel stays active during that tween, so an open request then is ignored.
        set
        {
            if (value && !groupSetting.gameObject.activeSelf)
            {
                settingActive = true;
                groupSetting.gameObject.SetActive(true);
                objVibration[0].gameObject.SetActive(SingleBase<SoundManager>.getInstance.IsVibrate);
                objVibration[1].gameObject.SetActive(!SingleBase<SoundManager>.getInstance.IsVibrate);
                objSound[0].gameObject.SetActive(SingleBase<SoundManager>.getInstance.IsSound);
                objSound[1].gameObject.SetActive(!SingleBase<SoundManager>.getInstance.IsSound);
            }
            else if (!value && groupSetting.gameObject.activeSelf)
            {
                settingActive = false;
                groupSetting.PlayBackwards(()=> {
                    groupSetting.gameObject.SetActive(false);
                });
            }
        }
    }

    protected override void InitView()
    {
        base.InitView();
        btnSetting = this.GetChildElement<Button>("btnSetting").SetBtnFunc(OnBtnSettingClick);
        btnStartGame = this.GetChildElement<Button>("btnStartGame").SetBtnFunc(OnBtnStartGameClick);

        groupSetting = btnSetting.transform.FindObj<TweenScale>("GroupSetting");
        btnSound = groupSetting.transform.FindObj<Button>("btnSound").SetBtnFunc(OnBtnSoundClick);
        btnVibration = groupSetting.transform.FindObj<Button>("btnVibration").SetBtnFunc(OnBtnVibrationClick);
        objVibration[0] = this.GetChildElement<Transform>("VibrationOn").gameObject;
        objVibration[1] = this.GetChildElement<Transform>("VibrationOff").gameObject;
        objSound[0] = this.GetChildElement<Transform>("SoundOn").gameObject;
        objSound[1] = this.GetChildElement<Transform>("SoundOff").gameObject;
        groupGold = this.GetChildElement<Transform>("GroupGold");
        groupDiamond = this.GetChildElement<Transform>("GroupDiamond");

        lblGoldValue = groupGold.FindObj<Text>("lblValue");
        lblDiamondValue = groupDiamond.FindObj<Text>("lblValue");
        twnGoldScale = groupGold.FindObj<TweenScale>("picIcon");
        picLevelSliderValue = this.GetChildElement<Image>("picLevelSliderValue");
        lblPlayerCurrLevel = this.GetChildElement<Text>("lblNowLevel");
        lblPlayerNextLevel = this.GetChildElement<Text>("lblNextLevel");

        picFinger = this.GetChildElement<TweenPosition>(nameof(picFinger));
        for (int i = 0; i < playerSkillItemArray.Length; i++)
        {
            playerSkillItemArray[i] = this.GetChildElement<PlayerSkillItem>("SkillItem" + (i + 1));
        }

        btnSkin = this.GetChildElement<Button>(nameof(btnSkin)).SetBtnFunc(OnBtnSkinClick);

        goldAnimation = this.GetChildElement<Transform>("GoldAnimation");
        picGoldTemp = this.GetChildElement<GoldAnimation>("picGoldTemp");
        btnAddGold = groupGold.FindObj<Button>("btnAdd").SetBtnFunc(OnBtnAddGoldClick);

        btnSkip = this.GetChildElement<Button>("btnSkip").SetBtnFunc(OnBtnSkipClick);
    }

    protected override void OnActive()
    {
        base.OnActive();
        // Every Add here has a matching Remove in OnDisActive. Keep the pairs in sync so no
        // handler stays registered after deactivation.
        EventManager.Add(EventNames.ON_GAME_TIMER, OnGameTimer);
        EventManager.Add(EventNames.ItemNumChange, OnItemNumChange);
        EventManager.Add(EventNames.ShowGoldAnimation, ShowGoldAnimation);
        EventManager.Add(EventNames.ShowFingerGuide, ShowFingerGuide);
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove(EventNames.ON_GAME_TIMER, OnGameTimer);
        EventManager.Remove(EventNames.ItemNumChange, OnItemNumChange);
        EventManager.Remove(EventNames.ShowGoldAnimation, ShowGoldAnimation);
        EventManager.Remove(EventNames.ShowFingerGuide, ShowFingerGuide);
    }

    protected override void Open()
    {
        base.Open();
        // btnAddGold is found under GroupGold rather than as a direct child of the view, so the
        // child loop below leaves this setting alone.
        btnAddGold.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.AddGold));
        // When the stored flag is set, the full menu is prepared. Otherwise only children whose
        // names contain btnSkip are active.
        if (PlayerPrefsTools.GetData(PlayerPrefsKey.IsShowGuideAnimation))
        {
            btnSkip.gameObject.SetActive(false);
            picGoldTemp.gameObject.SetActive(false);
            playerSkillItemArray[0].RefreshUI(PlayerSkillType.TriggerTotal);
            playerSkillItemArray[1].RefreshUI(PlayerSkillType.Distance);
            playerSkillItemArray[2].RefreshUI(PlayerSkillType.OffLine);
            OnItemNumChange(ItemType.Gold);
            // Zero experience takes the no-animation branch, snapping the bar and level labels to
            // PlayerInfo's values.
            OnShowAddExpAni(0);
            CheckSkillFreeLevelUp();
            // The start button stays disabled until YieldStartGame re-enables it after StartGameCD
            // seconds.
            btnStartGame.interactable = false;
            // A running cooldown from an earlier open is stopped, so only the new task re-enables
            // the button.
            if (startGameCd != null && !startGameCd.Paused && startGameCd.Running)
            {
                startGameCd.Stop();
                startGameCd = null;
            }
            startGameCd = TaskManager.CreateTask(YieldStartGame());
            startGameCd.Start();
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                child.gameObject.SetActive(!child.name.Contains("btnSkip"));
            }
            // Set after the loop so this ad check has the final say over btnSkin.
            btnSkin.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.GetSkin));
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                child.gameObject.SetActive(child.name.Contains("btnSkip"));
            }
        }
    }

    IEnumerator YieldStartGame()
    {
        yield return new WaitForSeconds(StartGameCD);
        btnStartGame.interactable = true;
    }

    void OnBtnSettingClick()
    {
        // Toggles through the property, which ignores requests that match the panel's current
        // state.
        SettingActive = !SettingActive;
    }

    void OnBtnSoundClick()
    {
        SingleBase<SoundManager>.getInstance.IsSound = !SingleBase<SoundManager>.getInstance.IsSound;
        objSound[0].gameObject.SetActive(SingleBase<SoundManager>.getInstance.IsSound);
        objSound[1].gameObject.SetActive(!SingleBase<SoundManager>.getInstance.IsSound);
    }

    void OnBtnVibrationClick()
    {
        SingleBase<SoundManager>.getInstance.IsVibrate = !SingleBase<SoundManager>.getInstance.IsVibrate;
        objVibration[0].gameObject.SetActive(SingleBase<SoundManager>.getInstance.IsVibrate);
        objVibration[1].gameObject.SetActive(!SingleBase<SoundManager>.getInstance.IsVibrate);
    }

    void OnBtnStartGameClick()
    {
        SingletonMono<GameManager>.Instance.ChangeState(GameState.Gameing);
    }

    /// <summary>
    /// 打开皮肤界面
    /// </summary>
    void OnBtnSkinClick()
    {
        SingleBase<UIManager>.getInstance.Open<SkinUI>();
    }

    void OnBtnAddGoldClick()
    {
        SingleBase<UIManager>.getInstance.Open<GetGoldUI>();
    }

    void OnBtnSkipClick()
    {
        SDKManager.LogEvent(PointName.skipguide, "");
        SingletonMono<GameApp>.Instance.SkipGuideAnimation();
    }

    void OnGameTimer(object v)
    {

    }

    void OnItemNumChange(object v)
    {
        // v must be a boxed ItemType, and a value of any other type throws on this cast. Only Gold
        // and Diamond update a label.
        ItemType t = (ItemType)v;
        switch (t)
        {
            case ItemType.Gold:
                lblGoldValue.text = GameTool.GoldToString(SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.Gold));
                break;
            case ItemType.Diamond:
                lblDiamondValue.text = GameTool.GoldToString(SingleBase<PlayerInfo>.getInstance.GetItemType(ItemType.Diamond));
                break;
        }
    }

    public void ShowGoldAnimation(object v)
    {
        // Turns the amount into a coin count of amount / 500, clamped to 1 through 10 and
        // truncated. For example, 3000 gives 6, 200 gives 1, 1250 gives 2 and 12000 gives 10. v
        // must be a boxed double.
        double addGold = (double)v / 500;
        if (addGold < 1)
            addGold = 1;
        else if (addGold > 10)
            addGold = 10;
        goldSprite = twnGoldScale.GetComponent<Image>().sprite;
        // The template is activated before cloning so copies start active. YieldShowGoldAnimation
        // hides it again after the last coin.
        picGoldTemp.gameObject.SetActive(true);
        TaskManager.CreateTask(YieldShowGoldAnimation((int)addGold)).Start();
    }
    
    /// <summary>
    /// Coins are reused by index, and new ones are instantiated only when a call needs more than
    /// the pool holds. The pool therefore grows to the largest count requested, which is at most
    /// 10.
    /// </summary>
    List<GoldAnimation> listPoolGoldAni = new List<GoldAnimation>();
    Sprite goldSprite;
    IEnumerator YieldShowGoldAnimation(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GoldAnimation animation = null;
            // Each coin starts at the GoldAnimation origin, placed first in sibling order, and
            // flies to the gold icon's world position.
            if (i >= listPoolGoldAni.Count)
            {
                animation = Instantiate(picGoldTemp);
                animation.transform.SetParent(goldAnimation);
                animation.transform.localScale = Vector3.one;
                animation.transform.localPosition = Vector3.zero;
                animation.transform.SetAsFirstSibling();
                animation.StartMove(twnGoldScale.transform.position, OnAnimationComplete);
                listPoolGoldAni.Add(animation);
            }
            else
            {
                animation = listPoolGoldAni[i];
                animation.gameObject.SetActive(true);
                animation.transform.SetAsFirstSibling();
                animation.transform.localPosition = Vector3.zero;
                listPoolGoldAni[i].StartMove(twnGoldScale.transform.position, OnAnimationComplete);
            }
            if (i == count - 1)
                picGoldTemp.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Runs for each coin on arrival. It restarts the gold icon's scale tween and hides the coin so
    /// the pool can reuse it.
    /// </summary>
    void OnAnimationComplete(GameObject obj)
    {
        twnGoldScale.OnReset();
        twnGoldScale.PlayForward();
        obj.SetActive(false);
    }

    void CheckPlayerLevelUp()
    {
        // The static flag is cleared before opening, so each level-up opens LevelUpRewardUI only
        // once.
        if (PlayerInfo.PlayerIsLevelUp)
        {
            PlayerInfo.PlayerIsLevelUp = false;
            SingleBase<UIManager>.getInstance.Open<LevelUpRewardUI>();
        }
    }

    List<PlayerSkillType> listSkillType = new List<PlayerSkillType>()
    {
        PlayerSkillType.Distance,
        PlayerSkillType.OffLine,
        PlayerSkillType.TriggerTotal
    };
    public bool IsSkillGoldLevelUp
    {
        get
        {
            bool canLevelUp = false;
            for (int i = 0; i < playerSkillItemArray.Length; i++)
            {
                if (playerSkillItemArray[i].IsCanGoldLevelUp)
                {
                    canLevelUp = true; break;
                }
            }
            return canLevelUp;
        }
    }
    public void OnShowAddExpAni(double addExp)
    {
        // Zero or less skips animation. In the two non-max branches CurrExp is credited only in
        // the tween callback, so the targets use the pre-award value.
        if (addExp > 0)
        {
            // At max level the bar animates over 1 second to (CurrExp + addExp) / Exp, and no
            // experience is credited here.
            if (PlayerInfo.PlayerDataModule.GetCurrData.IsMaxLevel)
            {
                float endValue = (float)((SingleBase<PlayerInfo>.getInstance.CurrExp + addExp) / PlayerInfo.PlayerDataModule.GetCurrData.DataTemp.Exp);
                picLevelSliderValue.DOFillAmount(endValue, 1f);
            }
            else
            {
                // The award crosses the threshold, so the bar fills to 1 in a share of 0.5
                // seconds. For example, Exp 100, CurrExp 80 and addExp 50 give remainExp 20 and
                // endValue 0.4. The fill then takes 0.2 seconds and calls OnPlayerLevelUp(30, 0.3,
                // 50).
                if (SingleBase<PlayerInfo>.getInstance.CurrExp + addExp >= PlayerInfo.PlayerDataModule.GetCurrData.DataTemp.Exp)
                {
                    double remainExp = PlayerInfo.PlayerDataModule.GetCurrData.DataTemp.Exp - SingleBase<PlayerInfo>.getInstance.CurrExp;
                    float endValue = (float)(remainExp / addExp);
                    float timeValue = 0.5f * endValue;
                    picLevelSliderValue.DOFillAmount(1, timeValue).OnComplete(() =>
                    {
                        OnPlayerLevelUp(addExp - remainExp, 0.5f - timeValue,addExp);
                    });
                }
                else
                {
                    // Below the threshold. For example, CurrExp 20 plus 30 out of 100 fills to 0.5
                    // over 0.5 seconds, then credits the 30.
                    float endValue = (float)(SingleBase<PlayerInfo>.getInstance.CurrExp + addExp) / PlayerInfo.PlayerDataModule.GetCurrData.DataTemp.Exp;
                    picLevelSliderValue.DOFillAmount(endValue, 0.5f).OnComplete(() =>
                    {
                        AddExp(addExp);
                    });
                }
            }
        }
        else
        {
            picLevelSliderValue.fillAmount = SingleBase<PlayerInfo>.getInstance.ExpValue;
            lblPlayerCurrLevel.text = SingleBase<PlayerInfo>.getInstance.CurrLevel.ToString();
            lblPlayerNextLevel.text = SingleBase<PlayerInfo>.getInstance.NextLevel.ToString();
        }
    }
    void OnPlayerLevelUp(double addExp, float timeValue,double allAddExp)
    {
        // The bar restarts empty, and AddExp receives allAddExp, the whole award.
        picLevelSliderValue.fillAmount = 0;
        AddExp(allAddExp);
        // Labels are set from CurrLevel and NextLevel read after AddExp has run.
        lblPlayerCurrLevel.text = SingleBase<PlayerInfo>.getInstance.CurrLevel.ToString();
        lblPlayerNextLevel.text = SingleBase<PlayerInfo>.getInstance.NextLevel.ToString();
    }

    void AddExp(double addExp)
    {
        // CheckPlayerLevelUp runs after the credit, so it reads PlayerIsLevelUp as that call left
        // it.
        SingleBase<PlayerInfo>.getInstance.Cost(ItemType.Exp, addExp);
        CheckPlayerLevelUp();
    }

    /// <summary>
    /// Local positions of the finger over skill slots 0 to 2. The finger bobs from each point to
    /// 100 units higher, so slot 1 goes from (19,400) to (19,500).
    /// </summary>
    Dictionary<int, Vector3> dicFingerPos = new Dictionary<int, Vector3>()
    {
        { 0,new Vector3(-296,400,0)},
        { 1,new Vector3(19,400,0)},
        { 2,new Vector3(337,400,0)},
    };
    /// <summary>
    /// The value -1 means no slot has been targeted yet, so the first shown guide always starts the
    /// tween.
    /// </summary>
    int fingerPointIndex = -1;
    public void ShowFingerGuide(object o)
    {
        // A null argument falls back to GameManager.IsCheckFingerGuide. Any other argument must be
        // a boxed bool.
        bool IsShow;
        if (o == null)
            IsShow = GameManager.IsCheckFingerGuide;
        else
            IsShow = (bool)o;
        if (IsShow)
        {
            int index = -1;
            // With no break, the last matching slot wins, so if slots 0 and 2 are both
            // gold-upgradable the finger points at 2. Slots that can merely level up are
            // considered only when no slot qualifies with gold.
            for (int i = 0; i < playerSkillItemArray.Length; i++)
            {
                if (playerSkillItemArray[i].IsCanGoldLevelUp)
                {
                    index = i;
                }
            }
            if (index == -1)
            {
                for (int i = 0; i < playerSkillItemArray.Length; i++)
                {
                    if (playerSkillItemArray[i].IsCanLevelUp)
                    {
                        index = i;
                    }
                }
            }
            if (index == -1)
                IsShow = false;
            else
            {
                // The tween restarts only when the target slot changes, so repeat calls leave a
                // running bob alone.
                if (fingerPointIndex != index)
                {
                    fingerPointIndex = index;
                    picFinger.from = dicFingerPos[index];
                    picFinger.to = new Vector3(dicFingerPos[index].x, dicFingerPos[index].y + 100, 0);
                    picFinger.OnReset();
                    picFinger.PlayForward();
                }
            }
        }
        picFinger.gameObject.SetActive(IsShow);
    }

    public void CheckSkillFreeLevelUp()
    {
        // Only when no slot can be bought with gold is one slot, picked from 0 to 2, marked free
        // and the others cleared. Otherwise the free flags are left unchanged.
        if (!IsSkillGoldLevelUp)
        {
            int index = UnityEngine.Random.Range(0, playerSkillItemArray.Length);
            for (int i = 0; i < playerSkillItemArray.Length; i++)
            {
                playerSkillItemArray[i].SetFree(index == i);
            }
        }
        ShowFingerGuide(null);
    }
}
