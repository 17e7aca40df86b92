/*
 * Displays one blackjack hand total inside a box that resizes and changes colour with the score.
 * Score shows a single total at the box's original height, coloured for 21 or for a bust.
 * SoftScore shows both totals of a hand with an ace counted as 1 or 11, in a taller box. Both
 * setters hide the object when the value is 0 or less. Awake captures the original height and
 * colour, then resets the score to 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Game.UI
{
    public class ScoreGraphic : MonoBehaviour {
        [SerializeField]
        private RectTransform resizableBox;
        [SerializeField]
        private TextMeshProUGUI scoreText;

        [SerializeField]
        private string scoreTextFormat = "{0}";
        [SerializeField]
        private string softScoreTextFormat = "{0}/{1}";

        [SerializeField]
        private float extendedSize = 201.5f;

        [SerializeField]
        private Color goalTextColor = Color.green;
        [SerializeField]
        private Color bustedTextColor = Color.red;

        /// <summary>
        /// Captured in Awake from the prefab, so the setters can return to the original height and
        /// colour.
        /// </summary>
        private float baseSize;
        private Color baseColor;

        public int Score
        {
            set
            {
                string newText = string.Format(this.scoreTextFormat, value);
                // Size and colour are redone only when the formatted text changes; a repeated
                // value updates only visibility.
                if(newText != this.scoreText.text)
                {
                    this.scoreText.text = newText;
                    var size = this.resizableBox.sizeDelta;
                    size.y = this.baseSize;
                    this.resizableBox.sizeDelta = size;

                    // Example: 21 takes goalTextColor, 22 takes bustedTextColor, and 17 goes back
                    // to the base colour.
                    if(value == 21)
                    {
                        this.scoreText.color = this.goalTextColor;
                    }
                    else if(value > 21)
                    {
                        this.scoreText.color = this.bustedTextColor;
                    }
                    else
                    {
                        this.scoreText.color = this.baseColor;
                    }
                }

                this.gameObject.SetActive(value > 0);
            }
        }

        public int SoftScore
        {
            set
            {
                // Example with the default format: 7 shows "7/17". 11 shows "11/21" and takes
                // goalTextColor, because 11 + 10 is 21.
                string newText = string.Format(this.softScoreTextFormat, value, value + 10);
                if(newText != this.scoreText.text)
                {
                    this.scoreText.text = newText;

                    var size = this.resizableBox.sizeDelta;
                    // The taller extendedSize (201.5 by default) makes room for the two-value
                    // text.
                    size.y = this.extendedSize;
                    this.resizableBox.sizeDelta = size;

                    if(value + 10 == 21)
                    {
                        this.scoreText.color = this.goalTextColor;
                    }
                    else
                    {
                        this.scoreText.color = this.baseColor;
                    }
                }

                this.gameObject.SetActive(value > 0);
            }
        }

        public void Awake()
        {
            this.baseSize = this.resizableBox.sizeDelta.y;
            this.baseColor = this.scoreText.color;
            // With the default format this writes "0" and then deactivates the object, so it
            // starts hidden until a positive score arrives.
            this.Score = 0;
        }
    }
}
