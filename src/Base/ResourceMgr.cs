using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Lannono.Base
{
    /// <summary>
    /// Loads assets from Resources by path and caches them. A single scene load drops the cache,
    /// except the paths registered with DontDestroyOnLoad. Scene loads are IAsyncTasks.
    /// </summary>
    public static class ResourceMgr
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        private static readonly HashSet<string> _kept = new HashSet<string>();

        /// <summary>
        /// Starts with an empty cache and no kept paths.
        /// </summary>
        public static void Initialize()
        {
            _assets.Clear();
            _kept.Clear();
        }

        /// <summary>
        /// Returns null when nothing of type T is at the path.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (_assets.TryGetValue(path, out asset) && asset is T)
            {
                return (T)asset;
            }
            T loaded = Resources.Load<T>(path);
            if (loaded != null)
            {
                _assets[path] = loaded;
            }
            return loaded;
        }

        public static Sprite LoadSprite(string path)
        {
            return Load<Sprite>(path);
        }

        /// <summary>
        /// A new instance of the prefab at the path, named as Unity names clones ("X(Clone)").
        /// </summary>
        public static GameObject Instantiate(string path)
        {
            return Object.Instantiate(Load<GameObject>(path));
        }

        public static T CreateObj<T>(string path) where T : Object
        {
            return Object.Instantiate(Load<T>(path));
        }

        /// <summary>
        /// Loads the asset at the path now and keeps it cached across scene changes.
        /// </summary>
        public static void DontDestroyOnLoad(string path)
        {
            _kept.Add(path);
            if (!_assets.ContainsKey(path))
            {
                Object asset = Resources.Load(path);
                if (asset != null)
                {
                    _assets[path] = asset;
                }
            }
        }

        /// <summary>
        /// Drops the cached assets whose paths are not kept.
        /// </summary>
        internal static void ReleaseUnkept()
        {
            foreach (string path in _assets.Keys.Where(p => !_kept.Contains(p)).ToList())
            {
                _assets.Remove(path);
            }
        }

        public static IAsyncTask<Tuple<Scene, LoadSceneMode>> LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return new SceneLoadTask(sceneName, mode);
        }

        /// <summary>
        /// Loads the scenes additively, side by side; the task is an AsyncTaskGroup.
        /// </summary>
        public static IAsyncTask LoadAdditiveScenesAsync(IEnumerable<string> sceneNames)
        {
            return new AsyncTaskGroup(sceneNames.Select(n => (AsyncTask)new SceneLoadTask(n, LoadSceneMode.Additive)).ToList());
        }

        public static IAsyncTask UnloadScenesAsync(IEnumerable<string> sceneNames)
        {
            return new AsyncTaskGroup(sceneNames.Select(n => (AsyncTask)new SceneUnloadTask(n)).ToList());
        }
    }
}
