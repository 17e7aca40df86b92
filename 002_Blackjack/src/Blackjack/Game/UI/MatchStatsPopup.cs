/*
 * Shows a popup that pauses the game while it is visible and holds a stats preview and callbacks
 * set by its caller. Show freezes Time.timeScale only if time was running, and records that in
 * shouldResume. OnDestroy then restores time to 1 only when this popup was the one that paused it.
 * Close runs the cancel callback, if one is set, before the base close.
 */
using System;
using UnityEngine;
using Manifesto.UI.Popup;

namespace Blackjack.Game.UI
{
	public class MatchStatsPopup : GenericPopup
	{
		[SerializeField] private LoadingView loadingViewPrefab;
		private LoadingView loadingViewInstance;
		
		private MatchStatsPreview matchStats;

		private Action successCallback;
		private Action errorCallback;
		private Action cancelCallback;

		private bool shouldResume;

		/// <summary>
		/// Creates the loading view on first access, so a read before Start still finds an
		/// instance.
		/// </summary>
		private LoadingView LoadingViewInstance
		{
			get
			{
				InstantiateLoadingView();
				return loadingViewInstance;
			}
		}

		private void Start()
		{
			InstantiateLoadingView();
		}

		public override void Show()
		{
			if(Time.timeScale > 0)
			{
				Time.timeScale = 0;
				shouldResume = true;
			}

			base.Show();
		}

		private void OnDestroy()
		{
			if(shouldResume)
			{
				Time.timeScale = 1;
			}
		}

		public void SetMatchStatsPreview(MatchStatsPreview matchStats)
		{
			this.matchStats = matchStats;
		}

		public void SetSuccessCallback(Action confirmCallback)
		{
			successCallback = confirmCallback;
		}

		public void SetErrorCallback(Action errorCallback)
		{
			this.errorCallback = errorCallback;
		}

		public void SetCancelCallback(Action cancelCallback)
		{
			this.cancelCallback = cancelCallback;
		}

		public virtual void OnCancelButton()
		{
			Close();
		}

		public override void Close()
		{
			if(cancelCallback != null)
			{
				cancelCallback();
			}

			base.Close();
		}

		private void InstantiateLoadingView()
		{
			if(loadingViewInstance == null)
			{
				loadingViewInstance = Instantiate(loadingViewPrefab);
				// Passing false to SetParent keeps the prefab's local layout instead of preserving
				// its world position.
				loadingViewInstance.transform.SetParent(transform, false);
			}
		}
	}
}
