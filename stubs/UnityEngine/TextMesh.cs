// Stand-in for UnityEngine.TextMesh and TextAnchor (Unity engine): holds its text settings; its Renderer draws nothing.
namespace UnityEngine
{
    public enum TextAnchor
    {
        MiddleCenter
    }

    [RequireComponent(typeof(Renderer))]
    public sealed class TextMesh : Component
    {
        public string text { get; set; }

        public Font font { get; set; }

        public int fontSize { get; set; }

        public TextAnchor anchor { get; set; }

        public Color color { get; set; }
    }
}
