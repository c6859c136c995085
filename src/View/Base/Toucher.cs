/*
 * Keeps a static registry of MonoBehaviours paired with click-down and click-up callbacks, and
 * turns left mouse presses into a raycast from the main camera. Register stores a context and
 * counts registrations per runtime type. Remove drops every context for a behaviour and lowers
 * that type's count. Update must be called once per frame, because Input.GetMouseButtonDown and
 * GetMouseButtonUp are true only in the frame of the press or release. It asks Ray for a context
 * and invokes the matching callback with the stored behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lannono.View.Base
{
    public class TouchContext
    {
        /// <summary>
        /// Both callbacks may be null; Update checks each one before invoking it.
        /// </summary>
        public TouchContext(MonoBehaviour behaviour, System.Action<MonoBehaviour> onClickUp, System.Action<MonoBehaviour> onClickDown)
        {
            Behaviour = behaviour;
            OnClickUp = onClickUp;
            OnClickDown = onClickDown;
        }
            

        public MonoBehaviour Behaviour
        {
            private set;
            get;
        }

        public System.Action<MonoBehaviour> OnClickUp
        {
            private set; get;
        }

        public System.Action<MonoBehaviour> OnClickDown
        {
            private set;get;
        }
    }

    public static class Toucher
    {
        /// <summary>
        /// The same behaviour may be registered more than once: each call appends another context
        /// and adds one to its type's count.
        /// </summary>
        public static void Register(MonoBehaviour behaviour, System.Action<MonoBehaviour> onClickUp, System.Action<MonoBehaviour> onClickDown)
        {
            TouchContext context = new TouchContext(behaviour, onClickUp, onClickDown);
            m_tcs.Add(context);
            System.Type type = behaviour.GetType();
            if (!m_types.ContainsKey(type))
                m_types.Add(type, 1);
            else m_types[type]++;
        }

        public static void Remove(MonoBehaviour behaviour)
        {
            // Every context for this behaviour is removed. The type count drops by one per call,
            // and the entry is deleted once it reaches zero.
            m_tcs.RemoveAll(it => it.Behaviour == behaviour);
            System.Type behaviourType = behaviour.GetType();
            if (m_types.ContainsKey(behaviourType))
            {
                m_types[behaviourType] -= 1;
                if (m_types[behaviourType] <= 0)
                    m_types.Remove(behaviourType);
            }
        }

        public static void Update()
        {
            if (Camera.main == null)
                return;

            if (Input.GetMouseButtonDown(0))
            {
                TouchContext context = Ray();
                if (context != null && context.OnClickDown != null)
                    context.OnClickDown(context.Behaviour);
            }

            if (Input.GetMouseButtonUp(0))
            {
                 TouchContext context = Ray();
                if (context != null && context.OnClickUp != null)
                    context.OnClickUp(context.Behaviour);
            }
        }

        /// <summary>
        /// A hit counts only when the struck transform carries a component of some registered type.
        /// The first registered context within 2 units of the hit point is then returned, in
        /// registration order, and it need not be the object struck. Example: hit at (0,0,0) and a
        /// behaviour at (1,1,0) gives distance 1.41, so that behaviour is returned.
        /// </summary>
        public static TouchContext Ray()
        {
            RaycastHit hit;
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                bool find = false;
                foreach (var item in m_types)
                {
                    if (hit.transform.GetComponent(item.Key) != null)
                    {
                        find = true;
                        break;
                    }
                }


                if (find == true)
                {
                    for (int i = 0; i < m_tcs.Count; i++)
                    {
                        Transform tf = m_tcs[i].Behaviour.transform;
                        var distance = Vector3.Distance(hit.point, tf.position);
                        if (Vector3.Distance(hit.point, tf.position) < 2.0f)
                        {
                            return m_tcs[i];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Holds contexts in registration order, which decides the winner in Ray when several lie
        /// within range.
        /// </summary>
        static List<TouchContext> m_tcs = new List<TouchContext>();
        /// <summary>
        /// Holds per-type registration counts, so Ray filters hits by component type without
        /// scanning every context.
        /// </summary>
        static Dictionary<System.Type, int> m_types = new Dictionary<System.Type, int>();
    }
}
