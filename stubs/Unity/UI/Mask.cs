// Stand-in for Unity's UGUI Mask (Unity engine, not available here).
namespace UnityEngine.UI
{
    public class Mask : MonoBehaviour
    {
        private bool m_ShowMaskGraphic = true;

        public bool showMaskGraphic
        {
            get { return m_ShowMaskGraphic; }
            set { m_ShowMaskGraphic = value; }
        }

        protected internal override bool RequiresRectTransform
        {
            get { return true; }
        }
    }
}
