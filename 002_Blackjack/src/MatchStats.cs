/*
 * Serializable per-match summary filled in by MatchStatsManager.
 */
using System;

[Serializable]
public class MatchStats
{
    public float matchStartTime;
    public float matchTime;

    public int rounds;

    public int matchStartBalance;
    public int matchDeltaChips;

    public int blackjackCount;
}
