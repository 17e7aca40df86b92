/*
 * Yes/No popup with only a title, which reports the answer through a confirm callback and an
 * optional cancel callback. OnConfirmButton runs the confirm callback, marks the popup as
 * confirmed and closes it. Any other Close runs the cancel callback instead. DisableNoButton
 * leaves the No button visible but not clickable.
 */
using System;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI
{
    public class TitledConfirmationPopup : GenericPopup
    {
        [SerializeField] private Text titleLabel;
        [SerializeField] private Button noButton;

        /// <summary>
        /// Function to be called in the positive Yes or Ok answer from the popup.
        /// </summary>
        private Action confirmCallback;

        private Action cancelCallback;
        private bool confirmed;

        public void SetData(string title, Action confirmCallback)
        {
            titleLabel.text = title;
            this.confirmCallback = confirmCallback;
        }

        public void SetCancelCallback(Action cancelCallback)
        {
            this.cancelCallback = cancelCallback;
        }

        public void DisableNoButton()
        {
            noButton.interactable = false;
        }

        public override void Close()
        {
            if (confirmed == false && cancelCallback != null)
            {
                cancelCallback();
            }

            base.Close();
        }

        public void OnConfirmButton()
        {
            if (confirmCallback != null)
            {
                confirmCallback();
            }

            // Set after the confirm callback but before Close, so Close skips the cancel callback.
            // Unlike ConfirmationPopup, the callback here runs while the popup is still open.
            confirmed = true;
            Close();
        }
    }
}
