// Stand-in for UnityEngine.SceneManagement's SceneManager, Scene and LoadSceneMode (Unity engine, not available here).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        private readonly string m_Name;

        internal Scene(string name)
        {
            m_Name = name;
        }

        public string name
        {
            get { return m_Name; }
        }
    }

    // There are no scene assets: a scene is a name. As in Unity a load takes more than one frame (a
    // loading screen made with it has run its Start by then): it finishes two frames later; a Single load
    // first destroys the root objects of the scene it replaces (DontDestroyOnLoad ones stay).
    public static class SceneManager
    {
        private sealed class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public bool Unload;
            public AsyncOperation Operation;
            public int Frame;
        }

        private static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        private static string s_ActiveScene = "Main";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene(s_ActiveScene);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(sceneName, mode, false);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Queue(sceneName, LoadSceneMode.Additive, true);
        }

        private static AsyncOperation Queue(string sceneName, LoadSceneMode mode, bool unload)
        {
            PendingLoad p = new PendingLoad { Name = sceneName, Mode = mode, Unload = unload, Operation = new AsyncOperation(), Frame = Time.s_FrameCount };
            s_Pending.Add(p);
            return p.Operation;
        }

        internal static void Reset()
        {
            s_Pending.Clear();
            s_ActiveScene = "Main";
            sceneLoaded = null;
        }

        // Called once a frame by PlayerLoop.RunFrame.
        internal static void FinishLoads()
        {
            PendingLoad[] list = s_Pending.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                PendingLoad p = list[i];
                if (p.Frame + 1 >= Time.s_FrameCount)
                {
                    continue;
                }
                s_Pending.Remove(p);
                if (!p.Unload && p.Mode == LoadSceneMode.Single)
                {
                    ObjectLifecycle.DestroySceneObjects();
                    s_ActiveScene = p.Name;
                }
                p.Operation.progress = 1f;
                p.Operation.isDone = true;
                if (!p.Unload && sceneLoaded != null)
                {
                    sceneLoaded(new Scene(p.Name), p.Mode);
                }
            }
        }
    }
}
