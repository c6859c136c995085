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

        public static bool GetMouseButtonDown(int button)
        {
            return false;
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
