// Stand-in for UnityEngine.CanvasRenderer (Unity engine): holds the tint colour a Selectable gives its graphic.
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private Color m_Color = Color.white;

        public Color GetColor()
        {
            return m_Color;
        }

        public void SetColor(Color color)
        {
            m_Color = color;
        }
    }
}
