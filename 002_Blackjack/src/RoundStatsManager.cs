using System;
using UnityEngine;
using Blackjack.Game;
using Blackjack.Player;

public class RoundStatsManager
{
    [SerializeField]
    private Dealer dealer;

    private RoundStats roundStats;

    public Action<RoundStats> OnRoundEndCallback;

    public RoundStatsManager(Dealer dealer)
    {
        RoundStats = new RoundStats();

        this.dealer = dealer;

        dealer.OnRoundStart = new Action<int>(OnRoundStart);
        dealer.OnRoundEnd = new Action(OnRoundEnd);
        dealer.OnHit = new Action(OnHit);
        dealer.OnStand = new Action(OnStand);
        dealer.OnDouble = new Action(OnDouble);
        dealer.OnSplit = new Action<int>(OnSplit);
        dealer.OnHandResult = new Action<EndingReason>(OnHandResult);
        dealer.OnProcessBalance = new Action<int, int>(OnProcessBalance);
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
        int currenBalance = Wallet.Instance.Balance;
        RoundStats.roundStartBalance = currenBalance + bet;
        RoundStats.roundStartTime = Time.unscaledTime;
        RoundStats.roundBet = bet;
        RoundStats.totalBet += bet;
        RoundStats.numberOfbets++;
    }

    private void OnRoundEnd()
    {
        int currentBalance = Wallet.Instance.Balance;
        int roundStartBalance = RoundStats.roundStartBalance;
        RoundStats.roundDeltaChips = currentBalance - roundStartBalance;

        float currenRoundEndTime = Time.unscaledTime;
        float currenRoundStartBalance = RoundStats.roundStartTime;
        RoundStats.roundTime = currenRoundEndTime - currenRoundStartBalance;

        OnRoundEndCallback?.Invoke(RoundStats);
    }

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

    public void OnSplit(int bet)
    {
        RoundStats.splitCount++;

        RoundStats.totalBet += bet;
        RoundStats.numberOfbets++;
    }
}
