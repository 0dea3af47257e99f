/*
 * Shows one skin cell in the skin list: a rendered preview if the skin is owned, a not-owned
 * marker otherwise, an equipped marker and a selection highlight. OnRefresh binds the cell to a
 * SkinDataItem. Clicking any cell broadcasts SelectSkinChange with its data, and every active
 * cell, including the clicked one, compares that skin's ID with its own to update its highlight
 * and background.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 角色皮肤实例对象
/// </summary>
public class SkinItem : UIBase
{
    /// <summary>
    /// 点击图标按钮
    /// </summary>
    private Button btnClick = null;
    /// <summary>
    /// 皮肤图片
    /// </summary>
    private RawImage picIcon = null;
    /// <summary>
    /// 皮肤是否拥有图片
    /// </summary>
    private Image picIsHave = null;
    /// <summary>
    /// 皮肤是否激活图片
    /// </summary>
    private Image picIsEquip = null;
    /// <summary>
    /// 皮肤是否选中图片
    /// </summary>
    private Image picSelect = null;
    /// <summary>
    /// 皮肤是否未被选中背景
    /// </summary>
    private Image picNoSelectBg = null;
    /// <summary>
    /// 皮肤数据结构
    /// </summary>
    private SkinDataItem skinDataItem = null;

    protected override void InitView()
    {
        base.InitView();
        // The click button and the preview image are on the same picIcon child.
        btnClick = GameTool.SetBtnFunc(GetChildElement<Button>("picIcon"), OnBtnClick);
        picIcon = GetChildElement<RawImage>("picIcon");
        picSelect = GetChildElement<Image>("picSelect");
        picIsHave = GetChildElement<Image>("picIsHave");
        // The equipped marker is taken from the child named picIsSelect.
        picIsEquip = GetChildElement<Image>("picIsSelect");
        picNoSelectBg = GetChildElement<Image>("picNoSelectBg");
    }

    protected override void OnActive()
    {
        base.OnActive();
        EventManager.Add(EventNames.EquipSkinChange, OnEquipSkinChange);
        EventManager.Add(EventNames.SelectSkinChange, OnSelectChange);
    }

    protected override void OnDisActive()
    {
        base.OnDisActive();
        EventManager.Remove(EventNames.EquipSkinChange, OnEquipSkinChange);
        EventManager.Remove(EventNames.SelectSkinChange, OnSelectChange);
    }
    /// <summary>
    /// 提供获得皮肤数据
    /// </summary>
    public SkinDataItem SkinDataItem
    {
        get { return skinDataItem; }
    }

    /// <summary>
    /// 刷新皮肤实例界面
    /// </summary>
    /// <param name="skinDataItem"></param>
    public void OnRefresh(SkinDataItem skinDataItem)
    {
        this.skinDataItem = skinDataItem;
        // The preview is rendered only for owned skins; hiding the image otherwise keeps a texture
        // from an earlier binding out of view.
        if (skinDataItem.IsHave)
        {
            picIcon.texture = GameTool.GetBallRender(skinDataItem.DataTemp.ID);
        }
        picIcon.gameObject.SetActive(skinDataItem.IsHave);
        picIsHave.gameObject.SetActive(!skinDataItem.IsHave);
        picIsEquip.gameObject.SetActive(skinDataItem.IsEquip);
        picNoSelectBg.gameObject.SetActive(skinDataItem.IsHave);
        // The selection is cleared on every rebind and comes back only with the next
        // SelectSkinChange event.
        picSelect.gameObject.SetActive(false);
    }

    /// <summary>
    /// 更换皮肤事件回调函数
    /// </summary>
    /// <param name="v"></param>
    private void OnEquipSkinChange(object v)
    {
        // Reads IsEquip again from the bound data and ignores the event payload.
        picIsEquip.gameObject.SetActive(skinDataItem.IsEquip);
    }

    /// <summary>
    /// 选中皮肤更换事件回调函数
    /// </summary>
    /// <param name="v"></param>
    private void OnSelectChange(object v)
    {
        SkinDataItem item = (SkinDataItem)v;
        // Unowned skins show neither the highlight nor the plain background, even when their own
        // cell was clicked.
        picSelect.gameObject.SetActive(item.DataTemp.ID == SkinDataItem.DataTemp.ID && SkinDataItem.IsHave);
        picNoSelectBg.gameObject.SetActive(item.DataTemp.ID != SkinDataItem.DataTemp.ID && SkinDataItem.IsHave);
    }

    /// <summary>
    /// 点击按钮事件
    /// </summary>
    private void OnBtnClick()
    {
        EventManager.Call(EventNames.SelectSkinChange, SkinDataItem);
    }
}
