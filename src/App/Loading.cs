/*
 * Shows a loading widget, then loads the scene named by SceneTransition in single mode on the
 * hot-fix main object's coroutine runner. Once loaded, it marks the transition finished, unless
 * the loaded scene is "Loading".
 */
using System;
using Lannono.Base;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Lannono.App
{
    public class Loading
    {
        private Progress _progress;

        public void Start()
        {
            _progress = Widget<Progress>.Create("Common/Loading");
            _progress.SetDesc("正在进入场景....");
			IAsyncTask<Tuple<Scene, LoadSceneMode>> task = ResourceMgr.LoadSceneAsync(Singleton<SceneTransition>.Instance.TransitSceneName, LoadSceneMode.Single);
			// The lambda captures the task itself, so Result is read only after loading completes.
			task.OnCompleted += () => { OnSceneLoaded(task.Result.Item1, task.Result.Item2); };
            if (Singleton<SceneTransition>.Instance.TransitSceneName == "Login")
            {
                // Only the Login target shows progress, and only if the task implements IProgress;
                // a fraction of 0.42 shows as 42.
                IProgress taskProgress = task as IProgress;
                if (taskProgress != null)
                {
                    taskProgress.OnProgress += (float progress) => 
                    {
                        _progress.SetProgress((int)(progress * 100));
                    };
                }
            }

			CSHotFixMain.Instance.StartCoroutine(task.Start());
		}

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != "Loading" && mode == LoadSceneMode.Single)
            {
                Singleton<SceneTransition>.Instance.Transited();
            }
        }
    }
}
