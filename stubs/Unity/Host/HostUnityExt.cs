// Stand-in for the host's extension methods on Unity types that the hot-fix code calls (host, not available here).
using UnityEngine;

public static class HostUnityExt
{
    public static RectTransform rectTransform(this Transform t)
    {
        return t as RectTransform;
    }
}
