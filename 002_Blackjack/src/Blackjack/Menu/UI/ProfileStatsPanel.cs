/*
 * One page of the statistics popup: a mode name, icon and a set of stat rows. AssignPage gives the
 * panel its position on the shared horizontal scroll, and ScrollUpdated moves and scales the icon
 * between three marker transforms (Back, Center, Forward) as that scroll passes the page. Start
 * converts the markers into the icon's anchored coordinates after one frame, so the slide methods
 * need Start to have finished. ShowTableData fills the rows from a RoomStats.
 */
namespace Blackjack.Menu.UI
{
	using DG.Tweening;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.UI;

	public class ProfileStatsPanel : MonoBehaviour
	{
		/// <summary>
		/// Values index both iconPositions and targetIconPositions, so the serialized markers must
		/// be ordered Back, Center, Forward.
		/// </summary>
		private enum IconPosition
		{
			Back = 0,
			Center = 1,
			Forward = 2
		}

		[SerializeField]
		private Transform itemsParent;

		[SerializeField]
		private Text modeNameLabel;

		[SerializeField]
		private Image modeIcon;

		[SerializeField]
		private RectTransform[] iconPositions;

		[SerializeField]
		private Color titleColor;

		[Header("Statistics")]
		[SerializeField]
		private ProfileStatItem gameCountStats;

		[SerializeField]
		private ProfileStatItem winCountStats;

		[SerializeField]
		private ProfileStatItem loseCountStats;

		[SerializeField]
		private ProfileStatItem blackjacksStats;

		[SerializeField]
		private ProfileStatItem bustedCountStats;

		[SerializeField]
		private ProfileStatItem drawCountStats;

		[SerializeField]
		private ProfileStatItem maxBetStats;

		[SerializeField]
		private ProfileStatItem maxWinStats;

		[SerializeField]
		private ProfileStatItem averageBetStats;

		[SerializeField]
		private ProfileStatItem totalBetStats;

		[SerializeField]
		private ProfileStatItem totalEarnedStats;

		[SerializeField]
		private ProfileStatItem maxChipsEverStats;

		[SerializeField]
		private ProfileStatItem gameTimeStats;

		private Vector2[] targetIconPositions;

		/// <summary>
		/// This panel's page as a normalized horizontal scroll value, from AssignPage.
		/// </summary>
		private float scrollPos;
		/// <summary>
		/// Scroll distance between two neighbouring pages.
		/// </summary>
		private float scrollOffset;

		// Use this for initialization
		private IEnumerator Start()
		{
			var layout = this.GetComponent<LayoutElement>();
			// Width scales with the camera aspect and is unchanged at an aspect of 0.75; at 1.5 it
			// doubles.
			layout.minWidth = layout.minWidth * Camera.main.aspect / 0.75f; // 4:3

			this.targetIconPositions = new Vector2[this.iconPositions.Length];

			// Waits a frame so layout has placed the markers before their positions are read.
			yield return new WaitForEndOfFrame();

			for (var i = 0; i < this.targetIconPositions.Length; ++i)
			{
				// Each marker becomes the anchoredPosition that puts the icon on that marker.
				this.targetIconPositions[i] = this.switchToRectTransform(this.iconPositions[i], this.modeIcon.rectTransform);
			}
		}

		public void SetIcon(Sprite icon)
		{
			this.modeIcon.sprite = icon;
		}

		public void SetName(string modeName)
		{
			this.modeNameLabel.text = modeName;
		}

		public void SetScroll(float position)
		{
			var scrollElement = this.GetComponentInChildren<ScrollRect>();
			scrollElement.verticalNormalizedPosition = position;
		}

		public float GetScroll()
		{
			var scrollElement = this.GetComponentInChildren<ScrollRect>();
			return scrollElement.verticalNormalizedPosition;
		}

		/// <summary>
		/// A page left behind by the scroll puts its icon on the Forward marker; SetAsNext uses
		/// Back for pages still ahead.
		/// </summary>
		public void SetAsPrevious(bool immediate = false)
		{
			var iconPos = this.targetIconPositions[(int)IconPosition.Forward];
			this.UpdateIconPos(iconPos, this.iconPositions[(int)IconPosition.Forward].localScale, immediate);
		}

		public void SetAsNext(bool immediate = false)
		{
			var iconPos = this.targetIconPositions[(int)IconPosition.Back];
			this.UpdateIconPos(iconPos, this.iconPositions[(int)IconPosition.Back].localScale, immediate);
		}

