/*
 * Base of every popup. A popup that a PopupControlBehaviour shows knows its control, so Close takes
 * it off that control's stack before destroying it, and IsTopmostPopup asks the control whether
 * nothing was shown above it. A popup placed or instantiated without a control counts as topmost.
 */
using UnityEngine;

namespace Manifesto.UI.Popup
{
    public class GenericPopup : MonoBehaviour
    {
        internal PopupControlBehaviour PopupControl { get; set; }

        public bool IsTopmostPopup
        {
            get { return PopupControl == null || PopupControl.TopmostPopup == this; }
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Close()
        {
            if (PopupControl != null)
            {
                PopupControl.RemovePopup(this);
            }

            Destroy(gameObject);
        }
    }
}
