/*
 * Builds a chips leaderboard by loading a JSON list of entries from the Resources asset "ranking",
 * adding the player's own entry and sorting by chips, highest first. The sorted list is cached, so
 * later calls to UpdateRanking can merge more entries into it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Blackjack.Player.Ranking {
  public class RankingData {

    private const string dataFilePath = "ranking";
    private const string resourcesPath = "Project/Resources/";
    private List<RankingItem> rankingCache;

    public RankingItem PlayerRanking {
      get; private set;
    }

    public RankingData() {
      this.PlayerRanking = new RankingItem();
    }

    public List<RankingItem> UpdateRanking(List<RankingItem> newItens) {
      // Relies on FetchOverallRanking having run first, since that call is what creates
      // rankingCache. Entries are appended as they are, so duplicates are not merged.
      rankingCache.AddRange(newItens);

      // Sorts in descending order of chips, because y is compared with x.
      rankingCache.Sort((x, y) => { 
        return y.Chips.CompareTo(x.Chips); 
      });

      return rankingCache;
    }

    public List<RankingItem> FetchOverallRanking(int playerScore) {
      TextAsset rankingTextAsset = Resources.Load<TextAsset>(dataFilePath);

      // Returns null when the asset cannot be loaded, and the cache is left unchanged.
      if(!rankingTextAsset) {
        return null;
      }

      this.PlayerRanking.Chips = playerScore;

      List<RankingItem> overallRanking = FromJSONToRanking(rankingTextAsset.text);
      // The same PlayerRanking object is added on every fetch. Only its Chips value is updated to
      // the score passed in.
      overallRanking.Add(this.PlayerRanking);

      overallRanking.Sort((x, y) => {
        return y.Chips.CompareTo(x.Chips);
      });

      // The returned list and the cache are the same object, so later updates and Clear also
      // change the list the caller holds.
      rankingCache = overallRanking;
      return overallRanking;
    }

    private List<RankingItem> FromJSONToRanking(string json) {
      return JsonConvert.DeserializeObject<List<RankingItem>>(json);
    }

    public void Clear() {
      if(this.rankingCache != null) {
        this.rankingCache.Clear();
      }
    }
  }

  [Serializable]
  public class RankingItem {
    public string Name { get; set; }
    public int Chips { get; set; }
    public string Image { get; set; }
  }

}