		public void SetAsCurrent(bool immediate = false)
		{
			var iconPos = this.targetIconPositions[(int)IconPosition.Center];
			this.UpdateIconPos(iconPos, this.iconPositions[(int)IconPosition.Center].localScale, immediate);
		}

		public void AssignPage(int number, int total)
		{
			// total must be at least 2. With 4 pages and number 2, scrollOffset is 1/3 and
			// scrollPos is 2/3.
			this.scrollOffset = 1.0f / (total - 1);
			this.scrollPos = number / ((float)total - 1);
		}

		/// <summary>
		/// With scrollPos 2/3 and offset 1/3: a value below 1/3 snaps to Back, above 1 snaps to
		/// Forward, and about 2/3 snaps to Center. Between those, the icon is blended toward
		/// Center.
		/// </summary>
		public void ScrollUpdated(float value)
		{
			var posBack = this.scrollPos - this.scrollOffset;
			var posForward = this.scrollPos + this.scrollOffset;

			if (value < posBack)
			{
				// move back
				this.SetAsNext(true);
			}
			else
			if (value > posForward)
			{
				// move forward
				this.SetAsPrevious(true);
			}
			else
			if (Mathf.Approximately(value, this.scrollPos))
			{
				this.SetAsCurrent(true);
			}
			else
			if (value < this.scrollPos)
			{
				// For value 0.5, t = InverseLerp(1/3, 2/3, 0.5) = 0.5, so position and scale are
				// halfway between Back and Center.
				var t = Mathf.InverseLerp(posBack, this.scrollPos, value);
				var iconPosBack = this.targetIconPositions[(int)IconPosition.Back];
				var iconPosCenter = this.targetIconPositions[(int)IconPosition.Center];
				var iconPosTarget = Vector2.Lerp(iconPosBack, iconPosCenter, t);

				var iconScaleBack = this.iconPositions[(int)IconPosition.Back].localScale;
				var iconScaleCenter = this.iconPositions[(int)IconPosition.Center].localScale;
				var iconScaleTarget = Vector3.Lerp(iconScaleBack, iconScaleCenter, t);

				this.UpdateIconPos(iconPosTarget, iconScaleTarget, true);
			}
			else
			if (value > this.scrollPos)
			{
				// Mirrors the branch above: t goes from 0 at this page to 1 one page further on,
				// blending Center toward Forward.
				var t = Mathf.InverseLerp(this.scrollPos, posForward, value);
				var iconPosForward = this.targetIconPositions[(int)IconPosition.Forward];
				var iconPosCenter = this.targetIconPositions[(int)IconPosition.Center];
				var iconPosTarget = Vector2.Lerp(iconPosCenter, iconPosForward, t);

				var iconScaleForward = this.iconPositions[(int)IconPosition.Forward].localScale;
				var iconScaleCenter = this.iconPositions[(int)IconPosition.Center].localScale;
				var iconScaleTarget = Vector3.Lerp(iconScaleCenter, iconScaleForward, t);

				this.UpdateIconPos(iconPosTarget, iconScaleTarget, true);
			}
		}

		private void UpdateIconPos(Vector2 targetPos, Vector3 targetScale, bool immediate)
		{
			// Immediate moves are used during scrolling; otherwise DOTween animates over 0.3 s
			// with OutQuad, scaling uniformly by the x component only.
			if (immediate)
			{
				this.modeIcon.rectTransform.anchoredPosition = targetPos;
				this.modeIcon.rectTransform.localScale = targetScale;
			}
			else
			{
				this.modeIcon.rectTransform.DOAnchorPos(targetPos, 0.3f).SetEase(Ease.OutQuad);
				this.modeIcon.rectTransform.DOScale(targetScale.x, 0.3f).SetEase(Ease.OutQuad);
			}
		}

		/// <summary>
		/// Converts the marker at call time instead of using the values cached in Start.
		/// </summary>
		private void UpdateIconPos(RectTransform targetPos, bool immediate)
		{
			var pos = this.switchToRectTransform(targetPos, this.modeIcon.rectTransform);

			if (immediate)
			{
				this.modeIcon.rectTransform.anchoredPosition = pos;
				this.modeIcon.rectTransform.localScale = targetPos.localScale;
			}
			else
			{
				this.modeIcon.rectTransform.DOAnchorPos(pos, 0.3f).SetEase(Ease.OutQuad);
				this.modeIcon.rectTransform.DOScale(targetPos.localScale.x, 0.3f).SetEase(Ease.OutQuad);
			}
		}

