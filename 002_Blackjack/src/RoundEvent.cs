/*
 * A plain data holder for one round: the mode name, ending reason, round number, and the player,
 * dealer and split hands.
 */
using Blackjack.Game;
using Blackjack.Game.Data;
using UnityEngine;

public class RoundEvent {
    public string modeName;
    public EndingReason result;
    public int roundNumber;

    public Hand playerHand;
    public Hand dealerHand;
    public Hand splitHand;

    public RoundEvent() {
    }
}
