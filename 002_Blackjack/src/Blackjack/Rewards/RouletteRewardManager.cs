/*
 * Runs a timed reward roulette whose cooldown state lives in PlayerPrefs. Callers check
 * IsRouletteAvailable, call SpinRoulette to pick a weighted reward index, then call CollectReward
 * to pay the chips into the wallet, record the spin time and schedule a local notification for
 * when the next spin opens. Only CollectReward starts the cooldown; spinning alone keeps the
 * choice in an in-memory pendingReward that is not persisted. A separate reset timer lets
 * ResetRouletteCooldown make the roulette available early. A persisted flag marks the next
 * collection as unlocked by such a reset, so tracking can label it differently.
 */
using System;
using UnityEngine;
using Blackjack.Configuration;

namespace Blackjack.Rewards
{
    [Serializable]
    public class RouletteRewardManager
    {
        /// <summary>
        /// Hours between collections; GetRemainingTimeForAvailability adds it to the last
        /// collection time with AddHours.
        /// </summary>
        [SerializeField]
        public double Frequency;

        /// <summary>
        /// Hours that must pass after a cooldown reset before ResetRouletteCooldown works again.
        /// </summary>
        [SerializeField]
        public double ResetFrequency;

        /// <summary>
        /// Weighted reward table; index 0 is also the fixed prize of the very first spin.
        /// </summary>
        [SerializeField]
        public RouletteReward[] Rewards;

        private const string NUM_TIMES_COLLECTED = "roulette_num_times_collected";
        private const string IS_RESETED_ROULETTE_SPIN = "is_reseted_roulette_spin";
        private const string LAST_ROULETTE_USAGE = "last_roulette_usage";
        private const string LAST_ROULETTE_RESET_USAGE = "last_roulette_reset_usage";
        private const string DEFAULT_LAST_ROULETTE_SPIN_DATE = "01/01/2000 00:00:00";

        /// <summary>
        /// Cached copy of the persisted last-collection time, reloaded from PlayerPrefs whenever
        /// DateUtils.IsValidDate rejects it.
        /// </summary>
        private DateTime lastRouletteSpinDate;

        private DateTime lastRouletteResetDate;

        /// <summary>
        /// Reward chosen by SpinRoulette and awaiting CollectReward; null means there is nothing to
        /// collect.
        /// </summary>
        private RouletteReward pendingReward;

        /// <summary>
        /// Set by ResetRouletteCooldown and cleared by CollectReward; the setter calls
        /// PlayerPrefs.Save, which also writes any earlier unsaved PlayerPrefs changes.
        /// </summary>
        public bool IsResetedRouletteSpin {
            get {
                return PlayerPrefs.GetInt(IS_RESETED_ROULETTE_SPIN, 0) != 0;
            }
            set {
                PlayerPrefs.SetInt(IS_RESETED_ROULETTE_SPIN, value ?  1 : 0);
                PlayerPrefs.Save();
            }
        }

        public bool IsRouletteAvailable()
        {
            return this.GetRemainingTimeForAvailability().TotalSeconds <= 0.0;
        }

        public bool IsRouletteResetAvailable()
        {
            return this.GetRemainingTimeForResetAvailability().TotalSeconds <= 0.0;
        }

        /// <summary>
        /// Returns the time until the next spin, which goes negative once the spin is overdue. With
        /// no stored usage key it returns zero, which is how a fresh install or a reset cooldown
        /// becomes available. Example: Frequency 4, last collection 10:00, now 12:30 gives 1.5
        /// hours.
        /// </summary>
        public TimeSpan GetRemainingTimeForAvailability()
        {

            if (!DateUtils.IsValidDate(this.lastRouletteSpinDate))
            {
                this.UpdateLastSpinDate();
            }

            if (!PlayerPrefs.HasKey(LAST_ROULETTE_USAGE))
            {
                return new TimeSpan(0L);
            }

            DateTime now = UnbiasedTime.Instance.Now();
            return new TimeSpan(this.lastRouletteSpinDate.AddHours(Frequency).Ticks - now.Ticks);
        }

        private TimeSpan GetRemainingTimeForResetAvailability()
        {
            if (!DateUtils.IsValidDate(this.lastRouletteResetDate))
            {
                this.UpdateLastResetDate();
            }

            if (!PlayerPrefs.HasKey(LAST_ROULETTE_RESET_USAGE))
            {
                return new TimeSpan(0L);
            }

            DateTime now = UnbiasedTime.Instance.Now();
            return new TimeSpan(this.lastRouletteResetDate.AddHours(ResetFrequency).Ticks - now.Ticks);
        }

        /// <summary>
        /// Does nothing while the reset timer is running. Deleting the usage key makes
        /// GetRemainingTimeForAvailability return zero, and UpdateLastSpinDate reloads the cache
        /// from the default string so the old timestamp is dropped. Recording the reset time starts
        /// the ResetFrequency wait.
        /// </summary>
        public void ResetRouletteCooldown()
        {
            if (IsRouletteResetAvailable())
            {
                this.IsResetedRouletteSpin = true;

                PlayerPrefs.DeleteKey(LAST_ROULETTE_USAGE);
                this.UpdateLastSpinDate();

                this.SetLastRouletteResetDate(UnbiasedTime.Instance.Now());
            }
        }

