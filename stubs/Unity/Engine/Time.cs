// Stand-in for UnityEngine's Time (Unity engine, not available here).
namespace UnityEngine
{
    // Advanced by PlayerLoop.RunFrame; realtimeSinceStartup follows the frames too, so a run is repeatable.
    public static class Time
    {
        internal static int s_FrameCount;
        // Unscaled milliseconds since start, kept in double so long runs stay exact.
        internal static double s_RealtimeMs;

        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float realtimeSinceStartup
        {
            get { return (float)(s_RealtimeMs / 1000.0); }
        }
    }
}
