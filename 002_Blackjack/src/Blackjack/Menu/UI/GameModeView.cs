/*
 * A card for one game mode. SetData stores the mode, sets its localized title and image, and
 * passes the mode and parameter definitions to every IGameModeUIElement on this object or its
 * active children. It then hides the card if the mode has a parent and hooks the button to raise
 * GameModeSelected, which the selector forwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Manifesto.GameModes;
using System.Collections.Generic;
using Manifesto.GameModes.Data;
using Manifesto.Data;

namespace Blackjack.Menu.UI
{
	public class GameModeView : MonoBehaviour
	{
        public delegate void GameModeViewHandler(GameModeView modeView);
        public event GameModeViewHandler GameModeSelected;

		public GameMode GameMode{ get; private set; }
		public Button SelectModeButton{ get {return selectModeButton;} }

		[SerializeField] private Text titleLabel;
		[SerializeField] private Image descriptiveImage;
		[SerializeField] private Button selectModeButton;

		public virtual void SetData (GameMode mode, List<Parameter> gameModeParameters)
		{
			GameMode = mode;
			
			titleLabel.text = mode.DisplayName.Localize();
			descriptiveImage.sprite = mode.Image;
			
			// Runs before the card may be hidden below, so all elements under active children are
			// set up even for child modes.
			var elements = GetComponentsInChildren<IGameModeUIElement>();
			foreach(var e in elements)
			{
				e.Setup(mode, gameModeParameters);
			}
			
			if(mode.Parent != null)
			{
				gameObject.SetActive(false);
			}

			if (SelectModeButton) 
			{
				// Each SetData call adds another listener, so calling it twice raises the event
				// twice per click.
				SelectModeButton.onClick.AddListener (OnGameModeSelected);
			}			
		}

		protected virtual void OnGameModeSelected ()
		{
			if (GameModeSelected != null) 
			{
				GameModeSelected (this);
			}
		}
	}
}
