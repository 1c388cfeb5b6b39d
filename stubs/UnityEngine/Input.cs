// Stand-in for Unity's Input: keys, mouse and touches, fed by the start's typed commands.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, D = 100, Q = 113, S = 115, W = 119,
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly bool[] mouseDown = new bool[3], mouseHeld = new bool[3], mouseUp = new bool[3];
        internal static readonly List<Touch> touchList = new List<Touch>();
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
        public static bool GetMouseButton(int button) { return mouseHeld[button]; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static Touch[] touches { get { return touchList.ToArray(); } }

        /// <summary>Clears what lasts one frame only.</summary>
        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
            // Touches last one frame, so a finger held between steps is not listed. Unity keeps
            // listing it every frame until it ends.
            touchList.Clear();
        }

        internal static void Press(KeyCode key) { down.Add(key); held.Add(key); }
        internal static void Release(KeyCode key) { held.Remove(key); up.Add(key); }

        /// <summary>One frame of a touch by the first finger, mirrored on mouse button 0 as Unity does.</summary>
        internal static void SetTouch(TouchPhase phase, Vector2 position)
        {
            touchList.Add(new Touch { position = position, phase = phase });
            mousePosition = position;
            if (phase == TouchPhase.Began) { mouseDown[0] = true; mouseHeld[0] = true; }
            if (phase == TouchPhase.Ended) { mouseUp[0] = true; mouseHeld[0] = false; }
        }

        internal static void Reset()
        {
            NextFrame();
            held.Clear();
            mouseHeld[0] = mouseHeld[1] = mouseHeld[2] = false;
            mousePosition = Vector3.zero;
        }
    }
}
