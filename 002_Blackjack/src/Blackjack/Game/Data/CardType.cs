/*
 * Card ranks: the number cards hold their pip value, Ace is 11 and the face cards run 12 to 14.
 * None and Shuffle (the shuffle marker in the shoe) are not ranks.
 */
namespace Blackjack.Game.Data
{
    public enum CardType
    {
        None = 0,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
        Nine = 9,
        Ten = 10,
        Ace = 11,
        Jack = 12,
        Queen = 13,
        King = 14,
        Shuffle = 15
    }
}
