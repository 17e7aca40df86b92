/*
 * Informational popup that pauses the game while it is open and runs one optional callback when it
 * closes. Show sets Time.timeScale to 0 only if it was above 0 and records that. OnDestroy
 * restores it to 1 in that case. Close runs the callback given to SetCloseCallback before closing.
 */
using System;
using Manifesto.UI.Popup;
using UnityEngine;

namespace Blackjack.Game.UI
{
    public class FBShareSucessPopup : GenericPopup
    {
        private Action closeCallback;
        private bool shouldResume;

        public override void Show()
        {
            if (Time.timeScale > 0)
            {
                Time.timeScale = 0;
                shouldResume = true;
            }

            base.Show();
        }

        public override void Close()
        {
            if (closeCallback != null)
            {
                closeCallback();
            }

            base.Close();
        }

        private void OnDestroy()
        {
            if (shouldResume == true)
            {
                Time.timeScale = 1;
            }
        }

        public void SetCloseCallback(Action closeCallback)
        {
            this.closeCallback = closeCallback;
        }
    }
}
