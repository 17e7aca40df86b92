/*
 * Builds lifetime totals by folding every RoomStats in a dictionary into one object. Counters and
 * times are summed, the three max fields keep the largest value seen, and averageBet is derived
 * from the summed totals. Sums are added onto the current field values, so each computation needs
 * a fresh instance, which StatisticsManager.GenerateGameStatistics provides.
 */
using System.Collections.Generic;

public class GameStatistics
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

    public GameStatistics()
    {

    }

    /// <summary>
    /// An empty dictionary leaves every field at zero.
    /// </summary>
    public void ComputeRoomsStats(Dictionary<string, RoomStats> roomsStats)
    {
        foreach (KeyValuePair<string, RoomStats> keyValuePair in roomsStats)
        {
            RoomStats stats = keyValuePair.Value;

            this.totalEarned += stats.totalEarned;
            this.numberOfbets += stats.numberOfbets;

            this.totalBet += stats.totalBet;

            this.hitCount += stats.hitCount;
            this.doubleCount += stats.doubleCount;
            this.standCount += stats.standCount;
            this.splitCount += stats.splitCount;

            this.gameCount += stats.gameCount;
            this.gameTime += stats.gameTime;

            this.winCount += stats.winCount;
            this.loseCount += stats.loseCount;
            this.drawCount += stats.drawCount;
            this.bustedCount += stats.bustedCount;
            this.blackjackCount += stats.blackjackCount;
            this.surrenderCount += stats.surrenderCount;

            if (this.maxWin < stats.maxWin)
            {
                this.maxWin = stats.maxWin;
            }
            if (this.maxChipsEver < stats.maxChipsEver)
            {
                this.maxChipsEver = stats.maxChipsEver;
            }
            if (this.maxBet < stats.maxBet)
            {
                this.maxBet = stats.maxBet;
            }
            // Recomputed on every pass, but only the last pass counts because it uses the full
            // totals. Integer division truncates, so 250 chips over 3 bets gives 83. The zero
            // check stops a run of rooms with no bets from dividing by zero.
            if (this.numberOfbets > 0)
            {
                this.averageBet = this.totalBet / this.numberOfbets;
            }
            else
            {
                this.averageBet = 0;
            }
        }
    }
}
