/*
 * Unloads one scene by name as an AsyncTask, reporting the unload operation's progress each frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Lannono.Base
{
    internal sealed class SceneUnloadTask : AsyncTask
    {
        private readonly string _sceneName;

        public SceneUnloadTask(string sceneName)
        {
            _sceneName = sceneName;
        }

        protected override IEnumerator Run()
        {
            AsyncOperation op = SceneManager.UnloadSceneAsync(_sceneName);
            while (!op.isDone)
            {
                Progress(op.progress);
                yield return null;
            }
            // The loop exits on isDone before reporting, so the end is reported here as 1.
            Progress(1f);
        }
    }
}
