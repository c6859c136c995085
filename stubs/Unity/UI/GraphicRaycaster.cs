// Stand-in for Unity's UGUI GraphicRaycaster (Unity engine, not available here).
namespace UnityEngine.UI
{
    // Marks a canvas as clickable; there is no rendering, so it hits nothing (see EventSystem.RaycastAll).
    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
