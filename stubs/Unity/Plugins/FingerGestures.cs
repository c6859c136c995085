// Stand-in for the FingerGestures input plug-in (third party, not available here).
using System;
using UnityEngine;

// The touch gesture manager. Its finger events fire only when the host invokes them: there is no
// touch screen here.
public class FingerGestures : MonoBehaviour
{
    private static FingerGestures s_Instance;

    public static FingerGestures Instance
    {
        get { return s_Instance; }
    }

    public static Action<int, Vector2> OnFingerDown;

    public static Action<int, Vector2, Vector2> OnFingerDragMove;

    public static Action<int, Vector2, float> OnFingerUp;

    // Forgets the instance and the handlers (PlayerLoop.Reset, between runs in one process).
    internal static void Reset()
    {
        s_Instance = null;
        OnFingerDown = null;
        OnFingerDragMove = null;
        OnFingerUp = null;
    }

    protected internal override void Awake()
    {
        if (s_Instance == null)
        {
            s_Instance = this;
        }
    }
}
