/*
 * ConfirmationPopup that asks the player to rate the app and sends tracking events for the answer.
 * Accepting rates the app and logs an accept event. Any close without accepting logs the decline
 * events.
 */
using Blackjack.Configuration;
using TMPro;

namespace Blackjack.Game.UI
{
    public class RatePopup : ConfirmationPopup
    {
        private bool accepted;
        private int requestedCount;

		public override void Close()
		{
			// The base close runs first, including any cancel callback, and only then is decline
			// tracking sent.
			base.Close();

			if(!accepted)
			{
                TrackingManager.SendRateBoxEvent("click_rate_box_decline", GameConfig.Instance.AppConfig.GetRatePopupShowCount());
                TrackingManager.SendSmartAdsEvent("sm_click_rate_box_decline");
			}
		}

		public override void OnConfirmButton()
        {
            GameConfig.Instance.AppConfig.Rate();

            TrackingManager.SendRateBoxEvent("click_rate_box_accept", GameConfig.Instance.AppConfig.GetRatePopupShowCount());

			// Set before base.OnConfirmButton, because that method calls Close, which would
			// otherwise send the decline events.
			accepted = true;

			base.OnConfirmButton();
		}

        public void OnCancelButton()
        {
            Close();
        }
    }
}
