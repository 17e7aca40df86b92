/*
 * Wraps the all-quests bonus panel: it exposes the widgets through getters, formats the reward
 * amount and drives a ProgressViewHandler for the bar. The screen sets the goal with
 * SetTotalQuests before its first SetTotalCompletedQuests call. The callback given to
 * SetTotalCompletedQuests is handed straight on to the progress animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quest completion bonus indicator view
/// Variables:
/// Container (RectTransform): Whole object transform
/// Information container (CanvasGroup): Where the bonus information (title and reward) are displayed (Only for animation purpose)
/// Bonus title (Text): The bonus description
/// Bonus reward (Text): The bonus reward amount text
/// Collected image (Image): Image to be displayed when the bonus has already been collected
/// Collect button (Button): The button to collect the bonus
/// Progress container (CanvasGroup): The container where the progress bar is (Only for animation purpose)
/// Progress view handler (ProgressViewHandler): A progress bar class used to animate the quest completion intuitively
/// </summary>
public class QuestsCompletionBonusViewHandler : MonoBehaviour
{
    [SerializeField] private CanvasGroup infoContainer;
    [SerializeField] private Text bonusTitle;
    [SerializeField] private Text bonusRewardText;
    [SerializeField] private Text bonusRewardDescriptionText;
    [SerializeField] private Image questCollectedImage;
    [SerializeField] private Button collectBonusRewardButton;
    [SerializeField] private CanvasGroup progressContainer;
    [SerializeField] private ProgressViewHandler progressViewHandler;
    [SerializeField] private RectTransform container;
    
    public RectTransform GetContainer()
    {
        return container;
    }

    public Text GetBonusTitle()
    {
        return bonusTitle;
    }
    
    public Text GetBonusRewardText()
    {
        return bonusRewardText;
    }

    public Text GetBonusRewardDescriptionText()
    {
        return bonusRewardDescriptionText;
    }

    public Image GetBonusCollectedImage()
    {
        return questCollectedImage;
    }

    public CanvasGroup GetInfoContainer()
    {
        return infoContainer;
    }

    public Button GetCollectBonusRewardButton()
    {
        return collectBonusRewardButton;
    }

    public CanvasGroup GetProgressContainer()
    {
        return progressContainer;
    }

    public void SetRewardText(string text)
    {
        // Uses the same plus-sign formatting as the quest rows, so callers pass the bare amount.
        bonusRewardText.text = "+" + text;
    }

    /// <summary>
    /// The goal is the number of active quests, so with 3 quests the bar is full at 3 completions.
    /// </summary>
    public void SetTotalQuests(int totalQuests)
    {
        progressViewHandler.DefineGoal(totalQuests);
    }

    /// <summary>
    /// Called once at load with the stored count, then again with the new running total for each
    /// quest completed while the screen is open. onAllQuestsComplete is passed through unchanged to
    /// the progress animation.
    /// </summary>
    public void SetTotalCompletedQuests(int totalCompletedQuests, TweenCallback onAllQuestsComplete)
    {
        progressViewHandler.AnimateProgress(totalCompletedQuests, onAllQuestsComplete);
    }
}
