// Stand-in for the Unity engine's frame loop as the host drives it (Unity engine and host, not available here).
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float DefaultDeltaTime = 1f / 30f;

        // Runs one frame of `deltaTime` seconds: advances Time, then fixedUpdate, update, component
        // Updates, the host's timers (CSHotFixMain.Instance.TimerHeap), Invoke calls and coroutines,
        // lateUpdate, component LateUpdates, scene loads that were asked for in an earlier frame,
        // coroutines waiting for WaitForEndOfFrame, and last the destructions asked by Object.Destroy.
        public static void RunFrame(Action update, Action fixedUpdate, Action lateUpdate, float deltaTime = DefaultDeltaTime)
        {
            Time.s_FrameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.s_RealtimeMs += deltaTime * 1000.0;

            Call(fixedUpdate);
            Call(update);
            ObjectLifecycle.RunUpdate();
            CSHotFixMain.Instance.TimerHeap.Tick();
            CoroutineScheduler.StepUpdate();
            Call(lateUpdate);
            ObjectLifecycle.RunLateUpdate();
            SceneManager.FinishLoads();
            CoroutineScheduler.StepEndOfFrame();
            ObjectLifecycle.ProcessDestroyQueue();
        }

        // As in Unity, an exception thrown by one callback is logged and the frame goes on.
        private static void Call(Action callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public static void RunFrame(IGameHotFixInterface game, float deltaTime = DefaultDeltaTime)
        {
            RunFrame(game.Update, game.FixedUpdate, game.LateUpdate, deltaTime);
        }

        // Forgets every object, coroutine, timer, pending scene load, PlayerPrefs key, held key and
        // the clock, for a fresh start within one process (tests).
        public static void Reset()
        {
            ObjectLifecycle.Reset();
            CoroutineScheduler.Reset();
            SceneManager.Reset();
            CSHotFixMain.ResetInstance();
            PlayerPrefs.Reset();
            Input.Reset();
            Resources.Reset();
            Camera.Reset();
            UnityEngine.EventSystems.EventSystem.Reset();
            global::FingerGestures.Reset();
            Time.s_FrameCount = 0;
            Time.s_RealtimeMs = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
        }
    }
}
