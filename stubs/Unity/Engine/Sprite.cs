// Stand-in for UnityEngine's Sprite (Unity engine, not available here).
namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Sprite()
        {
        }

        // Placeholder sprites have no pixels.
        public Rect rect { get; internal set; }
    }
}
