/*
 * Swaps sprites and text colors on a set of UI elements between a pressed look and a normal look,
 * but only while the Button on this object is interactable. OnPointerDown applies each entry's
 * pressSprite and pressColor, and OnPointerUp puts back normalSprite and normalColor. These public
 * methods can be bound on the required EventTrigger; nothing in this class subscribes them itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(EventTrigger))]
public class ButtonPress : MonoBehaviour
{
    [System.Serializable]
    public class ObjStateBase
    {

    }

    [System.Serializable]
    public class ImageStateBase : ObjStateBase
    {
        public Image Image;
        public Sprite normalSprite;
        public Sprite pressSprite;
    }

    [System.Serializable]
    public class TextStateBase : ObjStateBase
    {
        public Text text;
        public Color normalColor;
        public Color pressColor;
    }

    public List<ImageStateBase> ListImgState;

    public List<TextStateBase> ListTxtState;


    private Button button;
    /// <summary>
    /// Looks up the Button on this transform on first use and caches it; if there is none, it
    /// returns null and tries the lookup again on each access.
    /// </summary>
    public Button Btn
    {
        get
        {
            if (button == null)
            {
                button = transform.GetComponent<Button>();
            }
            return button;
        }
    }
       
    public void OnPointerDown()
    {
        // A missing or non-interactable button leaves every element as it is; each list entry
        // needs its Image or text assigned, since the loops use them without checks.
        if (Btn != null && Btn.interactable)
        {
            if (ListImgState != null &&ListImgState.Count>0)
            {
                for (int i = 0; i < ListImgState.Count; i++)
                {
                    ListImgState[i].Image.sprite = ListImgState[i].pressSprite;
                }
            }
            if (ListTxtState != null && ListTxtState.Count>0)
            {
                for (int i = 0; i < ListTxtState.Count; i++)
                {
                    ListTxtState[i].text.color = ListTxtState[i].pressColor;
                }
            }
        }
    }

    /// <summary>
    /// Mirror of OnPointerDown: if the button stopped being interactable between press and release,
    /// the pressed look stays.
    /// </summary>
    public void OnPointerUp()
    {
        if (Btn != null && Btn.interactable)
        {
            if (ListImgState != null && ListImgState.Count > 0)
            {
                for (int i = 0; i < ListImgState.Count; i++)
                {
                    ListImgState[i].Image.sprite = ListImgState[i].normalSprite;
                }
            }
            if (ListTxtState != null && ListTxtState.Count > 0)
            {
                for (int i = 0; i < ListTxtState.Count; i++)
                {
                    ListTxtState[i].text.color = ListTxtState[i].normalColor;
                }
            }
        }
    }
}
