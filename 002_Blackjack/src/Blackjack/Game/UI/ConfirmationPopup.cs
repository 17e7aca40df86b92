/*
 * Yes/No or OK popup that shows a title and description, pauses the game while it is open and
 * reports the answer through two optional callbacks. Callers fill the text and callbacks with
 * SetData or the setters before Show. Show sets Time.timeScale to 0 if the game was running and
 * records that, and OnDestroy puts it back to 1. A confirm marks the popup as confirmed and then
 * closes it, so Close runs the cancel callback only when the popup is dismissed in some other way.
 */
using System;
using TMPro;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI
{
    /// <summary>
    ///     Yes/No popup being used as reference for whoever will implement the rest of the Confirmation Dialog Popups.
    /// </summary>
    public class ConfirmationPopup : GenericPopup
    {
        /// <summary>
        /// Button layout choice. SetButtons acts only on OK; YES_NO leaves the buttons as the
        /// prefab has them.
        /// </summary>
        public enum PopupButtons
        {
            YES_NO = 0,
            OK = 1
        }

        [SerializeField] private Text title;
        [SerializeField] private Text description;
        [SerializeField] protected GameObject okButton;
        [SerializeField] protected GameObject cancelButton;

        /// <summary>
        ///     Function to be called in the positive Yes or Ok answer from the popup.
        /// </summary>
        private Action confirmCallback;

        private Action cancelCallback;
        /// <summary>
        /// True only if this popup's own Show paused a running game, so OnDestroy does not unpause
        /// a game that was already paused.
        /// </summary>
        private bool shouldResume;
        /// <summary>
        /// Set by OnConfirmButton before it calls Close, so that Close skips the cancel callback.
        /// </summary>
        private bool confirmed;

        public virtual void SetData(string title, string description, Action confirmCallback = null)
        {
            this.title.text = title;
            this.description.text = description;
            this.confirmCallback = confirmCallback;
        }

        public void SetButtons(PopupButtons buttons)
        {
            if (buttons == PopupButtons.OK)
            {
                // The OK layout hides the cancel button and relabels the remaining button with the
                // "popup.ok" localization key.
                cancelButton.SetActive(false);
                okButton.GetComponentInChildren <LocalizeLabel>().Key = "popup.ok";
                okButton.GetComponentInChildren <LocalizeLabel>().Refresh();
            }
        }

        public void SetConfirmCallback(Action confirmCallback)
        {
            this.confirmCallback = confirmCallback;
        }

        public void SetCancelCallback(Action cancelCallback)
        {
            this.cancelCallback = cancelCallback;
        }

        public override void Show()
        {
            if (Time.timeScale > 0)
            {
                Time.timeScale = 0;
                shouldResume = true;
            }

            base.Show();
        }

        private void OnDestroy()
        {
            if (shouldResume == true)
            {
                Time.timeScale = 1;
            }
        }

        public virtual void OnConfirmButton()
        {
            // This must be set before Close, because Close reads it to decide whether to run
            // cancelCallback. The confirm callback runs only after the popup has been closed.
            confirmed = true;
            Close();

            if (confirmCallback != null)
            {
                confirmCallback();
            }
        }

        public override void Close()
        {
            if (confirmed == false && cancelCallback != null)
            {
                cancelCallback();
            }

            base.Close();
        }
    }
}
