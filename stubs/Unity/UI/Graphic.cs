// Stand-in for Unity's UGUI Graphic (Unity engine, not available here).
namespace UnityEngine.UI
{
    // Base of the drawable UI components. Nothing is drawn here: it holds the colour and flags.
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;
        private Material m_Material;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public Material material
        {
            get { return m_Material; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        protected internal override bool RequiresRectTransform
        {
            get { return true; }
        }
    }
}
