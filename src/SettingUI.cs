/*
 * Settings panel that binds four grouped entries by child name and toggles sound and vibration on
 * the SoundManager singleton. InitView gives each SettingItem its Transform before calling Init,
 * which finds the Button and the picIcon child Image. The language entry opens LanguageUI, and the
 * restore group is hidden. Open and each toggle refresh the icons, using the first sprite name
 * when a setting is on and the second when it is off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingUI: UIBase
{
    #region 变量

    /// <summary>
    /// Items are created up front with empty references; InitView must run before Open or any
    /// click, because the refresh methods use picIcon.
    /// </summary>
    private Dictionary<SettingType, SettingItem> dicSettingItems = new Dictionary<SettingType, SettingItem>
    {
        {SettingType.Sound, new SettingItem()},
        {SettingType.Vibration, new SettingItem()},
        {SettingType.Language, new SettingItem()},
        {SettingType.Restore, new SettingItem()},
    };

    private Button btnClose;

    #endregion

    #region 方法

    protected override void InitView()
    {
        base.InitView();
        dicSettingItems[SettingType.Sound].trans = GetChildElement<Transform>("GroupSound");
        // Init has to follow the trans assignment, since it reads trans to find the Button and the
        // icon.
        dicSettingItems[SettingType.Sound].Init();
        dicSettingItems[SettingType.Sound].button.SetBtnFunc(OnBtnSoundClick);

        dicSettingItems[SettingType.Vibration].trans = GetChildElement<Transform>("GroupVibration");
        dicSettingItems[SettingType.Vibration].Init();
        dicSettingItems[SettingType.Vibration].button.SetBtnFunc(OnBtnVibrationClick);

        dicSettingItems[SettingType.Language].trans = GetChildElement<Transform>("GroupLanguage");
        dicSettingItems[SettingType.Language].Init();
        dicSettingItems[SettingType.Language].button.SetBtnFunc(OnBtnLanguageClick);

        // Restore only gets its Transform and is deactivated; Init is never called for it, so its
        // button and picIcon stay null.
        dicSettingItems[SettingType.Restore].trans = GetChildElement<Transform>("GroupRestore");
        dicSettingItems[SettingType.Restore].trans.gameObject.SetActive(false);

        btnClose = GetChildElement<Button>("picMask").SetBtnFunc(OnBtnCloseClick<SettingUI>);
    }

    protected override void Open()
    {
        base.Open();
        RefreshSound();
        RefreshVibration();
    }


    private void RefreshSound()
    {
        if (SingleBase<SoundManager>.getInstance.IsSound)
        {
            dicSettingItems[SettingType.Sound].picIcon.sprite = ResourcesManager.GetSprite("UI_shezhi01a", true);
        }
        else
        {
            dicSettingItems[SettingType.Sound].picIcon.sprite = ResourcesManager.GetSprite("UI_shezhi01b", true);
        }
    }

    private void RefreshVibration()
    {
        if (SingleBase<SoundManager>.getInstance.IsVibrate)
        {
            dicSettingItems[SettingType.Vibration].picIcon.sprite = ResourcesManager.GetSprite("UI_shezhi02a", true);
        }
        else
        {
            dicSettingItems[SettingType.Vibration].picIcon.sprite = ResourcesManager.GetSprite("UI_shezhi02b", true);
        }
    }

    ///<summary>
    ///音效按钮事件
    ///</summary>
    private void OnBtnSoundClick()
    {
        bool isSound = SingleBase<SoundManager>.getInstance.IsSound;
        // Reads, then writes the inverted flag, so each click flips the stored state; RefreshSound
        // then shows the icon for the new value.
        SingleBase<SoundManager>.getInstance.IsSound = !isSound;
        RefreshSound();
    }
    ///<summary>
    ///震动事件
    ///</summary>
    private void OnBtnVibrationClick()
    {
        bool isVibrate = SingleBase<SoundManager>.getInstance.IsVibrate;
        SingleBase<SoundManager>.getInstance.IsVibrate = !isVibrate;
        RefreshVibration();
    }
    ///<summary>
    ///语言事件
    ///</summary>
    private void OnBtnLanguageClick()
    {
        SingleBase<UIManager>.getInstance.Open<LanguageUI>();
    }

    ///<summary>
    ///恢复事件
    ///</summary>
    private void OnBtnRestoreClick()
    {
    }
    #endregion

    #region 类和枚举
    enum SettingType
    {
        Sound,
        Vibration,
        Language,
        Restore,
    }

    class SettingItem
    {
        public Transform trans;
        public Button button;
        public Image picIcon;

        /// <summary>
        /// Requires a Button on trans and a child named picIcon holding an Image; a missing picIcon
        /// child makes the Find result null and this call throws.
        /// </summary>
        public void Init()
        {
            button = trans.GetComponent<Button>();
            picIcon = trans.Find("picIcon").GetComponent<Image>();
        }
    }

    #endregion
}
