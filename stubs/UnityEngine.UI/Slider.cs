// Stand-in for UnityEngine.UI.Slider (Unity UI): holds its value.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] protected float m_Value;

        public virtual float value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }
    }
}
