/*
 * Tracks the current match. OnMatchStart creates a fresh MatchStats with the start time and wallet
 * balance. Each round end adds to rounds and blackjacks, and OnMatchEnd fills in elapsed time and
 * chip change and raises HasNewMatchStats. OnMatchStart must come before the other two, because
 * MatchStats starts null.
 */
using UnityEngine;
using Blackjack.Game;
using Blackjack.Player;

public class MatchStatsManager
{
    private MatchStats matchStats;
    private bool hasNewMatchStats;

    public MatchStatsManager()
    {

    }

    /// <summary>
    /// Set true by OnMatchEnd; callers clear it through the setter.
    /// </summary>
    public bool HasNewMatchStats
    {
        get
        {
            return hasNewMatchStats;
        }
        set
        {
            hasNewMatchStats = value;
        }
    }

    public MatchStats MatchStats
    {
        get
        {
            return matchStats;
        }
        private set
        {
            matchStats = value;
        }
    }

    /// <summary>
    /// Uses +=, so calling it twice on the same RoundStatsManager counts each round twice.
    /// </summary>
    public void OnGameSceneLoad(RoundStatsManager roundStatsManager)
    {
        roundStatsManager.OnRoundEndCallback += OnRoundEnd;
    }

    public void OnMatchStart()
    {
        MatchStats = new MatchStats();

        matchStats.matchStartTime = Time.unscaledTime;
        matchStats.matchStartBalance = Wallet.Instance.Balance;
    }

    public void OnMatchEnd()
    {
        hasNewMatchStats = true;

        MatchStats.matchTime = Time.unscaledTime - MatchStats.matchStartTime;
        // Example: 1000 chips at the start and 1350 now gives 350; a losing match gives a negative
        // value.
        MatchStats.matchDeltaChips = Wallet.Instance.Balance - MatchStats.matchStartBalance;
    }

    private void OnRoundEnd(RoundStats roundStats)
    {
        MatchStats.rounds++;
        MatchStats.blackjackCount += roundStats.blackjackCount;
    }
}
