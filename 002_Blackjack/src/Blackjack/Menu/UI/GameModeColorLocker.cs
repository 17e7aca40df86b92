/*
 * Tints every listed image with lockedColor while locked and resets them to white when unlocked.
 * White leaves each image's sprite colours as they are. The base call keeps the lock image and
 * Locked flag in step.
 */
using System.Collections.Generic;
using Manifesto.GameModes;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
	public class GameModeColorLocker : GameModeLocker 
	{
		[SerializeField] private List<Image> lockedImages;
		[SerializeField] private Color lockedColor;

		protected override void SetLocked ()
		{
			foreach (var lockedImage in lockedImages) 
			{
				lockedImage.color = lockedColor;
			}
			base.SetLocked ();
		}

		protected override void SetUnlocked ()
		{
			foreach (var lockedImage in lockedImages) 
			{
				lockedImage.color = Color.white;
			}
			base.SetUnlocked ();
		}
	}
}
