/*
 * Tweens the parts of one quest list row, each fetched from the QuestListItemViewHandler given to
 * the constructor. Each public method starts its own DOTween animation on one element. Where a
 * method takes a callback, it runs when that animation completes. Beyond the handler, the class
 * keeps only a shared 0.25 s duration.
 */
using DG.Tweening;
using UnityEngine;

public class DailyQuestListItemAnimation
{
    private QuestListItemViewHandler questListItemViewHandler;
    private float animationDuration = 0.25f;
        
    public DailyQuestListItemAnimation( QuestListItemViewHandler questListItemViewHandler )
    {
        this.questListItemViewHandler = questListItemViewHandler;
    }

    public void StartQuestProgressAnimation( int currentSteps, int stepsToComplete, TweenCallback onComplete = null )
    {
        // Float division gives the fill fraction, so 3 of 4 steps is 0.75. The fill always
        // restarts from 0 and runs linearly over twice the base duration.
        float targetProgress = (float)currentSteps/(float)stepsToComplete;

        float progress = 0;
        var progressTweener = DOTween.To(() => progress, x => progress = x, targetProgress, animationDuration * 2);

        progressTweener.SetEase(Ease.Linear);
        progressTweener.OnUpdate(() =>
        {
            // The step counter rounds up, so at progress 0.3 of 4 steps it shows 2, and it reaches
            // the real count as the tween ends.
            float stepsToShow = Mathf.CeilToInt(progress * stepsToComplete);
            questListItemViewHandler.SetProgress(stepsToShow.ToString(), stepsToComplete.ToString(), progress);
        });
        progressTweener.OnComplete(onComplete);
    }

    public void StartSkipButtonEnableAnimation( bool enabled, TweenCallback onComplete = null )
    {
        var skipQuestButton = questListItemViewHandler.GetSkipQuestButton();
        // Does nothing, and does not call onComplete, when the button is already in the wanted
        // state. During the tween the button is shown but not clickable.
        if( skipQuestButton.gameObject.activeSelf != enabled )
        {
            skipQuestButton.interactable = false;
            skipQuestButton.gameObject.SetActive(true);

            // Scale is reset to 1 first, so enabling holds full size for the duration while
            // disabling shrinks from 1 to 0. Active state and interactable take their final values
            // on completion.
            skipQuestButton.transform.localScale = Vector3.one;
            skipQuestButton.transform.DOScale(enabled ? 1 : 0, animationDuration).OnComplete(() =>
            {
                skipQuestButton.interactable = enabled;
                skipQuestButton.gameObject.SetActive(enabled);

                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
    }

    public void StartCollectRewardButtonEnableAnimation( bool enabled, TweenCallback onComplete = null )
    {
        // Unlike the skip button, this runs whatever the button's current state.
        var collectRewardButton = questListItemViewHandler.GetCollectRewardButton();

        collectRewardButton.interactable = false;
        collectRewardButton.gameObject.SetActive(true);

        collectRewardButton.transform.localScale = Vector3.one;
        collectRewardButton.transform.DOScale(enabled ? 1 : 0, animationDuration).OnComplete(() =>
        {
            collectRewardButton.interactable = enabled;
            collectRewardButton.gameObject.SetActive(enabled);

            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    public void StartRewardTextsFadeAnimation( bool enabled, TweenCallback onComplete = null )
    {
        float endAlpha = enabled ? 1 : 0;

        questListItemViewHandler.GetRewardText().DOFade(endAlpha, animationDuration);
        // Both fades last the same time; the callback is attached to the description fade.
        questListItemViewHandler.GetRewardDescriptionText().DOFade( endAlpha, animationDuration ).OnComplete( onComplete );
    }

    public void StartQuestCollectedAnimation()
    {
        questListItemViewHandler.GetQuestCollectedImage().DOFillAmount( 1, animationDuration );
    }

    public void StartQuestInfoFadeoutAnimation()
    {
        questListItemViewHandler.GetQuestInfoContainer().DOFade(0.5f, animationDuration );
    }
}
