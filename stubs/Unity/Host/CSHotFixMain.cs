// Stand-in for the host's CSHotFixMain, the MonoBehaviour that loads and drives the hot-fix assembly (host, not available here).
using Lannono.Base;
using UnityEngine;

public class CSHotFixMain : MonoBehaviour
{
    private static CSHotFixMain s_Instance;

    // Made on first use: a GameObject "CSHotFixMain" that survives scene loads.
    public static CSHotFixMain Instance
    {
        get
        {
            if (s_Instance == null)
            {
                new GameObject("CSHotFixMain").AddComponent<CSHotFixMain>();
            }
            return s_Instance;
        }
    }

    public TimerHeap TimerHeap { get; private set; }

    protected internal override void Awake()
    {
        s_Instance = this;
        TimerHeap = new TimerHeap();
        DontDestroyOnLoad(gameObject);
    }

    // For PlayerLoop.Reset: the next use of Instance makes a new one.
    internal static void ResetInstance()
    {
        s_Instance = null;
    }
}
