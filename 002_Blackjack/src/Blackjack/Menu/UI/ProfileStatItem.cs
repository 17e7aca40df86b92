/*
 * One statistic row: a value text plus a fill bar showing its share, which can be tinted or
 * reduced to a faint background.
 */
namespace Blackjack.Menu.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	public class ProfileStatItem : MonoBehaviour
	{
		[SerializeField]
		private Text statValue;

		[SerializeField]
		private Image progressBar;

		[SerializeField]
		private Image progressBarBG;

		[SerializeField]
		private Image progressBarFG;

		[SerializeField]
		private float hiddenOpacity;

		public void SetData(string value, float progress = 1.0f)
		{
			this.statValue.text = value;

			// Progress is capped at 1 and a negative value turns the bar off: 1.5 fills fully, 0.4
			// fills 40 percent, -1 hides it.
			progress = Mathf.Min(progress, 1.0f);
			if (progress >= 0.0f)
			{
				this.progressBar.fillAmount = progress;
			}
			else
			{
				this.progressBar.enabled = false;
			}
		}

		public void SetColor(Color col)
		{
			this.progressBar.color = col;
		}

		public void HideBar()
		{
			this.progressBar.enabled = false;
			this.progressBarFG.enabled = false;
			// Only the background stays, as white at hiddenOpacity.
			this.progressBarBG.color = new Color(1.0f, 1.0f, 1.0f, this.hiddenOpacity);
		}
	}
}
