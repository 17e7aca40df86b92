/*
 * Round outcome reasons and the phases a table round passes through.
 */
namespace Blackjack.Game
{
	public enum EndingReason
	{
		Blackjack,
		Lose,
		Win,
		Draw,
		Surrender,
		Busted
	}

	public enum GameState
	{
		Initializing,
		Dealing,
		Waiting,
		Splitting,
		Checking,
		Ended
	}
}