        /// <summary>
        /// Returns the chosen index so the caller can land the wheel on it, and throws during
        /// cooldown. Calling it again before collecting replaces the pending reward.
        /// </summary>
        public int SpinRoulette()
        {
            if (this.IsRouletteAvailable())
            {
                Debug.Log("RouletteManager.SpinRoulette( ): Spinning");

                int rewardIndex;
                // The first spin ever, judged by the count of completed collections, always yields
                // index 0.
                if (this.GetNumTimesCollected() == 0)
                {
                    rewardIndex = 0;
                }
                else
                {
                    rewardIndex = this.GetRandomRewardIndex();
                }

                this.pendingReward = Rewards[rewardIndex];

                return rewardIndex;
            }
            else
            {
                throw new Exception("RouletteManager.SpinRoulette( ): Roulette shouldn't be spinned when not available.");
            }
        }

        /// <summary>
        /// Throws unless SpinRoulette chose a reward. The pending reward is cleared before paying
        /// out, so a second call throws instead of paying twice.
        /// </summary>
        public void CollectReward()
        {
            if (IsPendingRewardAvailable())
            {
                DateTime now = UnbiasedTime.Instance.Now();

                RouletteReward pendingReward = this.pendingReward;
                this.InvalidatePendingReward();

                this.SetLastRouletteSpinDate(now);
                this.IncrementNumTimesCollected();


                Player.Wallet.Instance.Add(pendingReward.Value);

                RouletteRewardLocalNotificationHandler.Schedule(now.AddHours(Frequency));

                // The tracking label depends on whether ResetRouletteCooldown unlocked this spin;
                // the flag is cleared right after.
                if (IsResetedRouletteSpin)
                {
                    TrackingManager.SendChipsSourceEvent("roulette", "reward", "rewarded_video_roulette", "chips", pendingReward.Value);
                }
                else
                {
                    TrackingManager.SendChipsSourceEvent("roulette", "reward", "roullete", "chips", pendingReward.Value);
                }

                this.IsResetedRouletteSpin = false;

                // Sent after IncrementNumTimesCollected, so the reported count includes this
                // collection.
                TrackingManager.SendCollectedRouletteRewardEvent(pendingReward.Value, "chips", this.GetNumTimesCollected());
            }
            else
            {
                throw new Exception("RouletteManager.CollectReward( ): There is no roulette reward to be collected.");
            }
        }

        /// <summary>
        /// Picks an index with probability proportional to Weight. rand ranges from 1 to the total,
        /// because Random.Range with int bounds excludes the upper bound. Example: weights 5, 3 and
        /// 2 give a total of 10; rand 6 passes the running sum 5, stops at 8 and returns index 1.
        /// </summary>
        private int GetRandomRewardIndex()
        {
            int rewardsTotalWeight = this.GetRewardsTotalWeight();

            int rand = UnityEngine.Random.Range(0, rewardsTotalWeight) + 1;

            int weightsBellow = 0;
            for (int i = 0; i < Rewards.Length; i++)
            {
                weightsBellow += Rewards[i].Weight;
                if (rand <= weightsBellow)
                {
                    return i;
                }
            }

            throw new System.ArithmeticException("This should never happen!");
        }

        private int GetRewardsTotalWeight()
        {
            int weightTotal = 0;
            for (int i = 0; i < Rewards.Length; i++)
            {
                weightTotal += Rewards[i].Weight;
            }

            return weightTotal;
        }

        /// <summary>
        /// Falls back to DEFAULT_LAST_ROULETTE_SPIN_DATE when nothing is stored. DateTime.Parse
        /// reads with the current culture, the same culture ToString uses when
        /// SetLastRouletteSpinDate writes the value.
        /// </summary>
        private void UpdateLastSpinDate()
        {
            string date = PlayerPrefs.GetString(LAST_ROULETTE_USAGE, DEFAULT_LAST_ROULETTE_SPIN_DATE);
            this.lastRouletteSpinDate = DateTime.Parse(date);
        }

        private void UpdateLastResetDate()
        {
            string date = PlayerPrefs.GetString(LAST_ROULETTE_RESET_USAGE, DEFAULT_LAST_ROULETTE_SPIN_DATE);
            this.lastRouletteResetDate = DateTime.Parse(date);
        }

        /// <summary>
        /// Updates the cache and the stored string together so they agree; only the string survives
        /// a restart.
        /// </summary>
        private void SetLastRouletteSpinDate(DateTime date)
        {
            this.lastRouletteSpinDate = date;
            PlayerPrefs.SetString(LAST_ROULETTE_USAGE, this.lastRouletteSpinDate.ToString());
        }

        private void SetLastRouletteResetDate(DateTime date)
        {
            Debug.Log("Set Last Roulette Reset Usage");
            this.lastRouletteResetDate = date;
            PlayerPrefs.SetString(LAST_ROULETTE_RESET_USAGE, this.lastRouletteResetDate.ToString());
        }

        private bool IsPendingRewardAvailable()
        {
            return this.pendingReward != null;
        }

        private void InvalidatePendingReward()
        {
            this.pendingReward = null;
        }

        private int GetNumTimesCollected()
        {
            return PlayerPrefs.GetInt(NUM_TIMES_COLLECTED, 0);
        }

        /// <summary>
        /// Read-modify-write on PlayerPrefs; the count drives the first-spin rule in SpinRoulette
        /// and is reported in tracking.
        /// </summary>
        private void IncrementNumTimesCollected()
        {
            int numTimesCollected = this.GetNumTimesCollected() + 1;
            PlayerPrefs.SetInt(NUM_TIMES_COLLECTED, numTimesCollected);
        }
    }
}
