/*
 * Stores the player's profile and login streak as Json.NET JSON under a single PlayerPrefs key,
 * and offers a ranking object shared by the whole process.
 */
using Blackjack.Player.Ranking;
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Blackjack.Player {

  public class PlayerModel {

    private const string playerSaveKey = "blackjack.player.save";
    private static RankingData ranking;


    public string Name { get; set; }
    public string Photo { get; set; }
    public string Login { get; set; }
    public DateTime LastLoginTime { get; set; }
    public int RewardStreak { get; set; }
    public bool HasPlayed { get; set; }

    /// <summary>
    /// Created lazily on first access and shared by every PlayerModel. Being static, it is not part
    /// of the JSON that Save writes.
    /// </summary>
    public static RankingData Ranking {
      get {
        if(ranking == null) {
          ranking = new RankingData();
        }
        return ranking;
      }
    }

    public static PlayerModel Get() {
      if(PlayerPrefs.HasKey(playerSaveKey)) {
        // When a save exists it is deserialized and returned. Otherwise a fresh player is returned
        // that has only Name set.
        return JsonConvert.DeserializeObject<PlayerModel>(PlayerPrefs.GetString(playerSaveKey));
      }

      return StubPlayer();
    }

    public void Save() {
      string json = JsonConvert.SerializeObject(this);
      // The value is written to PlayerPrefs here; flushing it to disk is left to PlayerPrefs.
      PlayerPrefs.SetString(playerSaveKey, json);
    }

    private static PlayerModel StubPlayer() {
      PlayerModel player = new PlayerModel {
        Name = "Renvarix"
      };

      return player;
    }
  }
}
