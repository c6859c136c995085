using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Lannono.Base
{
    /// <summary>
    /// Loads a scene; the result is the loaded scene and the mode it was loaded with.
    /// </summary>
    internal sealed class SceneLoadTask : AsyncTask, IAsyncTask<Tuple<Scene, LoadSceneMode>>
    {
        private readonly string _sceneName;
        private readonly LoadSceneMode _mode;

        public SceneLoadTask(string sceneName, LoadSceneMode mode)
        {
            _sceneName = sceneName;
            _mode = mode;
        }

        public Tuple<Scene, LoadSceneMode> Result { get; private set; }

        protected override IEnumerator Run()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            AsyncOperation op = SceneManager.LoadSceneAsync(_sceneName, _mode);
            while (!op.isDone)
            {
                Progress(op.progress);
                yield return null;
            }
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Progress(1f);
            if (_mode == LoadSceneMode.Single)
            {
                // A new single scene releases the cached assets not kept by DontDestroyOnLoad.
                ResourceMgr.ReleaseUnkept();
            }
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == _sceneName && mode == _mode)
            {
                Result = new Tuple<Scene, LoadSceneMode>(scene, mode);
            }
        }
    }
}
