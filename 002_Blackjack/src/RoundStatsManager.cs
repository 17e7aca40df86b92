/*
 * Turns dealer events into RoundStats numbers. The constructor wires private handlers onto the
 * dealer's callbacks. OnRoundStart records the start balance, time and bet, and the hit, stand,
 * double, split, hand-result and balance events add to counters. OnRoundEnd computes the chip
 * change and duration, then passes the same RoundStats object to the OnRoundEndCallback
 * subscribers.
 */
using System;
using UnityEngine;
using Blackjack.Game;
using Blackjack.Player;

public class RoundStatsManager
{
    [SerializeField]
    private Dealer dealer;

    private RoundStats roundStats;

    /// <summary>
    /// MatchStatsManager and RoomStatsManager add themselves here with += when StatisticsManager
    /// loads the game scene.
    /// </summary>
    public Action<RoundStats> OnRoundEndCallback;

    public RoundStatsManager(Dealer dealer)
    {
        // The RoundStats object is created once here; the private setter is used nowhere else.
        RoundStats = new RoundStats();

        this.dealer = dealer;

        // Plain assignment replaces whatever the dealer held in these slots, so only the most
        // recently built RoundStatsManager receives dealer events.
        dealer.OnRoundStart = OnRoundStart;
        dealer.OnRoundEnd = OnRoundEnd;
        dealer.OnHit = OnHit;
        dealer.OnStand = OnStand;
        dealer.OnDouble = OnDouble;
        dealer.OnSplit = OnSplit;
        dealer.OnHandResult = OnHandResult;
        dealer.OnProcessBalance = OnProcessBalance;
    }

    public RoundStats RoundStats
    {
        get
        {
            return roundStats;
        }
        private set
        {
            roundStats = value;
        }
    }

    private void OnRoundStart(int bet)
    {
        int currentBalance = Wallet.Instance.Balance;
        // The bet is added back: if the wallet reads 900 after a 100 stake, the start balance is
        // 1000.
        RoundStats.roundStartBalance = currentBalance + bet;
        RoundStats.roundStartTime = Time.unscaledTime;
        RoundStats.roundBet = bet;
        RoundStats.totalBet += bet;
        RoundStats.numberOfbets++;
    }

    private void OnRoundEnd()
    {
        int currentBalance = Wallet.Instance.Balance;
        int roundStartBalance = RoundStats.roundStartBalance;
        // Example: a start of 1000 and a wallet of 1200 at the end gives 200; a lost 100 bet gives
        // -100.
        RoundStats.roundDeltaChips = currentBalance - roundStartBalance;

        float roundEndTime = Time.unscaledTime;
        float roundStartTime = RoundStats.roundStartTime;
        RoundStats.roundTime = roundEndTime - roundStartTime;

        OnRoundEndCallback?.Invoke(RoundStats);
    }

    /// <summary>
    /// Each hand counts as one game. Blackjack also counts as a win, and Busted and Surrender also
    /// count as losses. Any other reason raises only gameCount.
    /// </summary>
    private void OnHandResult(EndingReason reason)
    {
        RoundStats.gameCount++;

        switch (reason)
        {
            case EndingReason.Blackjack:
            case EndingReason.Win:
                RoundStats.winCount++;
                if (reason == EndingReason.Blackjack)
                {
                    RoundStats.blackjackCount++;
                }
                break;
            case EndingReason.Draw:
                RoundStats.drawCount++;
                break;
            case EndingReason.Lose:
            case EndingReason.Surrender:
            case EndingReason.Busted:

                RoundStats.loseCount++;

                if (reason == EndingReason.Busted)
                {
                    RoundStats.bustedCount++;
                }
                else if (reason == EndingReason.Surrender)
                {
                    RoundStats.surrenderCount++;
                }

                break;
        }
    }

    /// <summary>
    /// Only positive payouts count, so maxChipsEver is sampled only right after a winning payout.
    /// </summary>
    private void OnProcessBalance(int earningChips, int balance)
    {
        if (earningChips > 0)
        {
            RoundStats.totalEarned += earningChips;

            if (RoundStats.maxWin < earningChips)
            {
                RoundStats.maxWin = earningChips;
            }

            if (RoundStats.maxChipsEver < balance)
            {
                RoundStats.maxChipsEver = balance;
            }
        }
    }

    public void OnHit()
    {
        RoundStats.hitCount++;
    }

    public void OnStand()
    {
        RoundStats.standCount++;
    }

    public void OnDouble()
    {
        RoundStats.doubleCount++;
    }

    /// <summary>
    /// The split stake counts as another bet in totalBet and numberOfbets, but roundBet keeps the
    /// opening bet.
    /// </summary>
    public void OnSplit(int bet)
    {
        RoundStats.splitCount++;

        RoundStats.totalBet += bet;
        RoundStats.numberOfbets++;
    }
}
