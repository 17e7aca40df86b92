/*
 * Card suits: None is -1, so real suits run 0 to 3.
 */
namespace Blackjack.Game.Data
{
	public enum Suit
	{
		None = -1,
		Spades,
		Hearts,
		Diamonds,
		Clubs
	}
}
