using System;
using System.Collections;

namespace Lannono.Base
{
    /// <summary>
    /// Common run logic of the framework's tasks: the first Start runs Run on the host's
    /// CSHotFixMain, so a task runs whether or not the caller drives the returned coroutine.
    /// </summary>
    public abstract class AsyncTask : IAsyncTask, IProgress
    {
        private bool _started;

        public bool IsDone { get; private set; }

        public event Action OnCompleted;

        public event Action<float> OnProgress;

        public IEnumerator Start()
        {
            if (!_started)
            {
                _started = true;
                CSHotFixMain.Instance.StartCoroutine(Drive());
            }
            return WaitDone();
        }

        /// <summary>
        /// Does the work, reporting progress through Progress.
        /// </summary>
        protected abstract IEnumerator Run();

        protected void Progress(float progress)
        {
            if (OnProgress != null)
            {
                OnProgress(progress);
            }
        }

        private IEnumerator Drive()
        {
            yield return Run();
            IsDone = true;
            if (OnCompleted != null)
            {
                OnCompleted();
            }
        }

        private IEnumerator WaitDone()
        {
            while (!IsDone)
            {
                yield return null;
            }
        }
    }
}
