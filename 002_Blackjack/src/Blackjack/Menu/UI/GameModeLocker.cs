/*
 * Shows a mode's lock state on its card. Setup stores the mode and applies the state, and Update
 * then polls the mode each frame and reapplies it whenever gameMode.Locked differs from the Locked
 * property. Overrides must call the base methods, or Locked never changes and the state is
 * reapplied every frame.
 */
using System.Collections.Generic;
using Manifesto.GameModes;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
	public class GameModeLocker : MonoBehaviour, IGameModeUIElement
	{
		public bool Locked{ get; private set; } 
		[SerializeField] private Image lockedImage;
		[SerializeField] private string lockParameter;

		private GameMode gameMode;

		void Update () 
		{
			// Setup must run before the first Update, because gameMode is only assigned there.
			if (gameMode.Locked != Locked) 
			{
				UpdateLockStatus ();
			}
		}

		public void Setup (GameMode mode, List<Parameter> parameters)
		{
			this.gameMode = mode;
			UpdateLockStatus ();
		}	

		private void UpdateLockStatus ()
		{
			if (gameMode.Locked) 
			{
				SetLocked();
			}
			else
			{
				SetUnlocked();
			}
		}

		protected virtual void SetUnlocked ()
		{
			Locked = false;
			lockedImage.enabled = false;
		}

		protected virtual void SetLocked ()
		{
			Locked = true;
			lockedImage.enabled = true;
		}
	}	
}
