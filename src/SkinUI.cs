/*
 * Skin collection panel that lays out every skin in pages of SkinPageItem.Count, shows page dots,
 * and displays the buffs of the selected skin with an equip button. Open and the GetNewSkin event
 * call Refresh, which rebuilds the page data and reuses or creates page items and dots.
 * Page-change and selection events come through EventManager handlers added in OnActive and
 * removed in OnDisActive. The random button plays a rewarded video; on success it takes
 * skinDataModule.GetRandomData, offers to equip it, and turns the page view to that skin's page.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinUI : UIBase
{
    private Button btnClose;
    private Transform grid;
    private Button btnRandom;
    private Transform groupPageIndex;
    private Text[] SkillValueArray;
    private Button btnEquip;
    private Transform groupItemInfo;
    private PageView pageView;
    private Text lblSkinCount;
    private SkinDataModule skinDataModule;
    private List<SkinPageItem> listPageItem = new List<SkinPageItem>();
    private List<Image> listPageIndex = new List<Image>();
    /// <summary>
    /// Zero-based index of the highlighted page dot; page-change events carry a one-based page
    /// number.
    /// </summary>
    private int currPageIndex = 0;
    /// <summary>
    /// Stays null until a SelectSkinChange event arrives, which keeps the info group hidden.
    /// </summary>
    private SkinDataItem selectSkinDataItem;

    protected override void InitView()
    {
        base.InitView();
        btnClose = GetChildElement<Button>("btnClose").SetBtnFunc(OnBtnCloseClick);
        btnRandom = GetChildElement<Button>("btnRandom").SetBtnFunc(OnBtnRandomClick);
        grid = GetChildElement<Transform>("Content");
        groupPageIndex = GetChildElement<Transform>("GroupPageIndex");
        skinDataModule = DataModuleManger.GetDataModule<SkinDataModule>();
        groupItemInfo = GetChildElement<Transform>("GroupItemInfo");
        btnEquip = GetChildElement<Button>("btnEquip").SetBtnFunc(OnBtnEquipClick);
        SkillValueArray = new Text[3];
        for (int i = 0; i < SkillValueArray.Length; i++)
        {
            SkillValueArray[i] = GetChildElement<Text>("lblSkillValue" + (i + 1));
        }
        pageView = GetChildElement<PageView>("PageView");
        lblSkinCount = GetChildElement<Text>("lblCollectCount");
    }

    protected override void OnActive()
    {
        base.OnActive();
        EventManager.Add(EventNames.OnSkinPageChange, OnSkinPageChange);
        EventManager.Add(EventNames.SelectSkinChange, OnSelectChange);
        EventManager.Add(EventNames.GetNewSkin, Refresh);
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove(EventNames.OnSkinPageChange, OnSkinPageChange);
        EventManager.Remove(EventNames.SelectSkinChange, OnSelectChange);
        EventManager.Remove(EventNames.GetNewSkin, Refresh);
    }

    protected override void Open()
    {
        base.Open();
        SDKManager.LogEvent(PointName.enterskin);
        Refresh(null);
    }

    private void Refresh(object v)
    {
        // Random is enabled only while some skin is not yet owned: 7 owned of 9 enables it, 9 of 9
        // disables it.
        btnRandom.interactable = skinDataModule.HaveCount < skinDataModule.ListData.Count;
        // The count text is rich text: a localized prefix, then owned/total in a larger red span,
        // then a localized suffix.
        lblSkinCount.text = GameTool.ToLanguage(1016) + "<size=50><color=#FF0000>" + skinDataModule.HaveCount + "/" + skinDataModule.ListData.Count + "</color></size>" + GameTool.ToLanguage(1015);
        // Every pooled page and dot is hidden first; the loop below shows again only as many as
        // there are pages now.
        for (int i = 0; i < listPageItem.Count; i++)
        {
            listPageItem[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < listPageIndex.Count; i++)
        {
            listPageIndex[i].gameObject.SetActive(false);
        }
        int count = skinDataModule.ListData.Count / SkinPageItem.Count;
        if (skinDataModule.ListData.Count % SkinPageItem.Count != 0)
        {
            count++;
        }
        List<SkinDataItem[]> pageList = new List<SkinDataItem[]>();
        SkinDataItem[] chapterItems = null;
        int index = 0;
        // Splits skins into fixed-size arrays: with a page size of 6 and 14 skins, the pages hold
        // 6, 6 and 2, and the last array is padded with nulls.
        for (int i = 0; i < skinDataModule.ListData.Count; i++)
        {
            index = i % SkinPageItem.Count;
            if (index == 0)
            {
                chapterItems = new SkinDataItem[SkinPageItem.Count];
                pageList.Add(chapterItems);
            }
            chapterItems[index] = skinDataModule.ListData[i];
        }
        for (int i = 0; i < pageList.Count; i++)
        {
            // New page items are made from the SkinPageItem prefab and placed under grid only when
            // the pool is too small; existing ones are re-enabled and refilled.
            if (i >= listPageItem.Count)
            {
                SkinPageItem item = GameObject.Instantiate<SkinPageItem>(ResourcesManager.Load<SkinPageItem>("SkinPageItem", GameConfig.UIItemPath));
                item.transform.SetParent(grid);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                item.RefreshItem(pageList[i], i);
                listPageItem.Add(item);
            }
            else
            {
                listPageItem[i].gameObject.SetActive(true);
                listPageItem[i].RefreshItem(pageList[i], i);
            }
            if (i >= listPageIndex.Count)
            {
                // Dots are plain Image objects created in code; OnSkinPageChange sets their sprite
                // right after this loop.
                Image pageIndex = new GameObject("PageIndex").AddComponent<Image>();
                pageIndex.transform.SetParent(groupPageIndex);
                pageIndex.transform.localScale = Vector3.one;
                pageIndex.transform.localPosition = Vector3.zero;
                listPageIndex.Add(pageIndex);
            }
            else
            {
                listPageIndex[i].gameObject.SetActive(true);
            }
        }
        OnSkinPageChange(null);
        RefreshInfo();
    }

    private void OnSkinPageChange(object v)
    {
        if (v == null)
        {
            currPageIndex = 0;
        }
        else
        {
            // Converts the event's one-based page to a zero-based index, so page 1 lights dot 0.
            currPageIndex = (int)v - 1;
        }
        for (int i = 0; i < listPageIndex.Count; i++)
        {
            if (i == currPageIndex)
            {
                // The current dot gets one sprite and every other dot the other; SetNativeSize
                // resizes each dot to its sprite.
                listPageIndex[i].sprite = ResourcesManager.GetSprite("U_shoujijiemian_010", true);
                listPageIndex[i].SetNativeSize();
            }
            else
            {
                listPageIndex[i].sprite = ResourcesManager.GetSprite("U_shoujijiemian_09", true);
                listPageIndex[i].SetNativeSize();
            }
        }
    }

    private void OnSelectChange(object v)
    {
        selectSkinDataItem = (SkinDataItem)v;
        RefreshInfo();
    }

    private void RefreshInfo()
    {
        groupItemInfo.gameObject.SetActive(selectSkinDataItem != null);
        if (selectSkinDataItem != null)
        {
            for (int i = 0; i < SkillValueArray.Length; i++)
            {
                SkillValueArray[i].gameObject.SetActive(false);
            }
            int index = 0;
            // Fills labels in dictionary order, one per buff, and leaves the rest hidden; a buff
            // type other than the three listed leaves its label active with its previous text.
            foreach (var item in selectSkinDataItem.dicSkillbuff)
            {
                SkillValueArray[index].gameObject.SetActive(true);
                switch (item.Key)
                {
                    case PlayerSkillType.Distance:
                        SkillValueArray[index].text = "+" + item.Value + GameTool.ToLanguage(1005);
                        break;
                    case PlayerSkillType.OffLine:
                        // OffLine values get a dollar sign: a value of 50 shows "+$50" followed by
                        // the localized word.
                        SkillValueArray[index].text = "+$" + item.Value + GameTool.ToLanguage(1006);
                        break;
                    case PlayerSkillType.TriggerTotal:
                        SkillValueArray[index].text = "+" + item.Value + GameTool.ToLanguage(1007);
                        break;
                }
                index++;
            }
            // Equip is clickable for any unequipped selection, owned or not; OnBtnEquipClick then
            // checks ownership.
            btnEquip.interactable = !selectSkinDataItem.IsEquip;
        }
    }

    private void OnBtnEquipClick()
    {
        // Only owned, unequipped skins are equipped; the flag is set on the item before the data
        // module is told.
        if (selectSkinDataItem.IsHave && !selectSkinDataItem.IsEquip)
        {
            selectSkinDataItem.IsEquip = true;
            skinDataModule.OnEquipSkin(selectSkinDataItem);
            btnEquip.interactable = false;
        }
    }

    private void OnBtnCloseClick()
    {
        SingleBase<UIManager>.getInstance.Close<SkinUI>();
    }

    private void OnBtnRandomClick()
    {
        SDKManager.ShowVideo(ADTrigger.GetSkin, DoReward);
    }

    /// <summary>
    /// Runs only when SDKManager.ShowVideo reports a successful ad.
    /// </summary>
    private void DoReward()
    {
        SkinDataItem skin = skinDataModule.GetRandomData;
        PopupBoxManager.Show(new PopupBoxData
        {
            PopupBoxType = PopupBoxType.YesOrNo,
            title = GameTool.ToLanguage(1017),
            info = GameTool.ToLanguage(1018),
            num = 1,
            isRawIcon = true,
            rawIcon = GameTool.GetBallRender(skin.DataTemp.ID),
            btnYesText = GameTool.ToLanguage(1019),
            btnNoText = GameTool.ToLanguage(1010),
            btnYesEvent = () =>
            {
                // Equipping runs only from the yes button's handler.
                skinDataModule.OnEquipSkin(skin);
            }
        });
        // The one-based page is the ceiling of ID over page size: with page size 6, ID 6 gives 6/6
        // = 1, and ID 7 gives 7/6 + 1 = 2.
        if (skin.DataTemp.ID % SkinPageItem.Count == 0)
        {
            pageView.ChangePage(skin.DataTemp.ID / SkinPageItem.Count);
        }
        else
        {
            pageView.ChangePage(skin.DataTemp.ID / SkinPageItem.Count + 1);
        }
        // Re-evaluated after the reward from the module's current owned count.
        btnRandom.interactable = skinDataModule.HaveCount < skinDataModule.ListData.Count;
    }
}
