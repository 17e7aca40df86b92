/*
 * Builds the rewards section, which holds the reward wheel card. If a coach-mark callback is
 * passed, the card is put into tutorial mode and the callback is shown on it. A
 * tutorial_roulette_start analytics event is then sent with the player's chip balance.
 * ClearContent removes all cards but the title.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Blackjack.Configuration;
using Blackjack.Player;

namespace Blackjack.Menu.UI
{
    public class StoreSectionRewards : MonoBehaviour
    {
        [SerializeField]
        private GameObject title;

        [SerializeField]
        private RouletteStoreItemView rouletteStoreItemViewPrefab;

		[SerializeField]
        private RewardedVideoStoreItemView rewardedVideoStoreItemViewPrefab;


        /// <summary>
        /// The callback defaults to null, and null is what selects the non-tutorial path.
        /// </summary>
        public void LoadRouletteStoreItem(Action<RouletteStoreItemView> showRouletteCoachMark = null)
        {
            RouletteStoreItemView rouletteItemView = Instantiate<RouletteStoreItemView>(rouletteStoreItemViewPrefab);
            rouletteItemView.transform.SetParent(transform);
            rouletteItemView.transform.localScale = Vector3.one;

            if (showRouletteCoachMark != null) {
                // Tutorial mode is set before the callback runs, so the coach mark is shown over a
                // card that is already in its tutorial state.
                rouletteItemView.SetIsTutorialEnabled(true);
                showRouletteCoachMark(rouletteItemView);

                Dictionary<string, string> param = new Dictionary<string, string>();
                param["screen"] = "tutorial";
                // The balance is read when the event is sent, so it records the player's chips at
                // the moment the tutorial starts.
                param["player_chips"] = Wallet.Instance.Balance.ToString();

                TrackingManager.SendAnalyticsEvent("tutorial_roulette_start", param);
            } else {
                rouletteItemView.SetIsTutorialEnabled(false);
            }
        }

        public void ClearContent()
        {
            foreach (Transform item in transform)
            {
                if (item != title.transform)
                {
                    Destroy(item.gameObject);
                }
            }
        }
    }
}
