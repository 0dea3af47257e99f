/*
 * A singleton front end for popup dialogs and short tips. Each view is loaded once under a shared
 * PopupBoxRoot, cached in a field, and then reopened with new data. Show and ShowTip open the root
 * before showing a child. Close hides one dialog type, then hides the root when no popup under it
 * is still active.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupBoxManager : SingleBase<PopupBoxManager>
{
    private PopupBoxRoot _popupBoxRoot;

    private PopupBoxYesUI _popupBoxYesUi;
    private PopupBoxYesOrNoUI _popupBoxYesOrNoUi;
    private PopupBoxTipUI _popupBoxTips;

    private PopupBoxRoot PopupBoxRoot
    {
        get
        {
            // Reading this property opens the root through UIManager when none is cached yet.
            if (_popupBoxRoot == null)
            {
                _popupBoxRoot = UIManager.getInstance.Open<PopupBoxRoot>();
            }

            return _popupBoxRoot;
        }
    }

    public static void Show(PopupBoxData data)
    {
        // Opening the root on every call shows it again and lets UIManager recompute its sorting
        // order, since CloseRoot may have hidden it.
        UIManager.getInstance.Open<PopupBoxRoot>();
        getInstance.ShowPopupBox(data);
    }

    public static void ShowTip(string text)
    {
        UIManager.getInstance.Open<PopupBoxRoot>();
        getInstance.ShowTips(text);
    }

    /// <summary>
    /// Closes the dialog of the given type, and then the root unless a queued dialog or a tip is
    /// still showing under it.
    /// </summary>
    public static void Close(PopupBoxType type)
    {
        if (getInstance.PopupBoxRoot == null)
        {
            return;
        }

        getInstance.ClosePopupBox(type);
        CloseRoot();
    }

    /// <summary>
    /// Closes the root once no dialog or tip under it is showing.
    /// </summary>
    public static void CloseRoot()
    {
        // GetComponentsInChildren without includeInactive counts only active components, so
        // inactive children don't keep the root open.
        if (getInstance.PopupBoxRoot.GetComponentsInChildren<PopupBoxUIBase>().Length == 0)
        {
            UIManager.getInstance.Close<PopupBoxRoot>();
        }
    }

    private void ShowTips(string text)
    {
        if (_popupBoxTips == null)
        {
            _popupBoxTips = UIManager.getInstance.LoadView<PopupBoxTipUI>(PopupBoxRoot.transform);
        }

        _popupBoxTips.Open(text);
    }

    private void ShowPopupBox(PopupBoxData data)
    {
        // Request types other than Yes and YesOrNo are ignored.
        switch (data.PopupBoxType)
        {
            case PopupBoxType.Yes:
                if (_popupBoxYesUi == null)
                {
                    // Loaded once under the root; later requests reuse the cached view.
                    _popupBoxYesUi = UIManager.getInstance.LoadView<PopupBoxYesUI>(PopupBoxRoot.transform);
                }

                _popupBoxYesUi.Open(data);
                break;
            case PopupBoxType.YesOrNo:
                if (_popupBoxYesOrNoUi == null)
                {
                    _popupBoxYesOrNoUi = UIManager.getInstance.LoadView<PopupBoxYesOrNoUI>(PopupBoxRoot.transform);
                }

                _popupBoxYesOrNoUi.Open(data);
                break;
        }
    }

    private void ClosePopupBox(PopupBoxType type)
    {
        // Closing a dialog type that was never loaded does nothing.
        switch (type)
        {
            case PopupBoxType.Yes:
                if (_popupBoxYesUi != null)
                {
                    UIManager.getInstance.Close<PopupBoxYesUI>();
                }

                break;
            case PopupBoxType.YesOrNo:
                if (_popupBoxYesOrNoUi != null)
                {
                    UIManager.getInstance.Close<PopupBoxYesOrNoUI>();
                }

                break;
        }
    }
}
