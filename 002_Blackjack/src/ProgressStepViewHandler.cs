/*
 * Shows or hides one progress-step image. It does so either at once, by toggling the image and
 * setting its scale to 1 or 0, or by passing it to a new DailyQuestsCompletionBonusAnimation with
 * the target state and an optional callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressStepViewHandler : MonoBehaviour
{
    [SerializeField]
    private Image progressStepImage;

    public ProgressStepViewHandler() { }

    public void SetEnable(bool enabled)
    {
        progressStepImage.gameObject.SetActive(enabled);
        progressStepImage.transform.localScale = (enabled ? 1 : 0) * Vector3.one;
    }

    public void AnimateEnable(bool enabled, DG.Tweening.TweenCallback onComplete = null)
    {
        DailyQuestsCompletionBonusAnimation anim = new DailyQuestsCompletionBonusAnimation();
        anim.StartProgressStepEnableAnimation(progressStepImage, enabled, onComplete);
    }
}
