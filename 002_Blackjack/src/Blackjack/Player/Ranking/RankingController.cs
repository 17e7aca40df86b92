/*
 * Fills the ranking screen on start. It names the player's own entry, fetches the overall ranking
 * for the current wallet balance, and adds one view per entry with a 1-based rank, highlighting
 * the player's row. Escape returns to the lobby.
 */
using System.Collections.Generic;
using Blackjack.Configuration;
using UnityEngine;

namespace Blackjack.Player.Ranking
{
    public class RankingController : MonoBehaviour
    {
        [SerializeField] private RankingItemView itemPrefab;
        [SerializeField] private Transform itemsParent;

        private void Start()
        {
            // Set before fetching so the player's row shows the current name.
            PlayerModel.Ranking.PlayerRanking.Name = PlayerModel.Get().Name;
            List<RankingItem> items = PlayerModel.Ranking.FetchOverallRanking(Wallet.Instance.Balance);
            for (int i = 0; i < items.Count; i++)
            {
                RankingItemView view = Instantiate(itemPrefab, itemsParent);
                // Reference equality picks out the player's own entry for highlighting.
                view.SetData(i + 1, items[i].Name, items[i].Image, items[i].Chips, items[i] == PlayerModel.Ranking.PlayerRanking);
            }
        }

        private void Update()
        {
            // Unity also reports the Android back key as Escape.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnBackButton();
            }
        }

        public void OnBackButton()
        {
            NavigationManager.LoadLobby();
        }
    }
}
