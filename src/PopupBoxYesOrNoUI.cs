/*
 * Adds a No button to the one-button dialog: for each shown request, it sets the No label and
 * binds No to close the YesOrNo dialog, then run the request's No callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupBoxYesOrNoUI : PopupBoxYesUI
{
    protected Text lblBtnNoText;
    protected Button btnNo;

    protected override void InitView()
    {
        base.InitView();
        lblBtnNoText = GetChildElement<Text>("lblBtnNoText");
        btnNo = GetChildElement<Button>("btnNo");
    }

    protected override void OnShow(PopupBoxData data)
    {
        lblBtnNoText.text = data.btnNoText;
        GameTool.SetBtnFunc(btnNo, delegate
        {
            PopupBoxManager.Close(PopupBoxType.YesOrNo);
            if (data.btnNoEvent != null)
            {
                data.btnNoEvent();
            }
        });
    }
}
