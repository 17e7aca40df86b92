/*
 * Consumes the begin-drag, drag and end-drag events that reach its Button's object, marking each
 * PointerEventData as used. isDragging is set by OnBeginDrag and cleared by OnEndDrag, so drag and
 * end-drag events are consumed only after a begin-drag has been seen here.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
    [RequireComponent(typeof(Button))]
    public class ClickOnDrag : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        [SerializeField] private float diffToClick = 0.06f;

        private bool isDragging = false;
        private float dragStartTime;

        private Button button;

        void Start()
        {
            button = GetComponent<Button>();
        }

        #region IBeginDragHandler implementation

        public void OnBeginDrag(PointerEventData eventData)
        {
            isDragging = true;
            dragStartTime = Time.realtimeSinceStartup;
            eventData.Use();
        }

        #endregion

        #region IEndDragHandler implementation

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!isDragging) return;

            isDragging = false;

            eventData.Use();
        }

        #endregion

        #region IDragHandler implementation

        public void OnDrag(PointerEventData eventData)
        {
            if (isDragging)
            {
                eventData.Use();
            }
        }

        #endregion
    }
}
