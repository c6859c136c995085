// Stand-in for Unity's UGUI Outline effect (Unity engine, not available here).
namespace UnityEngine.UI
{
    // A drawing effect; nothing is drawn here.
    public class Outline : MonoBehaviour
    {
    }
}
