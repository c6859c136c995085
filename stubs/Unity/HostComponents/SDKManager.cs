// Stand-in for the host program's SDKManager (the platform login SDK, Android only).
public static class SDKManager
{
    // There is no platform SDK here.
    public static void Init()
    {
    }
}
