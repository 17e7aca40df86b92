/*
 * ConfirmationPopup with an extra subtitle line and one call that sets both the confirm and cancel
 * callbacks.
 */
using System;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI
{
    public class NotificationPermissionExplanationPopup : ConfirmationPopup
    {
        [SerializeField] private Text subtitle;

        public virtual void SetData(string title, string subtitle, string description)
        {
            // Passes null as the confirm callback, so any callback set earlier is replaced. Call
            // SetCallbacks after SetData.
            base.SetData(title, description, null);
            this.subtitle.text = subtitle;
        }

        public virtual void SetCallbacks(Action confirmCallback, Action cancelCallback)
        {
            SetConfirmCallback(confirmCallback);
            SetCancelCallback(cancelCallback);
        }
    }
}
