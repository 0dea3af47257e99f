// Unity engine stand-in (plain, not the real engine): Input, Touch, TouchPhase, KeyCode.
// The host sets the input through Host (MousePosition, SetTouch, MouseButtonDown, KeyDown).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began, Moved, Ended
    }

    public enum KeyCode
    {
        None = 0,
        RightArrow = 275,
        LeftArrow = 276
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static TouchPhase? touchPhase;
        internal static bool mouseDown;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Reports at most one touch, while Unity reports every finger on the screen.
        /// </summary>
        public static int touchCount
        {
            get { return touchPhase.HasValue ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return new Touch
            {
                phase = touchPhase.Value
            };
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can report a press here; Unity also tracks the other mouse buttons.
            return button == 0 && mouseDown;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }
}
