/*
 * Holds one quest row's widgets. Getters expose them to the row animation and the coach mark, and
 * setters format text and progress into them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestListItemViewHandler : MonoBehaviour
{
    [SerializeField] private Image questIcon;
    [SerializeField] private Text titleText;
    [SerializeField] private Text descriptionText;
    [SerializeField] private Text rewardText;
    [SerializeField] private Text rewardDescriptionText;
    [SerializeField] private CanvasGroup questInfoContainer;

    [SerializeField] private Image progressBarImage;
    [SerializeField] private Text progressCounterText;

    [SerializeField] private RectTransform progressBarContainer;

    [SerializeField] private Image questCollectedImage;

    [SerializeField] private Button skipQuestButton;
    [SerializeField] private TextMeshProUGUI skipQuestButtonText;
    [SerializeField] private Button collectRewardButton;

    public Text GetRewardText()
    {
        return rewardText;
    }

    public Text GetRewardDescriptionText()
    {
        return rewardDescriptionText;
    }

    public Button GetCollectRewardButton()
    {
        return collectRewardButton;
    }

    public Button GetSkipQuestButton()
    {
        return skipQuestButton;
    }

    public RectTransform GetProgressBarContainer()
    {
        return progressBarContainer;
    }

    public Image GetQuestCollectedImage()
    {
        return questCollectedImage;
    }

    public CanvasGroup GetQuestInfoContainer()
    {
        return questInfoContainer;
    }

    public void SetQuestIcon(Sprite sprite)
    {
        questIcon.sprite = sprite;
    }

    public void SetTitleText(string text)
    {
        titleText.text = text;
    }

    public void SetDescriptionText(string text)
    {
        descriptionText.text = text;
    }

    /// <summary>
    /// The plus sign is added here, so callers pass the bare amount.
    /// </summary>
    public void SetRewardText(string text)
    {
        rewardText.text = "+" + text;
    }

    public void SetProgress(string current, string goal, float progressPercentage)
    {
        // Rich text renders, for example, 3/<b>5</b>, with the goal in bold.
        progressCounterText.text = $"{current}/<b>{goal}</b>";

        var colorIntensity = 0.8f;

        // Expects progressPercentage in 0..1, the same value used as the fill amount. The colour
        // moves from red to green: at 0.25 it is (0.6, 0.2, 0) and at 1 it is (0, 0.8, 0), and the
        // 0.8 factor keeps it below full brightness.
        progressBarImage.color = new Color(colorIntensity*(1 - progressPercentage) ,colorIntensity*progressPercentage, 0);

        progressBarImage.fillAmount = progressPercentage;
    }

    public void SetSkipQuestButtonInteractable(bool interactable)
    {
        // The label is dimmed to 30% alpha by hand, because Button.interactable tints only the
        // button's target graphic, not a separate TextMeshPro label.
        skipQuestButtonText.color = new Color(1, 1, 1, interactable ? 1 : 0.3f);
        skipQuestButton.interactable = interactable;
    }
}
