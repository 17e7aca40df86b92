// Stand-in for UnityEngine.UI.ScrollRect and Scrollbar (Unity UI): holds the normalized position; a change raises onValueChanged at LateUpdate, as the moved content does in Unity.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Scrollbar m_HorizontalScrollbar;
        private Scrollbar m_VerticalScrollbar;
        private float m_Horizontal;
        private float m_Vertical = 1f;
        private float m_PrevHorizontal;
        private float m_PrevVertical = 1f;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public Scrollbar horizontalScrollbar
        {
            // Always null here, since no field behind it is ever set; Unity returns the assigned
            // scrollbar.
            get { return m_HorizontalScrollbar; }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        /// <summary>
        /// Only stored; Unity's ScrollRect moves the content to the new position.
        /// </summary>
        public float horizontalNormalizedPosition
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public float verticalNormalizedPosition
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        protected virtual void LateUpdate()
        {
            if (m_Horizontal != m_PrevHorizontal || m_Vertical != m_PrevVertical)
            {
                m_PrevHorizontal = m_Horizontal;
                m_PrevVertical = m_Vertical;
                m_OnValueChanged.Invoke(new Vector2(m_Horizontal, m_Vertical));
            }
        }
    }

    public class Scrollbar : Selectable
    {
    }
}
