// Stand-in for UnityEngine's MonoBehaviour (Unity engine, not available here).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Runs the coroutine up to its first yield at once, then steps it from the frame loop. It
        // stops when this behaviour is destroyed or its object becomes inactive.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return CoroutineScheduler.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            CoroutineScheduler.Stop(routine);
        }

        // Calls the method of this behaviour named methodName (any access, no parameters) after `time` seconds.
        public void Invoke(string methodName, float time)
        {
            CoroutineScheduler.Invoke(this, methodName, time);
        }
    }
}
