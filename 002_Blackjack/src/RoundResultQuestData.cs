/*
 * Carries one round's outcome into DailyQuestHandler.OnRoundEnd; ToString only feeds its debug
 * log.
 */
using Blackjack.Game;

public class RoundResultQuestData
{
    /// <summary>
    /// Venue number, matched against 0 to 4 by the handler's casino switches.
    /// </summary>
    public int CasinoId;
    public EndingReason EndingReason;
    public int Score;
    /// <summary>
    /// The handler subtracts this from Score to get the total before a doubled card.
    /// </summary>
    public int LastCardScore;
    public int Bet;
    public int ChipsReceived;
    public bool BetDoubled;
    public bool HandSplitted;

    public override string ToString()
    {
        return "CasinoId: " + CasinoId + "\n" +
                "EndingReason: " + EndingReason + "\n" +
                "Score: " + Score + "\n" +
                "LastCardScore: " + LastCardScore + "\n" + 
                "Bet: " + Bet + "\n" +
                "ChipsReceived: " + ChipsReceived + "\n" +
                "BetDoubled: " + BetDoubled + "\n" +
                "HandSplitted: " + HandSplitted;
    }
}
