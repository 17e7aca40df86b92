/*
 * Profile scene controller. It fills the profile popup on Awake and maps the back button, the
 * Escape key, and the store and ranking buttons to scene loads through NavigationManager.
 */
using UnityEngine;
using Blackjack.Menu.UI;
using Blackjack.Player;
using Blackjack.Configuration;

namespace Blackjack.Profile
{
	public class ProfileController : MonoBehaviour
	{
		[SerializeField] private ProfilePopup profilePopup;

		private PlayerModel player;

		private void Awake () {
			player = PlayerModel.Get ();
			profilePopup.SetData ();
		}

        private void Update()
        {
            // Escape leaves to the lobby, the same way the back button does.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButton();
            }
        }

        public void OnBackButton()
        {
            NavigationManager.LoadLobby();
        }

        public void OnStoreButton()
        {
            NavigationManager.LoadStore();
        }

        public void OnRankingButton()
        {
            NavigationManager.LoadRanking();
        }
    }
}
