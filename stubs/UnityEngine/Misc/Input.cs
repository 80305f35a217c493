// Stand-in for the Unity engine: Input (mouse, touches and keys, set by the host for each frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // What the host set for the coming frame.
        internal static Vector3 s_vNextMouse;
        internal static bool s_bNextMouseHeld;
        internal static List<Touch> s_listNextTouches = new List<Touch>();
        internal static HashSet<KeyCode> s_setNextKeys = new HashSet<KeyCode>();

        // The frame's state and the previous frame's, for Down/Up.
        private static bool s_bMouseHeld;
        private static bool s_bMouseHeldBefore;
        private static Touch[] s_arrTouches = new Touch[0];
        private static HashSet<KeyCode> s_setKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_setKeysBefore = new HashSet<KeyCode>();

        internal static void Reset()
        {
            s_vNextMouse = Vector3.zero;
            s_bNextMouseHeld = false;
            s_listNextTouches.Clear();
            s_setNextKeys.Clear();
            mousePosition = Vector3.zero;
            s_bMouseHeld = false;
            s_bMouseHeldBefore = false;
            s_arrTouches = new Touch[0];
            s_setKeys = new HashSet<KeyCode>();
            s_setKeysBefore = new HashSet<KeyCode>();
        }

        /// <summary>Takes what the host set as this frame's input; touches last one frame, mouse and keys stay.</summary>
        internal static void BeginFrame()
        {
            mousePosition = s_vNextMouse;
            s_bMouseHeldBefore = s_bMouseHeld;
            s_bMouseHeld = s_bNextMouseHeld;
            s_arrTouches = s_listNextTouches.ToArray();
            s_listNextTouches.Clear();
            s_setKeysBefore = s_setKeys;
            s_setKeys = new HashSet<KeyCode>(s_setNextKeys);
        }

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0, the left button, is tracked, and the same holds for the Down and Up forms
        /// below, so any other button always reads false here, unlike Unity, which reports the
        /// right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_bMouseHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_bMouseHeld && !s_bMouseHeldBefore;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !s_bMouseHeld && s_bMouseHeldBefore;
        }

        public static int touchCount { get { return s_arrTouches.Length; } }

        public static Touch GetTouch(int index)
        {
            return s_arrTouches[index];
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !s_setKeys.Contains(key) && s_setKeysBefore.Contains(key);
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these two codes exist here, while Unity's KeyCode names every key.
        /// </summary>
        None = 0,
        Escape = 27
    }
}
