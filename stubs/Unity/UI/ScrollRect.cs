// Stand-in for Unity's UGUI ScrollRect (Unity engine, not available here).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    // Holds the scroll state; nothing is dragged here, so it moves only when code sets it.
    public class ScrollRect : MonoBehaviour
    {
        private UnityEvent<Vector2> m_OnValueChanged = new UnityEvent<Vector2>();
        private RectTransform m_Content;
        private bool m_Horizontal = true;
        private bool m_Vertical = true;
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        // Fired with the normalized position when the scroll position changes.
        public UnityEvent<Vector2> onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        // 1 is the top, 0 the bottom.
        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set
            {
                float v = Mathf.Clamp(value, 0f, 1f);
                if (v == m_NormalizedPosition.y)
                {
                    return;
                }
                m_NormalizedPosition = new Vector2(m_NormalizedPosition.x, v);
                m_OnValueChanged.Invoke(m_NormalizedPosition);
            }
        }

        protected internal override bool RequiresRectTransform
        {
            get { return true; }
        }
    }
}
