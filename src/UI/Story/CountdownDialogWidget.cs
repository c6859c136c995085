/*
 * Counts a dialog's display time down in ticks. Awake registers Update with the shared timer heap.
 * Once a subclass clears the lock, each tick takes one from _timer and fires TimeUP at zero,
 * reloading _timer from _dialogWaitTime, or CountingDown otherwise. OnDestroy flags the timer for
 * deletion.
 */
using Lannono.Base;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Story
{
    public class CountdownDialogWidget<T> : DialogWidget<T> where T : CountdownDialogWidget<T>, new()
    {
        protected float _timer;
        protected float _dialogWaitTime;
        protected bool _lock;

        private Timer _time;

        public override void Awake()
        {
            base.Awake();
            // Starts locked, so no tick counts down before a subclass sets _timer and
            // _dialogWaitTime and unlocks.
            _lock = true;
            _time = global::Helper.TimerHeap.CreateTimer(1000, Update, null, true);
        }

        protected virtual float GetTimeUpTime()
        {
            return 5f;
        }

        public void Update(object obj)
        {
            if (!_lock)
            {
                _timer--;
                if (_timer <= 0)
                {
                    TimeUP();
                    _timer = _dialogWaitTime;
                }
                else
                {
                    CountingDown();
                }
            }
        }

        protected virtual void TimeUP()
        {

        }

        protected virtual void CountingDown()
        {

        }

        public void Lock(bool isLock)
        {
            _lock = isLock;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            _time.DeleteTag = true;
        }
    }
}
