/*
 * Holds cumulative statistics for one room (game mode), serialized to JSON by RoomStatsManager.
 * ComputeRoundStats folds in the RoundStats reported at a round's end, and AddStats merges another
 * RoomStats. Both sum the counters, keep the maxima and recompute averageBet from the new totals.
 * Fields missing from older saved JSON stay at zero after deserializing.
 */
using UnityEngine;
using Blackjack.Game;
using Blackjack.Player;

public class RoomStats
{
    public int totalBet;
    public int maxBet;

    public int hitCount;
    public int doubleCount;
    public int standCount;
    public int splitCount;

    public int gameCount;
    public float gameTime;

    public int winCount;
    public int loseCount;
    public int drawCount;
    public int bustedCount;
    public int blackjackCount;
    public int surrenderCount;
    public int numberOfbets;

    public int maxChipsEver;
    public int maxWin;
    public int totalEarned;

    public int averageBet;

    public RoomStats()
    {

    }

    /// <summary>
    /// Differs from AddStats in which source fields feed gameTime and maxBet. A round contributes
    /// roundTime and its opening roundBet, because RoundStats has no gameTime or maxBet field.
    /// </summary>
    public void ComputeRoundStats(RoundStats stats)
    {
        totalEarned += stats.totalEarned;

        numberOfbets += stats.numberOfbets;

        totalBet += stats.totalBet;

        hitCount += stats.hitCount;
        doubleCount += stats.doubleCount;
        standCount += stats.standCount;
        splitCount += stats.splitCount;

        gameCount += stats.gameCount;
        gameTime += stats.roundTime;

        winCount += stats.winCount;
        loseCount += stats.loseCount;
        drawCount += stats.drawCount;
        bustedCount += stats.bustedCount;
        blackjackCount += stats.blackjackCount;
        surrenderCount += stats.surrenderCount;

        if (maxWin < stats.maxWin)
        {
            maxWin = stats.maxWin;
        }
        if (maxChipsEver < stats.maxChipsEver)
        {
            maxChipsEver = stats.maxChipsEver;
        }
        if (maxBet < stats.roundBet)
        {
            maxBet = stats.roundBet;
        }

        // Integer division, so a totalBet of 500 over 6 bets gives 83.
        averageBet = totalBet / numberOfbets;
    }

    /// <summary>
    /// Merges a whole room's totals; here maxBet is compared against the other room's maxBet.
    /// </summary>
    public void AddStats(RoomStats stats)
    {
        totalEarned += stats.totalEarned;

        numberOfbets += stats.numberOfbets;

        totalBet += stats.totalBet;

        hitCount += stats.hitCount;
        doubleCount += stats.doubleCount;
        standCount += stats.standCount;
        splitCount += stats.splitCount;

        gameCount += stats.gameCount;
        gameTime += stats.gameTime;

        winCount += stats.winCount;
        loseCount += stats.loseCount;
        drawCount += stats.drawCount;
        bustedCount += stats.bustedCount;
        blackjackCount += stats.blackjackCount;
        surrenderCount += stats.surrenderCount;

        if (maxWin < stats.maxWin)
        {
            maxWin = stats.maxWin;
        }
        if (maxChipsEver < stats.maxChipsEver)
        {
            maxChipsEver = stats.maxChipsEver;
        }
        if (maxBet < stats.maxBet)
        {
            maxBet = stats.maxBet;
        }
        // The guard leaves averageBet at 0 when both rooms have no bets.
        if (numberOfbets > 0)
        {
            averageBet = totalBet / numberOfbets;
        }
        else
        {
            averageBet = 0;
        }
    }
}
