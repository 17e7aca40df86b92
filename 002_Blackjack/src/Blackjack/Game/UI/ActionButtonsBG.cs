/*
 * Shows the attached Image only while at least one of the configured buttons is active in the
 * hierarchy, and rechecks this every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Blackjack.Game;

namespace Blackjack.Game.UI
{
	public class ActionButtonsBG : MonoBehaviour 
	{
		[SerializeField]
		Button[] targetButtons;

		Image bg;

		// Use this for initialization
		void Start () 
		{
			bg = GetComponent<Image>();
			UpdateVisibility();
		}

		void Update()
		{
			UpdateVisibility();
		}

		void UpdateVisibility()
		{
			bool shouldBeVisible = false;
			for(int i = 0; i < targetButtons.Length; i++)
			{
				if(targetButtons[i].gameObject.activeInHierarchy)
				{
					shouldBeVisible = true;
				}
			}

			bg.enabled = shouldBeVisible;
		}
	}
}
