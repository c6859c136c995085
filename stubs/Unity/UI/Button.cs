// Stand-in for Unity's UGUI Button (Unity engine, not available here).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        private UnityEvent m_OnClick = new UnityEvent();

        public UnityEvent onClick
        {
            get { return m_OnClick; }
        }

        // How a click reaches the button (the host's `click PATH`): onClick runs only when the
        // button is active and interactable.
        public void OnPointerClick(PointerEventData eventData)
        {
            if (TryPress())
            {
                m_OnClick.Invoke();
            }
        }
    }
}
