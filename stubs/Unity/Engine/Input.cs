// Stand-in for UnityEngine's Input, Touch and KeyCode (Unity engine, not available here).
namespace UnityEngine
{
    public enum KeyCode
    {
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

    // No device: no key, button or touch is ever pressed and the mouse stays at (0, 0).
    public static class Input
    {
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
            return false;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static float GetAxisRaw(string axisName)
        {
            return 0f;
        }
    }
}
