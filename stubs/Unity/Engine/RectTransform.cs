// Stand-in for UnityEngine's RectTransform (Unity engine, not available here).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_AnchoredPosition = Vector2.zero;
        private float m_LocalZ;

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        /// <summary>
        /// Unity's offsetMin can also be read; this stub gives it only a setter.
        /// </summary>
        public Vector2 offsetMin
        {
            set
            {
                Vector2 offset = value - (m_AnchoredPosition - Scale(m_SizeDelta, m_Pivot));
                m_SizeDelta -= offset;
                m_AnchoredPosition += Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - (m_AnchoredPosition + Scale(m_SizeDelta, Vector2.one - m_Pivot));
                m_SizeDelta += offset;
                m_AnchoredPosition += Scale(offset, m_Pivot);
            }
        }

        // The size follows the parent's rect where the anchors are apart, plus sizeDelta.
        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize();
                float w = ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize();
            int i = (int)axis;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - ps[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sd;
        }

        private Vector2 ParentSize()
        {
            RectTransform p = m_Parent as RectTransform;
            if (p == null)
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            return new Vector2(r.width, r.height);
        }

        // Point in the parent's space that anchoredPosition is measured from.
        private Vector2 AnchorReference()
        {
            RectTransform p = m_Parent as RectTransform;
            if (p == null)
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 p = AnchorReference() + m_AnchoredPosition;
            return new Vector3(p.x, p.y, m_LocalZ);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            m_AnchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
            m_LocalZ = value.z;
        }

        internal void CopyRectFrom(RectTransform src)
        {
            m_AnchorMin = src.m_AnchorMin;
            m_AnchorMax = src.m_AnchorMax;
            m_Pivot = src.m_Pivot;
            m_SizeDelta = src.m_SizeDelta;
            m_AnchoredPosition = src.m_AnchoredPosition;
            m_LocalZ = src.m_LocalZ;
        }

        private static Vector2 Scale(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }
    }
}
