// Stand-in for UnityEngine's TextMesh, Font and the text enums FontStyle, TextAnchor, HorizontalWrapMode, VerticalWrapMode (Unity engine, not available here).
namespace UnityEngine
{
    public class Font : Object
    {
    }

    public enum FontStyle
    {
        Normal = 0
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleLeft = 3,
        MiddleCenter = 4
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";

        public Color color { get; set; } = Color.white;

        public Font font { get; set; }
    }
}
