// Stand-in for Unity's Canvas component (Unity engine, not available here).
namespace UnityEngine
{
    /// <summary>
    /// Sorting values are only stored here; in Unity they decide the canvas's draw order.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
        private bool m_OverrideSorting;
        private string m_SortingLayerName = "Default";
        private int m_SortingOrder;

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        protected internal override bool RequiresRectTransform
        {
            get { return true; }
        }
    }
}
