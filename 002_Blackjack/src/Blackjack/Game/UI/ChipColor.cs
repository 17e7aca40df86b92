/*
 * Chip color choices, numbered 0 for Red through 4 for Black.
 */
namespace Blackjack.Game.UI
{
	public enum ChipColor
	{
		Red,
		Blue,
		Green,
		Purple,
		Black
	}
}
