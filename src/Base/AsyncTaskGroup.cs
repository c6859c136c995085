using System.Collections;
using System.Collections.Generic;

namespace Lannono.Base
{
    /// <summary>
    /// Runs its tasks side by side and ends when all have ended. Progress is the mean of the
    /// tasks' progress; an empty group ends at once with progress 1.
    /// </summary>
    public class AsyncTaskGroup : AsyncTask
    {
        private readonly List<AsyncTask> _tasks = new List<AsyncTask>();
        private float[] _progress;

        public AsyncTaskGroup(IEnumerable<AsyncTask> tasks)
        {
            _tasks.AddRange(tasks);
        }

        protected override IEnumerator Run()
        {
            _progress = new float[_tasks.Count];
            for (int i = 0; i < _tasks.Count; i++)
            {
                int idx = i;
                _tasks[i].OnProgress += (float progress) =>
                {
                    _progress[idx] = progress;
                    ReportProgress();
                };
                _tasks[i].Start();
            }
            while (_tasks.Exists(t => !t.IsDone))
            {
                yield return null;
            }
            Progress(1f);
        }

        private void ReportProgress()
        {
            float sum = 0;
            for (int i = 0; i < _progress.Length; i++)
            {
                sum += _progress[i];
            }
            Progress(sum / _progress.Length);
        }
    }
}
