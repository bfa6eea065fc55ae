// Stand-in for the Unity engine's Input: keys and mouse state fed by the host's console input, one frame at a time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        A = 97, C = 99, V = 118, X = 120, Z = 122,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        /// <summary>
        /// Always 0 in this stub; Unity reports how many touches are on the screen this frame.
        /// </summary>
        public static int touchCount => 0;
        public static string inputString { get; private set; } = "";
        public static bool anyKey => held.Count > 0 || mouseHeld[0] || mouseHeld[1] || mouseHeld[2];
        public static bool anyKeyDown => down.Count > 0 || mouseDown[0] || mouseDown[1] || mouseDown[2];
        public static bool mousePresent => true;

        public static bool GetKey(KeyCode key) => held.Contains(key) || down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => mouseHeld[button] || mouseDown[button];
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
        public static bool GetMouseButtonUp(int button) => mouseUp[button];
        /// <summary>
        /// Every other axis name gives 0 here. Unity reads the axes set up in the Input Manager,
        /// such as Horizontal, and throws ArgumentException for a name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? mouseScrollDelta.y : 0f;

        /// <summary>Host: a key goes down this frame (held until released).</summary>
        public static void PressKey(KeyCode key) { held.Add(key); down.Add(key); }
        /// <summary>Host: a key goes up this frame.</summary>
        public static void ReleaseKey(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        public static void PressMouse(int button) { mouseHeld[button] = true; mouseDown[button] = true; mouseUp[button] = false; }
        public static void ReleaseMouse(int button) { if (mouseHeld[button]) { mouseHeld[button] = false; mouseUp[button] = true; } }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            for (int i = 0; i < 3; i++) { mouseDown[i] = false; mouseUp[i] = false; }
            mouseScrollDelta = Vector2.zero;
            inputString = "";
        }
        internal static void Reset()
        {
            held.Clear(); EndFrame();
            for (int i = 0; i < 3; i++) mouseHeld[i] = false;
        }
    }
}
