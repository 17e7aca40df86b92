/*
 * Makes a locked mode's panel semi-transparent at alpha 0.7 and non-interactive, and restores full
 * opacity and input on unlock. The base class still toggles the lock image and flag.
 */
using Manifesto.GameModes;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
	public class GameModeAlphaLocker : GameModeLocker 
	{
		[SerializeField] private CanvasGroup lockableCanvas;

		protected override void SetLocked ()
		{
			lockableCanvas.interactable = false;
			lockableCanvas.alpha = 0.7f;
			base.SetLocked ();
		}

		protected override void SetUnlocked ()
		{
			lockableCanvas.interactable = true;
			lockableCanvas.alpha = 1;
			base.SetUnlocked ();
		}
	}
}
