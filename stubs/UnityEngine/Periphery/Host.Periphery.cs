// Unity engine stand-in (plain, not the real engine): the host's entry points for input, pointer
// events and the Java bridge. Not Unity API.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        internal static readonly Dictionary<string, object> javaClasses = new Dictionary<string, object>();

        public static void RegisterJava(string className, object javaClass)
        {
            javaClasses[className] = javaClass;
        }

        public static Vector3 MousePosition
        {
            set { Input.mousePosition = value; }
        }

        public static void SetTouch(TouchPhase phase)
        {
            Input.touchPhase = phase;
        }

        public static void MouseButtonDown()
        {
            Input.mouseDown = true;
        }

        public static void KeyDown(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        // Called by Frame at its end: one-frame input is gone.
        internal static void EndFrameInput()
        {
            Input.touchPhase = null;
            Input.mouseDown = false;
            Input.keysDown.Clear();
        }

        // Called by Reset.
        internal static void ResetPeriphery()
        {
            EndFrameInput();
            Input.mousePosition = Vector3.zero;
            javaClasses.Clear();
            PlayerPrefs.Unload();
        }

        // A tap: pointer down, up and click on the object (bubbling up to the nearest handler).
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            Button button = go.GetComponent<Button>();
            if (button != null && !button.IsInteractable())
            {
                return false;
            }
            Vector2 at = Input.mousePosition;
            PointerEventData data = new PointerEventData { position = at };
            ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            ExecuteHierarchy<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            ExecuteHierarchy<IPointerClickHandler>(go, h => h.OnPointerClick(data));
            return true;
        }

        // Begin drag, one drag step per frame over five frames, end drag.
        public static void Drag(GameObject go, float dx)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            const int frames = 5;
            Vector2 start = Input.mousePosition;
            PointerEventData data = new PointerEventData { position = start };
            for (int i = 1; i <= frames; i++)
            {
                data.position = new Vector2(start.x + dx * i / frames, start.y);
                Input.mousePosition = new Vector3(data.position.x, data.position.y, 0);
                if (i == 1)
                {
                    ExecuteHierarchy<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
                }
                Frame(1f / 60f);
            }
            ExecuteHierarchy<IEndDragHandler>(go, h => h.OnEndDrag(data));
        }

        // As ExecuteEvents.ExecuteHierarchy: the first object from go upwards that has an active
        // handler gets the event on all its handlers; a handler's exception is logged.
        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                List<T> handlers = new List<T>();
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    Behaviour b = c as Behaviour;
                    if (c is T && (b == null || b.enabled))
                    {
                        handlers.Add(c as T);
                    }
                }
                foreach (T h in handlers)
                {
                    try
                    {
                        call(h);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                if (handlers.Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
