// Stand-in for UnityEngine's Input, Touch and KeyCode (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        O = 111,
        U = 117
    }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
    }

    // No device: no button or touch is ever pressed and the mouse stays at (0, 0). Keys are pressed only as the
    // host holds them (Hold); the Horizontal and Vertical axes follow the arrow keys and WASD, as Unity's defaults.
    public static class Input
    {
        // The held keys: the first frame each is down and the frame it is released on.
        private static readonly Dictionary<KeyCode, int> s_Pressed = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> s_Released = new Dictionary<KeyCode, int>();

        // Holds key down for the next `frames` frames; it is released (GetKeyUp) on the frame after.
        public static void Hold(KeyCode key, int frames)
        {
            s_Pressed[key] = Time.s_FrameCount + 1;
            s_Released[key] = Time.s_FrameCount + 1 + frames;
        }

        public static bool GetKey(KeyCode key)
        {
            return s_Pressed.ContainsKey(key) && s_Pressed[key] <= Time.s_FrameCount && Time.s_FrameCount < s_Released[key];
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static Vector2 mouseScrollDelta
        {
            get { return Vector2.zero; }
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }

        // The frame in which the mouse button (0) goes down: the one after the host's click.
        private static int s_MouseDownFrame = -1;

        // The host's click (`click PATH`): as for a real click, the button is down in the next frame,
        // while the pressed object is the event system's selected one.
        public static void Click()
        {
            s_MouseDownFrame = Time.s_FrameCount + 1;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Time.s_FrameCount == s_MouseDownFrame;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Pressed.ContainsKey(key) && s_Pressed[key] == Time.s_FrameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Released.ContainsKey(key) && s_Released[key] == Time.s_FrameCount;
        }

        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal")
            {
                return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
            }
            return axisName == "Vertical" ? Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S) : 0f;
        }

        private static float Axis(KeyCode key, KeyCode altKey)
        {
            return GetKey(key) || GetKey(altKey) ? 1f : 0f;
        }

        // Forgets the held keys (PlayerLoop.Reset).
        internal static void Reset()
        {
            s_Pressed.Clear();
            s_Released.Clear();
        }
    }
}
