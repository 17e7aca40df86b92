/*
 * Shows a level number and a fill bar for progress, starting at level 1 with an empty bar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI
{
    public class LevelPanel : MonoBehaviour
	{
        [SerializeField] private Image levelBar;
        [SerializeField] private Text levelText;

		private float levelProgress;
		private int level;

		public int Level
		{
			get => level;
			set
			{
				level = value;
				levelText.text = level.ToString();
			}
		}

		public float LevelProgress
		{
			get => levelProgress;
			set
			{
				// Values outside 0..1 are clamped, so 1.4 is stored as 1. The bar is optional and
				// skipped when unassigned.
				levelProgress = Mathf.Clamp(value, 0f, 1f);

				if (levelBar)
				{
					levelBar.fillAmount = levelProgress;
				}
			}
		}

        // Use this for initialization
        public void Start ()
        {
            Level = 1;
            LevelProgress = 0;
        }
	}
}
