/*
 * Drives one quest row: SetQuest fills the view from a Quest and picks the row's starting state,
 * and the button handlers call the listeners that the screen assigned before SetQuest. The
 * animation object is built in Awake from ViewHandler, so ViewHandler must be set on the prefab.
 * Instantiate runs Awake on an active prefab, so this happens before SetQuest.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Quest list item events
/// Variables:
/// Collect reward callback (TweenCallback): collect reward effective callback
/// Skip callback (TweenCallback): Skip quest effective callback
/// </summary>
public class QuestListItemEvents : MonoBehaviour
{
    [SerializeField] private DailyQuestImagesDatabase dailyQuestImagesDatabase;
    public TweenCallback SkipQuestListener;
    public TweenCallback CollectQuestRewardListener;
    public QuestListItemViewHandler ViewHandler;
    
    private Quest quest;
    private DailyQuestListItemAnimation dailyQuestAnimation;

    private void Awake()
    {
        dailyQuestAnimation = new DailyQuestListItemAnimation(ViewHandler);
    }

    public void SetQuest(Quest quest, bool canSkipQuest)
    {
        this.quest = quest;

        ViewHandler.SetQuestIcon(dailyQuestImagesDatabase.GetImageByName(this.quest.IconName));
        ViewHandler.SetTitleText(this.quest.Title);
        ViewHandler.SetDescriptionText(this.quest.Description);
        ViewHandler.SetRewardText(this.quest.Reward.ToString());

        // Starting states: a collected quest shows its collected look, and a completed one offers
        // collect. An unfinished one offers skip only if the screen allows skipping.
        if (this.quest.HasRewardCollected())
        {
            dailyQuestAnimation.StartQuestInfoFadeoutAnimation();
            dailyQuestAnimation.StartQuestCollectedAnimation();
        }
        else
        {
            dailyQuestAnimation.StartRewardTextsFadeAnimation(true);
            if (this.quest.IsCompleted())
            {
                dailyQuestAnimation.StartCollectRewardButtonEnableAnimation(true);
            }
            else if (canSkipQuest)
            {
                SetSkipButtonEnable(true);
            }
        }
        // Progress animates in every state, for example 2 of 5 steps.
        dailyQuestAnimation.StartQuestProgressAnimation(this.quest.CurrentSteps, this.quest.StepsToComplete);
    }

    public void OnRewardCollectButtonClick()
    {
        // The reward is credited through the listener before the row animates to its collected
        // look.
        CollectQuestRewardListener();
        dailyQuestAnimation.StartCollectRewardButtonEnableAnimation(false);
        dailyQuestAnimation.StartRewardTextsFadeAnimation(false, () =>
        {
            dailyQuestAnimation.StartQuestInfoFadeoutAnimation();
            dailyQuestAnimation.StartQuestCollectedAnimation();
        });
    }

    public void OnSkipQuestButtonClick()
    {
        SkipQuestListener();
    }

    public void OnQuestSkipSuccessfully()
    {
        // A skip fills the bar to its goal, for example 5 of 5, and offers the collect button once
        // that animation ends.
        dailyQuestAnimation.StartQuestProgressAnimation(quest.StepsToComplete, quest.StepsToComplete, () =>
        {
            dailyQuestAnimation.StartCollectRewardButtonEnableAnimation(true);
        } );
    }

    public void SetSkipButtonInteractable(bool interactable)
    {
        ViewHandler.SetSkipQuestButtonInteractable(interactable);
    }

    public void SetSkipButtonEnable(bool enabled, TweenCallback onComplete = null)
    {
        dailyQuestAnimation.StartSkipButtonEnableAnimation(enabled, onComplete);
    }
}
