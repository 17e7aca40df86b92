// Stand-in for UnityEngine.UI.Selectable and ColorBlock (Unity UI): interactable flag and colour tint, which goes to the target graphic's CanvasRenderer.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] private Color m_NormalColor;
        [SerializeField] private Color m_HighlightedColor;
        [SerializeField] private Color m_PressedColor;
        [SerializeField] private Color m_DisabledColor;

        public Color normalColor
        {
            get { return m_NormalColor; }
            set { m_NormalColor = value; }
        }

        public Color highlightedColor
        {
            get { return m_HighlightedColor; }
            set { m_HighlightedColor = value; }
        }

        public Color pressedColor
        {
            get { return m_PressedColor; }
            set { m_PressedColor = value; }
        }

        public Color disabledColor
        {
            get { return m_DisabledColor; }
            set { m_DisabledColor = value; }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private ColorBlock m_Colors = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
        };
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        /// <summary>
        /// Read-only here; Unity's Selectable also lets the colour block be set.
        /// </summary>
        public ColorBlock colors
        {
            get { return m_Colors; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                m_Interactable = value;
                if (targetGraphic != null)
                {
                    // The tint is set at once; Unity cross-fades it over the colour block's fade
                    // duration and scales it by its colour multiplier.
                    targetGraphic.canvasRenderer.SetColor(value ? m_Colors.normalColor : m_Colors.disabledColor);
                }
            }
        }

        // Unset, it is the Graphic on the same object, as the editor assigns it.
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }
                return m_TargetGraphic;
            }
        }
    }
}
