/*
 * Comparison operators for game mode conditions, Equals through LessThanOrEqual.
 */
namespace Manifesto.GameModes
{
	public enum ConditionMode
	{
		Equals,
		NotEquals,
		GreaterThan,
		GreaterThanOrEqual,
		LessThan,
		LessThanOrEqual
	}
}
