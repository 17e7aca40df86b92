/*
 * ConfirmationPopup shown when the player lacks coins. Confirming opens the store. While
 * PurchaseRequired is set, every close goes to the lobby instead of dismissing the popup.
 */
using Blackjack.Configuration;
using UnityEngine.SceneManagement;

namespace Blackjack.Menu.UI
{
    public class InsufficientCoinsPopup : Game.UI.ConfirmationPopup
    {
		public bool PurchaseRequired { get; set; }

		public void SetPurchaseRequired()
		{
			PurchaseRequired = true;
		}

        public override void OnConfirmButton()
        {
			// The base call already runs Close, so with PurchaseRequired set the lobby is loaded
			// at this point. In the Game scene the flag is then cleared and the popup is closed
			// normally, before the store loads.
			base.OnConfirmButton();

			var sceneName = SceneManager.GetActiveScene().name;

			TrackingManager.SendUserEvent("click_store", "popup_no_coins", null);

			if (sceneName == "Game")
			{
				PurchaseRequired = false;
				Close();
			}

			NavigationManager.LoadStore();
        }

		public override void Close()
		{
			if (PurchaseRequired)
			{
				NavigationManager.LoadLobby();
			}
			else
			{
				base.Close();
			}
		}

		public void TryToClose()																								// --> Dependiendo del caso ejecuta un close u otro en el evento del click en el boton OK
		{
			if (PurchaseRequired)
			{
				NavigationManager.LoadLobby();
			}
			else
			{
				Close();
			}
		}
    }
}
