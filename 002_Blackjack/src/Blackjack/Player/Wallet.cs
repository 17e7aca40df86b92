/*
 * Singleton MonoBehaviour that holds the player's chip balance; on first access it is created from
 * Prefabs/Wallet through ManagerObjectsController. When UseTutorialBalance is set, Balance routes
 * to an in-memory tutorial balance that starts at 10000; otherwise it uses the PlayerPrefs key
 * balance. Writes to the stored balance also update GameConfig and send a OneSignal tag. Add,
 * Remove and Set reject negative amounts and go through the Balance setter. Rewards is created in
 * Awake and supplies the periodic reward payout.
 */
using Blackjack.Configuration;
using Manifesto.GameFlow;
using UnityEngine;

namespace Blackjack.Player
{
    public class Wallet : MonoBehaviour
    {
        private static Wallet instance;

        private Rewards rewards;
        public Rewards Rewards {
            get { return rewards; }
            set { rewards = value; }
        }

        private int currentBalance;

        private int tutorialBalance = 10000;


        public bool UseTutorialBalance { get; set; }

        public static Wallet Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = ManagerObjectsController.AddManagerObject<Wallet>("Prefabs/Wallet");
                }

                return instance;
            }
        }

        public int Balance
        {
            get
            {
                if (UseTutorialBalance)
                {
                    return tutorialBalance;
                }
                else
                {
                    return LocalBalance;
                }
            }
            private set
            {
                // Tutorial writes never reach PlayerPrefs or GameConfig, so clearing the flag
                // returns to the stored balance untouched.
                if (UseTutorialBalance)
                {
                    tutorialBalance = value;
                }
                else
                {
                    OneSignal.SendTag("player_chips", value.ToString());
                    GameConfig.Instance.UpdateBalance(value);
                    PlayerPrefs.SetInt("balance", value);
                }
            }
        }


        private void Awake()
        {
            Rewards = new Rewards();
        }

        private void Start()
        {       
            GameConfig.Instance.UpdateBalance(Balance);
        }

        public int LocalBalance
        {
            get
            {   
                // Seeds the key with 0 on first read, so a new install reads a balance of 0.
                if (!PlayerPrefs.HasKey("balance"))
                {
                    PlayerPrefs.SetInt("balance", 0);
                }

                return PlayerPrefs.GetInt("balance");
            }
        }

        public void Add(int amount)
        {
            if (amount < 0)
            {
                Debug.LogError("Attempted to add an invalid amount.");
                return;
            }
            Balance += amount;
        }

        public void Remove(int amount)
        {            
            if (amount < 0)
            {
                Debug.LogError("Attempted to add an invalid amount.");
                return;
            }
            // Only negative amounts are rejected, so removing more than the balance stores a
            // negative value; for example, 100 minus 150 stores -50.
            Balance -= amount;
        }

        public void Set(int amount)
        {
            if (amount < 0)
            {
                Debug.LogError("Attempted to add an invalid amount.");
                return;
            }
            Balance = amount;
        }

        public void CollectPeriodicReward()
        {
            // Reads CurrentPeriodicReward for tracking and for the payout before telling Rewards
            // that the reward was collected.
            TrackingManager.SendChipsSourceEvent("popup_daily_reward", "reward", "daily_bonus", "chips", Rewards.CurrentPeriodicReward);
            Add(Rewards.CurrentPeriodicReward);
            Rewards.CollectPeriodicReward();
        }
    }
}
