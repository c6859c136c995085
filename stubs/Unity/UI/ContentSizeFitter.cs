// Stand-in for Unity's UGUI ContentSizeFitter (Unity engine, not available here).
namespace UnityEngine.UI
{
    // Fit settings only: there is no layout pass here, so the rect keeps the size code gives it.
    public class ContentSizeFitter : MonoBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            PreferredSize
        }

        private FitMode m_HorizontalFit = FitMode.Unconstrained;

        public FitMode horizontalFit
        {
            get { return m_HorizontalFit; }
            set { m_HorizontalFit = value; }
        }

        public void SetLayoutVertical()
        {
        }

        protected internal override bool RequiresRectTransform
        {
            get { return true; }
        }
    }
}
