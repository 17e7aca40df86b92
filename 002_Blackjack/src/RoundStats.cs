/*
 * Serializable stats record that RoundStatsManager fills from dealer callbacks. It is passed to
 * OnRoundEndCallback subscribers, which add its values into the match and room totals.
 */
using System;
using UnityEngine;
using Blackjack.Game;
using Blackjack.Player;

[Serializable]
public class RoundStats
{
    public float roundStartTime;
    public float roundTime;
    public int roundStartBalance;
    public int roundDeltaChips;

    public int totalBet;
    public int roundBet;
    public int numberOfbets;

    public int maxChipsEver;
    public int maxWin;
    public int totalEarned;

    public int hitCount;
    public int doubleCount;
    public int standCount;
    public int splitCount;
    public int surrenderCount;

    public int gameCount;
    public int winCount;
    public int loseCount;
    public int drawCount;
    public int bustedCount;
    public int blackjackCount;
}
