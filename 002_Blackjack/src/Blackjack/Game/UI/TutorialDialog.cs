/*
 * Tutorial overlay popup, driven either by a TutorialStep or as a confirm/cancel question. SetData
 * shows the step's character and text, stretches a highlight overlay to the step's anchors, and
 * arms click-to-skip when the step asks for it. Update then sets Skip when the mouse button is
 * released while the game is running. SetupAsConfirmation shows the buttons, hides the overlay and
 * stores callbacks, which OnConfirm and OnCancel run before closing.
 */
using System;
using Blackjack.Game.Data.Tutorial;
using Manifesto.UI.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI
{
    public class TutorialDialog : GenericPopup
    {
        [SerializeField]
        private TextMeshProUGUI messageText;
        [SerializeField]
        private GameObject character;
        [SerializeField]
        private GameObject dialog;
        [SerializeField]
        private Image overlay;
        [SerializeField]
        private GameObject buttons;
        [SerializeField]
        private RectTransform overlayTransform;
        private bool skipOnClick;
        private Action confirmCallback;
        private Action cancelCallback;

        /// <summary>
        /// Within this class, Skip is only ever set to true.
        /// </summary>
        public bool Skip { get; set; }

        void Update()
        {
            // Requires a click-to-skip step, a released left mouse button and an unpaused game.
            // Clicks are ignored while Time.timeScale is 0.
            if (Skip == false && skipOnClick && Input.GetMouseButtonUp(0) && Time.timeScale > 0)
            {
                Skip = true;
            }
        }

        public void SetupAsConfirmation(string text, Action confirmCallback, Action cancelCallback)
        {
            buttons.SetActive(true);

            // Empty text leaves the character, the dialog and the previous message in whatever
            // state they already had.
            if(string.IsNullOrEmpty(text) == false)
            {
                character.SetActive(true);
                dialog.SetActive(true);
                messageText.text = text.Localize();
            }

            overlayTransform.gameObject.SetActive(false);

            this.confirmCallback = confirmCallback;
            this.cancelCallback = cancelCallback;
        }

        public void SetData(TutorialStep step)
        {
            buttons.SetActive(false);

            character.SetActive(step.ShowCharacter);
            dialog.SetActive(step.ShowCharacter);

            // Empty step text keeps the message from the previous step.
            if (string.IsNullOrEmpty(step.Text) == false)
            {
                messageText.text = step.Text.Localize();
            }

            overlayTransform.gameObject.SetActive(step.HasOverlay);

            overlayTransform.anchorMin = step.OverlayAnchorMin;
            overlayTransform.anchorMax = step.OverlayAnchorMax;

            // Zero offsets make the overlay cover exactly the rectangle its anchors mark out. For
            // example, anchors (0,0) to (0.5,1) give the left half of the parent.
            overlayTransform.offsetMin = Vector2.zero;
            overlayTransform.offsetMax = Vector2.zero;

            // Recomputed for each step, so a step without Click skipping disarms it.
            skipOnClick = step.SkipOn == TutorialStep.TutorialAction.Click;
        }

        public void OnConfirm()
        {
            if (confirmCallback != null)
            {
                confirmCallback();
            }

            Close();
        }

        public void OnCancel()
        {
            if (cancelCallback != null)
            {
                cancelCallback();
            }

            Close();
        }
    }
}
