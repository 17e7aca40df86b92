/*
 * ConfirmationPopup for a player's first session. It reports its appearance on Start. Closing it
 * grants firstTimeReward chips, marks first-time play in the wallet rewards and plays the money
 * sound.
 */
using Blackjack.Configuration;
using Blackjack.Game.UI;
using Blackjack.Player;
using Manifesto.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
    public class WelcomePopup : ConfirmationPopup
    {
        private int firstTimeReward;

        private void Start()
        {
            TrackingManager.SendScreenTrackingEvent("welcome_screen_appear");
        }

        public void SetData(string title, string description, int firstTimeReward)
        {
            base.SetData(title, description, null);

            this.firstTimeReward = firstTimeReward;
        }

        /// <summary>
        /// The grant happens in Close, so both confirming (which closes through the base popup) and
        /// dismissing pay the reward. SetData must set firstTimeReward first, or 0 is added.
        /// </summary>
        public override void Close()
        {
            TrackingManager.SendFirstTimeRewardEvent("first_time_reward", "chips", firstTimeReward);
            TrackingManager.SendChipsSourceEvent("first_time_reward", "reward", "first_login_bonus", "chips", firstTimeReward);

            Wallet.Instance.Rewards.SetFirstTimePlay();
            Wallet.Instance.Add(firstTimeReward);

            AudioManager.Instance.Play(AudioManager.Instance.Data.MoneyIncrease);
            base.Close();
        }
    }
}
