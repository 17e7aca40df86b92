/*
 * Applies one roulette section's reward label, its text color and its background color, as passed
 * in by the roulette screen view.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class RouletteSectionView : MonoBehaviour
{
    [SerializeField] private Image colorBackground;
    [SerializeField] private TextMeshProUGUI rewardLabel;

    public void SetupSection(string rewardText, Color textColor, Color backgroundColor)
    {
        rewardLabel.text = rewardText;
        rewardLabel.color = textColor;
        colorBackground.color = backgroundColor;
    }
}
