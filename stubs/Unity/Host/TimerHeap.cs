// Stand-in for the host's TimerHeap and Timer (Lannono.Base, host side, not available here).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lannono.Base
{
    public class Timer
    {
        internal Action<object> m_Callback;
        internal object m_Param;
        internal bool m_Repeat;
        internal int m_Interval;
        internal double m_Due;

        // Set by the code to cancel the timer: it is dropped without firing again.
        public bool DeleteTag { get; set; }

        // Set once the timer is finished (fired for the last time or dropped); setting it cancels the timer too.
        public bool Destoryed { get; set; }
    }

    // Timers in milliseconds on the frame clock (Time.realtimeSinceStartup), fired by the host's
    // frame loop (PlayerLoop.RunFrame) when due, in due order.
    public class TimerHeap
    {
        private readonly PriorityQueue<Timer, (double, long)> m_Queue = new PriorityQueue<Timer, (double, long)>();
        private long m_Seq;

        // Calls callback(param) after `interval` ms, and every `interval` ms after that when repeat is set.
        public Timer CreateTimer(int interval, Action<object> callback, object param = null, bool repeat = false)
        {
            Timer t = new Timer();
            t.m_Callback = callback;
            t.m_Param = param;
            t.m_Repeat = repeat;
            t.m_Interval = interval;
            t.m_Due = Time.s_RealtimeMs + Math.Max(0, interval);
            m_Queue.Enqueue(t, (t.m_Due, m_Seq++));
            return t;
        }

        // Fires every timer due by now. Timers made or rescheduled meanwhile wait for the next tick.
        internal void Tick()
        {
            double now = Time.s_RealtimeMs;
            List<Timer> due = new List<Timer>();
            Timer t;
            (double, long) key;
            while (m_Queue.TryPeek(out t, out key) && key.Item1 <= now)
            {
                m_Queue.Dequeue();
                due.Add(t);
            }
            for (int i = 0; i < due.Count; i++)
            {
                t = due[i];
                if (t.DeleteTag || t.Destoryed)
                {
                    t.Destoryed = true;
                    continue;
                }
                try
                {
                    t.m_Callback?.Invoke(t.m_Param);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
                if (t.m_Repeat && !t.DeleteTag && !t.Destoryed)
                {
                    t.m_Due = t.m_Interval > 0 ? t.m_Due + t.m_Interval : now + 1;
                    m_Queue.Enqueue(t, (t.m_Due, m_Seq++));
                }
                else
                {
                    t.Destoryed = true;
                }
            }
        }
    }
}
