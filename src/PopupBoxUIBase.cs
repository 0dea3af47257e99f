/*
 * Popup base: opening with data shows the view, then runs UIBase.Open.
 */
using UnityEngine;

public class PopupBoxUIBase : UIBase
{
    protected PopupBoxType _popupBoxType;

    public virtual void Open(PopupBoxData data)
    {
        Show(true);
        base.Open();
    }
}
