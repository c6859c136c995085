// Stand-in for Unity's UGUI CanvasScaler (Unity engine, not available here).
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        private float m_MatchWidthOrHeight;

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }
    }
}
