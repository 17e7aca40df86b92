/*
 * Tweens parts of the quest completion bonus panel through a QuestsCompletionBonusViewHandler,
 * with a shared 0.25 s duration. The progress step and collect button methods skip the work if the
 * object is already in the wanted state. Otherwise they first activate the object so the tween is
 * visible, then set its final active state when the tween ends. The fade and fill methods simply
 * tween their elements.
 */
using DG.Tweening;
using UnityEngine.UI;

public class DailyQuestsCompletionBonusAnimation
{
    private QuestsCompletionBonusViewHandler questCompletionViewHandler;
    private float animationDuration = 0.25f;

    /// <summary>
    /// Leaves the handler null. StartProgressStepEnableAnimation is the one method that does not
    /// read it, since it takes its image as an argument.
    /// </summary>
    public DailyQuestsCompletionBonusAnimation()
    {

    }

    public DailyQuestsCompletionBonusAnimation(QuestsCompletionBonusViewHandler questCompletionViewHandler)
    {
        this.questCompletionViewHandler = questCompletionViewHandler;
    }

    public void StartProgressStepEnableAnimation( Image progressStepImage, bool enabled, TweenCallback onComplete = null)
    {
        if( progressStepImage.gameObject.activeSelf != enabled )
        {
            progressStepImage.gameObject.SetActive(true);

            TweenCallback onAnimationComplete = () =>
            {
                progressStepImage.gameObject.SetActive( enabled );
                if( onComplete != null )
                {
                    onComplete();
                }
            };

            // Enabling takes 0.75 s: the step grows to 1 in 0.25 s, then pulses to 1.5 and back in
            // two 0.25 s yoyo loops. Disabling just shrinks it to 0 in 0.25 s.
            progressStepImage.transform.DOScale(enabled ? 1 : 0, animationDuration).SetEase( Ease.Linear )
                .OnComplete(() =>
                {
                    if (enabled)
                    {
                        progressStepImage.transform.DOScale(1.5f, animationDuration).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnComplete(onAnimationComplete);
                    }
                    else
                    {
                        onAnimationComplete(); // Play callback immediately if shrink was animated in this case
                    }
                });
            
        }
    }

    public void StartProgressContainerFadeAnimation( bool enabled )
    {
        questCompletionViewHandler.GetProgressContainer().DOFade(enabled ? 1 : 0, animationDuration);
    }

    public void StartCollectRewardButtonEnableAnimation( bool enabled )
    {
        var collectRewardButton = questCompletionViewHandler.GetCollectBonusRewardButton();

        if( collectRewardButton.gameObject.activeSelf != enabled )
        {
            collectRewardButton.gameObject.SetActive(true);
            // Scale is not reset first, so the tween starts from wherever the button was left. The
            // active flag is set only when the tween completes.
            collectRewardButton.transform.DOScale(enabled ? 1 : 0, animationDuration).OnComplete(() => collectRewardButton.gameObject.SetActive(enabled));
        }
    }

    public void StartTextsFadeAnimation( bool enabled, TweenCallback onComplete = null )
    {
        float endAlpha = enabled ? 1 : 0;

        questCompletionViewHandler.GetBonusRewardText().DOFade(endAlpha, animationDuration);
        // The callback fires on the description text's fade; both fades last the same time.
        questCompletionViewHandler.GetBonusRewardDescriptionText().DOFade(endAlpha, animationDuration).OnComplete(onComplete);
    }

    public void StartBonusCollectedAnimation()
    {
        questCompletionViewHandler.GetBonusCollectedImage().DOFillAmount(1, animationDuration);
    }

    public void StartBonusInfoFadeoutAnimation()
    {
        questCompletionViewHandler.GetBonusTitle().DOFade(0.5f, animationDuration);
        questCompletionViewHandler.GetInfoContainer().DOFade(0.5f, animationDuration);
    }
}
