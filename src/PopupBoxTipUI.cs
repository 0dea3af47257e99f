using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short text tip that closes itself after a fixed delay, and the popup root if nothing else is
/// showing under it.
/// </summary>
public class PopupBoxTipUI : PopupBoxUIBase
{
    private Text lblText;
 
    protected override void InitView()
    {
        base.InitView();

        lblText = GetChildElement<Text>("lblText");
    }

    public void Open(string text)
    {
        Show(true);
        base.Open();

        lblText.text = text;

        // Restarts the timer, so a new tip gets the full two seconds instead of inheriting an
        // earlier countdown.
        StopAllCoroutines();
        StartCoroutine(Close());
    }

    private IEnumerator Close()
    {
        yield return new WaitForSeconds(2f);
        UIManager.getInstance.Close<PopupBoxTipUI>();
        PopupBoxManager.CloseRoot();
    }
}
