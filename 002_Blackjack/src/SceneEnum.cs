/// <summary>
/// Scene choices; Store and DailyQuests both equal 2, so they compare equal.
/// </summary>
public enum SceneEnum
{
	Default,
	Game,
	Store,
	DailyQuests = 2,
	Roulette = 3
}
