/*
 * One day cell of the periodic reward calendar. SetData writes the day title from a localized
 * format string and the reward with thousands separators for the current culture, and SetLast,
 * SetCollected and SetCurrent then mark the cell as the last day, already taken, or available
 * today. The public bonus fields are read by the popup to feed the collection animation.
 */
namespace Blackjack.Menu.UI
{
	using System;
	using System.Globalization;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	public class PeriodicRewardItemView : MonoBehaviour
	{
		private const string ANIMATOR_ON_DAILY_REWARD_AVAILABLE = "ON_DAILY_REWARD_AVAILABLE";

		public Action OnCollectAnimationEndAction;

		public Image BonusImage;

		public TextMeshProUGUI BonusText;

		public TextMeshProUGUI BonusDescriptionText;

		[SerializeField]
		private Animator animator;

		[SerializeField]
		private GameObject currentRewardBG;

		[SerializeField]
		private TextMeshProUGUI title;

		[SerializeField]
		private GameObject rewardValueContainer;

		[SerializeField]
		private TextMeshProUGUI rewardValue;

		[SerializeField]
		private GameObject rewardCheck;

		public void SetData(int reward, int period)
		{
			// period is the 1-based day; reward 12500 shows as "12,500" under an English culture.
			this.title.text = string.Format("popup.dailyreward.day".Localize(), period);
			this.rewardValue.text = reward.ToString("N0", CultureInfo.CurrentCulture);
		}

		public void SetLast()
		{
			// Appends to the title that SetData wrote, so it must be called after SetData or the
			// "+" is overwritten.
			this.title.text += "+";
		}

		public void SetCollected()
		{
			this.rewardValueContainer.SetActive(false);
			this.rewardCheck.SetActive(true);
			Debug.Log("[PeriodicRewardItemView] SetCollected");
		}

		public void SetCurrent()
		{
			this.animator.SetTrigger(ANIMATOR_ON_DAILY_REWARD_AVAILABLE);
		}
	}
}
