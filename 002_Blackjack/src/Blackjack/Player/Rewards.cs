/*
 * Loads reward amounts from the rewards JSON in the game config and reparses them whenever that
 * config is updated. It also decides the daily login reward: a streak that grows on consecutive
 * calendar days picks an amount from PeriodicRewards. The pending-reward flag and the first-play
 * marker are kept in PlayerPrefs.
 */
using System;
using Blackjack.Configuration;
using Blackjack.Rewards;
using Newtonsoft.Json;
using UnityEngine;

namespace Blackjack.Player {

  public class Rewards {

    private const string firstTimeKey = "blackjack.firstimeplay";
    private const string hasPeriodicRewardKey = "blackjack.hasperiodreward";

    public int[] PeriodicRewards { get; private set; }
    public int FirstTimeReward { get; private set; }
    public int VideoReward { get; private set; }
    public int CurrentPeriodicReward { get; private set; }
    public RouletteRewardManager RouletteRewards;

    public bool HasPeriodicReward {
      get {
        // Stored as 1 or -1. A key that was never set reads as 0, which also means false.
        return PlayerPrefs.GetInt(hasPeriodicRewardKey) > 0;
      }

      set {
        PlayerPrefs.SetInt(hasPeriodicRewardKey, (value) ? 1 : -1);
      }
    }
    
    public Rewards() {
      Init();
      // Init is subscribed so that config updates replace the reward amounts.
      // CurrentPeriodicReward is recalculated only by CheckForPeriodicReward.
      GameConfig.Instance.OnConfigUpdated += Init;
    }

    private void Init(){
      String rewardsConfig = GameConfig.Instance.GetRewardsConfig();
      RewardsData rewardsConfigParsed = JsonConvert.DeserializeObject<RewardsData>(rewardsConfig);

      this.FirstTimeReward = rewardsConfigParsed.FirstTimeReward;
      this.PeriodicRewards = rewardsConfigParsed.PeriodicRewards;
      this.RouletteRewards = rewardsConfigParsed.RouletteRewards;
      this.VideoReward = rewardsConfigParsed.VideoReward;
    }

    public bool CheckForPeriodicReward(PlayerModel player) {
      DateTime currentTime = UnbiasedTime.Instance.Now();
      // Day numbers are whole days counted from DateTime.MinValue, so any time during the same
      // calendar date gives the same number.
      int daysLastTimeLoggedIn = new TimeSpan(player.LastLoginTime.Ticks).Days;
      int daysNow = new TimeSpan(currentTime.Ticks).Days;
      int daysDifference = daysNow - daysLastTimeLoggedIn;

      // A gap of more than one day resets the streak to 0, and a gap of exactly one day adds 1. In
      // both cases the reward becomes available and the login time moves to now.
      if(daysDifference > 1) {
        player.RewardStreak = 0;
        this.HasPeriodicReward = true;
        player.LastLoginTime = currentTime;

      } else if(daysDifference == 1) {
        player.RewardStreak++;
        this.HasPeriodicReward = true;
        player.LastLoginTime = currentTime;

      } else {
        // A gap of zero or fewer days changes nothing, so the stored flag from an earlier check
        // decides the result.
        Debug.Log("[Rewards] CheckForPeriodicReward: We've been detected a time traveller!");
      }

      if(this.HasPeriodicReward) {
        // Streaks beyond the table reuse its last entry. For example, with 5 entries and a streak
        // of 7, index 4 is used.
        this.CurrentPeriodicReward = this.PeriodicRewards[Mathf.Min(player.RewardStreak, this.PeriodicRewards.Length - 1)];
      }

      return this.HasPeriodicReward;
    }

    public void CollectPeriodicReward() {
      this.HasPeriodicReward = false;
    }

    public bool IsFirstTimePlay() {
      // First play means the key has never been written. SetFirstTimePlay writes it, and its value
      // is never checked.
      return !PlayerPrefs.HasKey(firstTimeKey);
    }

    public void SetFirstTimePlay() {
      PlayerPrefs.SetString(firstTimeKey, "true");
    }

  }

  [Serializable]
  public class RewardsData {
    public int FirstTimeReward;
    public int[] PeriodicRewards;
    public RouletteRewardManager RouletteRewards;
    public int VideoReward;
  }

}
