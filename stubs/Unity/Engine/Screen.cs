// Stand-in for UnityEngine's Screen, Application, RuntimePlatform and SystemInfo (Unity engine, not available here).
using System;
using System.IO;

namespace UnityEngine
{
    // A 1334 x 750 window, the size the UI is laid out for.
    public static class Screen
    {
        public static int width
        {
            get { return 1334; }
        }

        public static int height
        {
            get { return 750; }
        }
    }

    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }
    }

    public static class SystemInfo
    {
        // Stable for a machine: derived from its name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        // No battery: -1, as Unity reports where the level is unknown.
        public static float batteryLevel
        {
            get { return -1f; }
        }
    }
}
