// Stand-in for Unity's UGUI EventSystem (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem s_Current;

        // The last object pressed (see Selectable).
        internal GameObject m_SelectedGameObject;

        // The scene's event system; one is made (and kept across scene loads) the first time it is asked for.
        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    GameObject go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_Current = go.AddComponent<EventSystem>();
                }
                return s_Current;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_SelectedGameObject; }
        }

        // Nothing is rendered, so no UI graphic is ever under the pointer: the list is left empty.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }

        // Forgets the event system (PlayerLoop.Reset, between runs in one process).
        internal static void Reset()
        {
            s_Current = null;
        }

        protected internal override void Awake()
        {
            if (s_Current == null)
            {
                s_Current = this;
            }
        }
    }
}
