// Stand-in for Unity's UGUI RaycastResult (Unity engine, not available here).
namespace UnityEngine.EventSystems
{
    // One UI hit of EventSystem.RaycastAll (which finds none here).
    public struct RaycastResult
    {
    }
}
