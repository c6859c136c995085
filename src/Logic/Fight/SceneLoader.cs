/*
 * Loads and unloads additive sub-scenes as the visible area changes, naming each as SceneName plus
 * a three-digit index, so index 7 becomes SceneName_007. IdxChange loads the nearby indices first
 * as one batch. When that finishes, LoadScene loads the rest, then starts unloading the old
 * indices and dispatches ScenechangeCompleted without waiting for the unload to end. Both batches
 * report progress through the same event.
 */
using System.Collections.Generic;
using System.Linq;
using Lannono.Base;
namespace Lannono.Logic.Fight
{
    class SceneLoader : Visibility
    {

        protected override void IdxChange(HashSet<int> nearbyIdxs, List<int> loadIdxs, List<int> unloadIdxs)
        {
            if (nearbyIdxs.Count > 0)
            {
                List<string> sceneNames = new List<string>();
                foreach (int idx in nearbyIdxs)
                {
                    string scenePath = string.Format("{0}_{1:D3}", SceneName, idx);
                    sceneNames.Add(scenePath);
                    // Removed here so the second batch does not load a nearby scene again.
                    loadIdxs.Remove(idx);
                }
                IAsyncTask loadTask = ResourceMgr.LoadAdditiveScenesAsync(sceneNames);
                loadTask.OnCompleted += delegate(){ LoadScene(loadIdxs, unloadIdxs); };
                (loadTask as AsyncTaskGroup).OnProgress += delegate(float progress){
                    EvtDispatcher.Dispatch(EventID.AreatTransitionProgress, progress);
                };
                loadTask.Start();
            }
            else
            {
                // With nothing nearby, the remaining loads start at once.
                LoadScene(loadIdxs, unloadIdxs);
            }
        }

        private void LoadScene(List<int> loadIdxs, List<int> unloadIdxs)
        {
            List<string> sceneNames = loadIdxs.Select(idx => string.Format("{0}_{1:D3}", SceneName, idx)).ToList();

            IAsyncTask loadTask = ResourceMgr.LoadAdditiveScenesAsync(sceneNames);

            loadTask.OnCompleted += delegate()
            {
                sceneNames = unloadIdxs.Select((idx) => string.Format("{0}_{1:D3}", SceneName, idx)).ToList();



                ResourceMgr.UnloadScenesAsync(sceneNames).Start();

                EvtDispatcher.Dispatch(EventID.ScenechangeCompleted);
            };

            (loadTask as AsyncTaskGroup).OnProgress += delegate(float progress)
            {
                EvtDispatcher.Dispatch(EventID.AreatTransitionProgress, progress);
            };

            loadTask.Start();
        }
    }
}