		/// <summary>
		/// Gives the anchoredPosition that places to over from: from's world position goes to
		/// screen space with no camera, is shifted by from's scaled pivot offset, is converted into
		/// to's local space, then to's own pivot offset is removed and its current anchoredPosition
		/// added.
		/// </summary>
		private Vector2 switchToRectTransform(RectTransform from, RectTransform to)
		{
			Vector2 localPoint;
			var fromPivotDerivedOffset = new Vector2(
				(from.rect.width * from.pivot.x + from.rect.xMin) * from.localScale.x,
				from.localScale.y * (from.rect.height * from.pivot.y + from.rect.yMin)
			);

			var s = RectTransformUtility.WorldToScreenPoint(null, from.position);
			s += fromPivotDerivedOffset;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(to, s, null, out localPoint);

			var toPivotDerivedOffset = new Vector2(
				to.localScale.x * (to.rect.width * to.pivot.x + to.rect.xMin),
				to.localScale.y * (to.rect.height * to.pivot.y + to.rect.yMin)
			);

			return to.anchoredPosition + localPoint - toPivotDerivedOffset;
		}

		public void ShowTableData(RoomStats stats)
		{
			this.gameCountStats.SetData(stats.gameCount.ToString(), 1.0f);
			this.gameCountStats.SetColor(this.titleColor);

			// Ratios are only computed when games exist, so the division never uses zero;
			// otherwise each row shows the game count with a full bar.
			if (stats.gameCount > 0)
			{
				// With 10 games and 4 wins, the win row shows "4" with a bar 40 percent full.
				this.winCountStats.SetData(stats.winCount.ToString(), (float)stats.winCount / (float)stats.gameCount);
				this.loseCountStats.SetData(stats.loseCount.ToString(), (float)stats.loseCount / (float)stats.gameCount);
				this.blackjacksStats.SetData(stats.blackjackCount.ToString(), (float)stats.blackjackCount / (float)stats.gameCount);
				this.bustedCountStats.SetData(stats.bustedCount.ToString(), (float)stats.bustedCount / (float)stats.gameCount);
				this.drawCountStats.SetData(stats.drawCount.ToString(), (float)stats.drawCount / (float)stats.gameCount);
			}
			else
			{
				this.winCountStats.SetData(stats.gameCount.ToString(), 1.0f);
				this.loseCountStats.SetData(stats.gameCount.ToString(), 1.0f);
				this.blackjacksStats.SetData(stats.gameCount.ToString(), 1.0f);
				this.bustedCountStats.SetData(stats.gameCount.ToString(), 1.0f);
				this.drawCountStats.SetData(stats.gameCount.ToString(), 1.0f);
			}

			this.ShowBetStats(stats);
			this.ShowTimeStats(stats);
		}

		private void ShowBetStats(RoomStats stats)
		{
			// Money values have no ratio, so their bars are hidden; "$#,0" adds a literal dollar
			// sign, group separators and no decimals, giving "$1,234,567" under an English
			// culture.
			this.maxBetStats.SetData(stats.maxBet.ToString("$#,0"), 1.0f);
			this.maxBetStats.HideBar();
			this.maxWinStats.SetData(stats.maxWin.ToString("$#,0"), 1.0f);
			this.maxWinStats.HideBar();
			this.averageBetStats.SetData(stats.averageBet.ToString("$#,0"), 1.0f);
			this.averageBetStats.HideBar();
			this.totalBetStats.SetData(stats.totalBet.ToString("$#,0"), 1.0f);
			this.totalBetStats.HideBar();
			this.totalEarnedStats.SetData(stats.totalEarned.ToString("$#,0"), 1.0f);
			this.totalEarnedStats.HideBar();
			this.maxChipsEverStats.SetData(stats.maxChipsEver.ToString("$#,0"), 1.0f);
			this.maxChipsEverStats.HideBar();
		}

		private void ShowTimeStats(RoomStats stats)
		{
			// gameTime is taken as seconds: 3725 gives 62 whole minutes, shown as "1h 2min", while
			// 1800 gives "30min".
			var totalMins = Mathf.FloorToInt(stats.gameTime / 60f);
			var totalTime = string.Empty;
			var hours = 0;
			if (totalMins >= 60)
			{
				hours = totalMins / 60;
				totalMins %= 60;
				totalTime = string.Format("{1}h {0}min", totalMins, hours);
			}
			else
			{
				totalTime = string.Format("{0}min", totalMins);
			}

			this.gameTimeStats.SetData(totalTime, 1.0f);
			this.gameTimeStats.HideBar();
		}
	}
}
