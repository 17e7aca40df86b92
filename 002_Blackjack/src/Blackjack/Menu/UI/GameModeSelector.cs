/*
 * Builds one view per configured mode in a grid whose cells match the viewport, so each scroll
 * page holds one view. currentViews lists the views that are active, and the scroll page indexes
 * it to find the current mode. Entering or leaving a category toggles which views are active and
 * rebuilds that list. View button presses are forwarded to the callback given to Init.
 */
using Blackjack.Configuration;
using Manifesto.GameModes;
using Manifesto.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI
{
    public class GameModeSelector : MonoBehaviour
    {
        private const float referenceAspect = 0.5625f;

		[SerializeField] private Transform modesParent;
		[SerializeField] private RectTransform viewPort;
		[SerializeField] GameObject gameModeViewPrefab;
		[SerializeField] PaginatedScrollRect scrollPanel;
		
		private int previouslySelectedMode;
		private List<GameModeView> currentViews;

		private GameMode currentCategory;

		GameModesConfig gameModes;

		Action<GameMode> modeSelectedAction;

		void Awake ()
		{
            FetchGameModesConfig ();

			if(GameConfig.Instance != null && GameConfig.Instance.SelectedMode != null)
			{
				// This is the index in the full mode list, and IndexOf returns -1 when the mode is
				// absent.
				previouslySelectedMode = gameModes.GameModes.IndexOf(GameConfig.Instance.SelectedMode);
			}

			currentViews = new List<GameModeView>();
		}

		public void Init(Action<GameMode> modeSelectedAction)
		{
			// Sizing the cells to the viewport's width and height makes each page exactly one
			// cell.
			UpdateCellSize();

			this.modeSelectedAction = modeSelectedAction;
			// Fetched again in case GameConfig was not available during Awake.
			FetchGameModesConfig();
			gameModes.Init();

			foreach (GameMode mode in gameModes.GameModes) 
			{
				GameObject modeView = Instantiate (gameModeViewPrefab);
				modeView.transform.SetParent (modesParent, false);

				GameModeView gameModeView = modeView.GetComponent<GameModeView> ();
				gameModeView.SetData (mode, gameModes.GameModeParameters);

				// Views of child modes are deactivated in SetData, so only top-level modes start
				// in currentViews.
				if (modeView.gameObject.activeInHierarchy) 
				{
					currentViews.Add (gameModeView);
				}

				gameModeView.GameModeSelected += HandleGameModeSelected;
			}

			// The page count is refreshed after all views exist, and the saved page is then
			// restored without animation.
			scrollPanel.RefreshPageCount();
			scrollPanel.MoveToPageImmediate(previouslySelectedMode);
		}

		private void UpdateCellSize()
		{
			GridLayoutGroup grid = modesParent.GetComponent<GridLayoutGroup>();
			float width = viewPort.rect.width;
			float height = viewPort.rect.height;
			Vector2 cellSize = new Vector2(width, height);
			grid.cellSize = cellSize;
		}

		void HandleGameModeSelected (GameModeView modeView)
		{
			if (modeSelectedAction != null) 
			{
				modeSelectedAction (modeView.GameMode);
			}
		}

		public void EnterCurrentMode ()
		{
			GameMode currentMode = GetCurrentGameMode ();

			EnterGameMode(currentMode);
		}

		private void EnterGameMode (GameMode currentMode)
		{
			currentCategory = currentMode;
			
			// Passing true includes inactive views, so hidden children can be switched back on.
			var children = modesParent.GetComponentsInChildren<GameModeView>(true);
			
			foreach(var child in children)
			{
				if(child.GameMode.IsChildOf(currentMode)) 
				{
					child.gameObject.SetActive(true);
				}
				else
				{
					child.gameObject.SetActive(false);
				}
			}
			
			RefreshCurrentViews();
		}

		public void ExitCurrentMode()
		{
			GameMode parent = currentCategory.Parent;
			
			currentCategory = parent;
			
			var children = modesParent.GetComponentsInChildren<GameModeView>(true);
			
			foreach(var child in children)
			{
				if(child.GameMode.IsChildOf(parent)) 
				{
					child.gameObject.SetActive(true);
				}
				else
				{
					child.gameObject.SetActive(false);
				}
			}
			
			RefreshCurrentViews();
		}

		public GameMode GetCurrentGameMode()
		{
			// The page must be within currentViews, or the indexer throws.
			int page = scrollPanel.Page;

			return currentViews [page].GameMode;
		}

		public GameModeView GetCurrentGameModeView()
		{
			int page = scrollPanel.Page;
			return currentViews [page];
		}


		private void RefreshCurrentViews ()
		{
			// Without the true flag only active views are returned, in hierarchy order, so list
			// positions again match scroll pages.
			var views = modesParent.GetComponentsInChildren<GameModeView>();
			
			currentViews.Clear();
			currentViews.AddRange(views);
		}

        private void FetchGameModesConfig()
        {
            // Looked up only while no config is held and GameConfig exists.
            if (!gameModes && GameConfig.Instance)
            {
                gameModes = GameConfig.Instance.ModesConfig;
            }
        }
		
		internal GameMode GetGameMode (int index)
		{
			// Indexes the full mode list, not the visible views.
			return gameModes.GameModes [index];
		}
    }
}
