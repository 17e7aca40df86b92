/*
 * Interface for UI elements set up from a game mode and its parameters.
 */
using Manifesto.GameModes;
using System.Collections.Generic;

namespace Blackjack.Menu.UI
{
	public interface IGameModeUIElement
	{
		void Setup(GameMode mode, List<Parameter> parameters);
	}
}
