// Stand-in for the Unity engine's coroutine and Invoke scheduling; not Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class CoroutineScheduler
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static readonly List<DelayedCall> s_Invokes = new List<DelayedCall>();
        private static bool s_InEndOfFrame;

        private sealed class DelayedCall
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
        }

        internal static void Reset()
        {
            s_Running.Clear();
            s_Invokes.Clear();
            s_InEndOfFrame = false;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co != null)
            {
                co.m_Done = true;
                s_Running.Remove(co);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            s_Invokes.Add(new DelayedCall { Owner = owner, Method = method, Time = UnityEngine.Time.time + delay });
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    co.m_Done = true;
                    break;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    co.m_Done = true;
                    break;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = y;
                int frame = UnityEngine.Time.s_FrameCount;
                if (y is WaitForEndOfFrame)
                {
                    co.m_ResumeFrame = s_InEndOfFrame ? frame + 1 : frame;
                }
                else
                {
                    co.m_ResumeFrame = frame + 1;
                }
                WaitForSeconds wfs = y as WaitForSeconds;
                if (wfs != null)
                {
                    co.m_ResumeTime = UnityEngine.Time.time + wfs.m_Seconds;
                }
                return;
            }
            s_Running.Remove(co);
        }

        private static bool OwnerGone(Coroutine co)
        {
            return co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.m_ActiveInHierarchy;
        }

        private static bool Ready(Coroutine co)
        {
            if (UnityEngine.Time.s_FrameCount < co.m_ResumeFrame)
            {
                return false;
            }
            object w = co.m_Wait;
            if (w is WaitForSeconds)
            {
                return UnityEngine.Time.time >= co.m_ResumeTime;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).m_Done;
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            return true;
        }

        // Invoke calls that are due, then coroutines waiting for a frame, a time, another
        // coroutine or an AsyncOperation.
        internal static void StepUpdate()
        {
            DelayedCall[] calls = s_Invokes.ToArray();
            for (int i = 0; i < calls.Length; i++)
            {
                DelayedCall call = calls[i];
                if (call.Owner.m_Destroyed)
                {
                    s_Invokes.Remove(call);
                    continue;
                }
                if (UnityEngine.Time.time < call.Time)
                {
                    continue;
                }
                s_Invokes.Remove(call);
                MethodInfo m = call.Owner.GetType().GetMethod(call.Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + call.Owner.GetType().Name + "." + call.Method + " couldn't be called.");
                    continue;
                }
                try
                {
                    m.Invoke(call.Owner, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogError(e.InnerException);
                }
            }
            Step(false);
        }

        internal static void StepEndOfFrame()
        {
            s_InEndOfFrame = true;
            try
            {
                Step(true);
            }
            finally
            {
                s_InEndOfFrame = false;
            }
        }

        private static void Step(bool endOfFrame)
        {
            Coroutine[] list = s_Running.ToArray();
            for (int i = 0; i < list.Length; i++)
            {
                Coroutine co = list[i];
                if (co.m_Done)
                {
                    s_Running.Remove(co);
                    continue;
                }
                // The owner is checked only when coroutines step, so an object deactivated and
                // reactivated between steps keeps its coroutines here, whereas Unity stops them as
                // soon as the object is deactivated.
                if (OwnerGone(co))
                {
                    Stop(co);
                    continue;
                }
                if ((co.m_Wait is WaitForEndOfFrame) != endOfFrame || !Ready(co))
                {
                    continue;
                }
                Advance(co);
            }
        }
    }
}
