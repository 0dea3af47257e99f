/*
 * A one-button popup that queues requests and shows them one at a time. Open enqueues a request
 * and shows it at once only when nothing is on screen, and the Close override then shows the next
 * queued request. Each shown request fills the title, info, count, icon and Yes button, then
 * OnShow lets a subclass add its own parts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupBoxYesUI : PopupBoxUIBase
{
    protected Image picIcon;
    protected RawImage picRawIcon;

    protected Button btnYes;
    protected Text lblTitle;
    protected Text lblNum;
    protected Text lblInfo;
    protected Text lblBtnYesText;

    private Queue<PopupBoxData> listQueue = new Queue<PopupBoxData>();

    bool isShowing;

    protected override void InitView()
    {
        base.InitView();
        picIcon = GetChildElement<Image>("picIcon");
        btnYes = GetChildElement<Button>("btnYes");
        lblInfo = GetChildElement<Text>("lblInfo");
        lblNum = GetChildElement<Text>("lblNum");
        lblTitle = GetChildElement<Text>("lblTitle");
        lblBtnYesText = GetChildElement<Text>("lblBtnYesText");
        picRawIcon = GetChildElement<RawImage>("picRawIcon");
    }

    public override void Open(PopupBoxData data)
    {
        base.Open(data);
        listQueue.Enqueue(data);
        if (!isShowing)
        {
            Show();
        }
    }

    private void Show()
    {
        Show(true);
        isShowing = true;

        PopupBoxData data = listQueue.Dequeue();
        _popupBoxType = PopupBoxType.Yes;
        lblInfo.text = data.info;
        // For example, num 5 shows as X5.
        lblNum.text = "X" + data.num;
        lblTitle.text = data.title;
        lblBtnYesText.text = data.btnYesText;
        picIcon.gameObject.SetActive(!data.isRawIcon);
        picRawIcon.gameObject.SetActive(data.isRawIcon);
        // A raw texture wins; otherwise the given sprite is used, or one is loaded by iconName
        // when none is given.
        if (data.isRawIcon)
        {
            picRawIcon.texture = data.rawIcon;
        }
        else if (data.icon == null)
        {
            picIcon.sprite = ResourcesManager.GetSprite(data.iconName, true);
        }
        else
        {
            picIcon.sprite = data.icon;
        }

        // Yes runs the request's callback before closing, the reverse of the No button's order in
        // PopupBoxYesOrNoUI.
        GameTool.SetBtnFunc(btnYes, delegate
        {
            if (data.btnYesEvent != null)
            {
                data.btnYesEvent();
            }

            PopupBoxManager.Close(data.PopupBoxType);
        });
        OnShow(data);
    }

    /// <summary>
    /// Lets a subclass fill in its own parts of the request now on screen.
    /// </summary>
    protected virtual void OnShow(PopupBoxData data)
    {
    }

    protected override void Close()
    {
        base.Close();
        isShowing = false;
        // Requests still waiting are shown right after the current one closes.
        if (listQueue.Count > 0)
        {
            Show();
        }
    }
}
