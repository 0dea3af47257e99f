// Unity engine stand-in (plain, not the real engine): UnityEngine.UI components (Graphic, Text,
// Image, RawImage, Selectable, Button). They hold their state; nothing is drawn.
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        static Font defaultFont;

        public string text = "";
        public int fontSize = 14;
        Font m_Font;

        // The built-in Arial when none is set, as Unity gives a new Text.
        public Font font
        {
            get { return m_Font != null ? m_Font : (m_Font = defaultFont != null ? defaultFont : (defaultFont = new Font("Arial"))); }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        // Size of the sprite's texture in pixels, when known.
        public void SetNativeSize()
        {
            RectTransform rect = transform as RectTransform;
            if (sprite != null && sprite.texture != null && rect != null)
            {
                rect.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
            }
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        public Image image
        {
            get { return GetComponent<Image>(); }
        }

        public bool IsInteractable()
        {
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Runtime listeners belong to this Button only (Instantiate does not copy them).
        static readonly ConditionalWeakTable<Button, ButtonClickedEvent> events = new ConditionalWeakTable<Button, ButtonClickedEvent>();

        public ButtonClickedEvent onClick
        {
            get { return events.GetValue(this, b => new ButtonClickedEvent()); }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled && gameObject.activeInHierarchy && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }
}
