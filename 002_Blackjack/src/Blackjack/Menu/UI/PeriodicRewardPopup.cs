/*
 * Shows the calendar of periodic rewards and plays the collection of today's reward. SetData fills
 * the day views, which are the grid's children followed by the separate highlight view, and
 * records which one is current. CollectReward runs the bonus animation and, only when it ends,
 * credits the wallet, schedules the next notification, tracks the event and closes. Close may show
 * the notification permission explanation and calls the close action once.
 */
namespace Blackjack.Menu.UI
{
	using Blackjack.Configuration;
	using Blackjack.Player;
	using Manifesto.Audio;
	using Manifesto.UI.Popup;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class PeriodicRewardPopup : GenericPopup
	{
		public Action OnCloseAction;

		[SerializeField]
		private DynamicGridLayoutGroup regularRewardsGrid;

		[SerializeField]
		private PeriodicRewardItemView highlightRewardItemView;

		[SerializeField]
		private DailyBonusAnimation dailyBonusAnimation;

		private PopupControlBehaviour popupControlBehaviour;
		/// <summary>
		/// Index into the list built by FetchRewardItemViews; stays 0 if no reward amount matched
		/// currentReward.
		/// </summary>
		private int currentRewardIndex;

		private void Start()
		{
			// tracking
			TrackingManager.SendScreenTrackingEvent("daily_bonus_screen_appear");
		}

		public void SetData(int[] rewards, int currentReward, PopupControlBehaviour popupControlBehaviour)
		{
			this.popupControlBehaviour = popupControlBehaviour;

			var rewardItemViews = this.FetchRewardItemViews();

			// The last view in the list is the highlight view, which is not a grid cell, so the
			// grid gets one cell fewer.
			this.regularRewardsGrid.SetNumCells(rewardItemViews.Count - 1);

			for (var i = 0; i < rewardItemViews.Count; i++)
			{
				// rewards must have at least one entry per view; days are numbered from 1.
				rewardItemViews[i].SetData(rewards[i], i + 1);

				// Matches by amount, not by position: with rewards 100, 200, 300 and currentReward
				// 200, day 1 is marked collected, day 2 current (index 1) and day 3 left as is. If
				// two days share the current amount, the later one wins the index.
				if (rewards[i] < currentReward)
				{
					rewardItemViews[i].SetCollected();
				}
				else if (rewards[i] == currentReward)
				{
					this.currentRewardIndex = i;
					rewardItemViews[i].SetCurrent();
				}
			}

			rewardItemViews[rewardItemViews.Count - 1].SetLast();
		}

		/// <summary>
		/// Builds the list in child order with the highlight view last; SetData and CollectReward
		/// both rely on this same order for currentRewardIndex.
		/// </summary>
		private List<PeriodicRewardItemView> FetchRewardItemViews()
		{
			var rewardItemViews = new List<PeriodicRewardItemView>();

			for (var i = 0; i < this.regularRewardsGrid.transform.childCount; i++)
			{
				var rewardItemView = this.regularRewardsGrid.transform.GetChild(i).GetComponent<PeriodicRewardItemView>();
				if (rewardItemView)
				{
					rewardItemViews.Add(rewardItemView);
				}
			}

			rewardItemViews.Add(this.highlightRewardItemView);

			return rewardItemViews;
		}

		public void CollectReward()
		{
			var rewardItemview = this.FetchRewardItemViews()[this.currentRewardIndex];

			var animationData = new DailyBonusAnimationData
			{
				BonusImage = rewardItemview.BonusImage,
				BonusText = rewardItemview.BonusText,
				BonusDescriptionText = rewardItemview.BonusDescriptionText
			};

			// Everything in this callback waits for the animation to finish, so the wallet is only
			// credited and the popup only closed once it completes.
			this.dailyBonusAnimation.StartAnimation(animationData, () =>
			{
				// collect reward
				Wallet.Instance.CollectPeriodicReward();
				AudioManager.Instance.Play(AudioManager.Instance.Data.MoneyIncrease);

				var playerModel = PlayerModel.Get();

				// next notification is scheduled
				PeriodicRewardLocalNotificationHandler.Schedule();

				// tracking
				TrackingManager.SendUserEvent("click_daily_bonus_collect", "popup_daily_reward");
				TrackingManager.SendDailyBonusEvent("daily_bonus_collect", Wallet.Instance.Rewards.CurrentPeriodicReward, "chips", playerModel.RewardStreak, this.currentRewardIndex + 1);

				this.Close();
			});

			var dailyBonusAudio = AudioManager.Instance.Play(AudioManager.Instance.Data.DailyBonus);
			// Turned off so the bonus sound plays once instead of repeating.
			dailyBonusAudio.loop = false;
		}

		public override void Close()
		{
			if (NotificationsManager.ShouldShowNotificationPermissionExplanationPopup())
			{
				NotificationsManager.ShowNotificationPermissionExplanationPopup(this.popupControlBehaviour);
			}

			if (this.OnCloseAction != null)
			{
				this.OnCloseAction();
				// Cleared after the call so a second Close does not run the action again.
				this.OnCloseAction = null;
			}

			base.Close();
		}
	}
}
