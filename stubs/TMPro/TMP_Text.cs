// Stand-in for TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro and TextAlignmentOptions (TextMesh Pro): components holding text, size and alignment; no mesh, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft,
        Center,
        MidlineLeft
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public virtual TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }

        private TMP_TextInfo m_textInfo;

        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_textInfo == null)
                {
                    m_textInfo = new TMP_TextInfo();
                }
                return m_textInfo;
            }
        }

        /// <summary>
        /// Empty here, unlike TextMesh Pro, which rebuilds the mesh and fills textInfo, so textInfo
        /// here keeps no characters.
        /// </summary>
        public virtual void ForceMeshUpdate()
        {
        }

        public virtual void UpdateVertexData()
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
