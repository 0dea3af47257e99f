/*
 * Shows a price label: it sets the text, replays every child tween from its reset state, and picks
 * a golden badge sprite by the current language that is shown only when the item is golden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObsPriceItem : MonoBehaviour {
    private Text lblText;
    private Tween.TweenBase[] tweenArray;
    private Image picGolden;

    /// <summary>
    /// Caches the first Text and Image found on this object or its children, plus every child
    /// tween; Show uses these, so it must not run before Awake.
    /// </summary>
    void Awake() {
        lblText = transform.GetComponentInChildren<Text>();
        picGolden = transform.GetComponentInChildren<Image>();
        tweenArray = transform.GetComponentsInChildren<Tween.TweenBase>();
    }

    /// <summary>
    /// 显示价格
    /// </summary>
    /// <param name="text">显示文本</param>
    /// <param name="isGolden">是否黄金车</param>
    public void Show(string text, bool isGolden) {
        lblText.text = text;
        for (int i = 0; i < tweenArray.Length; i++) {
            tweenArray[i].OnReset();
            tweenArray[i].PlayForward();
        }
        // For a language other than Chinese or English the badge keeps its current sprite, but it
        // is still shown or hidden by isGolden.
        if (LanguageManager.NowLanguage == LanguageType.Chinese) {
            picGolden.sprite = ResourcesManager.Load<Sprite>("U_UI_huangjinsk_05", "Texture/Game/");
        }
        else if (LanguageManager.NowLanguage == LanguageType.English) {
            picGolden.sprite = ResourcesManager.Load<Sprite>("U_UI_huangjinsk_06", "Texture/Game/");
        }
        picGolden.gameObject.SetActive(isGolden);
    }
}
