/*
 * Plays the daily bonus collect sequence on a popup whose bonus image and texts start as copies of
 * other on-screen elements. Awake records the popup's own positions and font sizes as end values.
 * StartAnimation copies sprite, text, font size and position from the supplied elements, then
 * tweens the copies back to the recorded layout while darkening the background. Next, a timer
 * tween hides the bonus image and starts the chip explosion, and the popup grows and fades out.
 * The caller's callback runs when the fade ends.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusAnimation : MonoBehaviour
{
    [Range( 0, 1 )]
    [SerializeField] private float darkBackgroundAlpha;

    [SerializeField] private ChipExplosionAnimation chipExplosionAnimation;

    [Header("Animated Elements")]
    [SerializeField] private Image darkBackground;
    [SerializeField] private CanvasGroup popupCanvasGroup;
    [SerializeField] private Image bonusImage;
    [SerializeField] private TextMeshProUGUI bonusText;
    [SerializeField] private TextMeshProUGUI bonusDescriptionText;
    [SerializeField] private Image bonusCollectedImage;
    [SerializeField] private Button collectBonusButton;

    [Header("Animation Spots")]
    [SerializeField] private Transform bonusCollectedImageSpot;

    private const float showBonusAnimationDuration = 0.2f;
    private const float baseAnimationDuration = 0.3f;
    private const float finalBonusImageScale = 1.3f;
    private const float finalBonusScale = 1.5f;

    private Vector3 finalBonusImagePosition;
    private Vector3 finalBonusTextPosition;
    private Vector3 finalBonusDescriptionTextPosition;
    private float finalBonusTextFontSize;
    private float finalBonusDescriptionTextFontSize;

    /// <summary>
    /// These values are read before SetupAnimatedElements overwrites them; they are the targets
    /// that ShowBonusAnimation tweens back to.
    /// </summary>
    private void Awake()
    {
        finalBonusImagePosition = bonusImage.transform.position;
        finalBonusTextPosition = bonusText.transform.position;
        finalBonusDescriptionTextPosition = bonusDescriptionText.transform.position;
        finalBonusTextFontSize = bonusText.fontSize;
        finalBonusDescriptionTextFontSize = bonusDescriptionText.fontSize;
    }

    public void StartAnimation(DailyBonusAnimationData animationData, TweenCallback onComplete)
    {
        SetupAnimatedElements(animationData);

        darkBackground.DOFade(darkBackgroundAlpha, baseAnimationDuration);

        collectBonusButton.transform.DOScale(0, baseAnimationDuration);
        bonusCollectedImage.transform.DOScale(1, baseAnimationDuration);
        bonusCollectedImage.transform.DOMove(bonusCollectedImageSpot.position, baseAnimationDuration);

        ShowBonusAnimation(animationData, () =>
        {
            // A throwaway float tweened from 0 to 10 over 0.45 s serves only as a timer for hiding
            // the image and starting the explosion.
            float temporaryNumber = 0;
            var tweener = DOTween.To(() => temporaryNumber, x => temporaryNumber = x, 10, 0.25f + 0.2f);
            tweener.OnComplete(() =>
            {
                bonusImage.enabled = false;
                chipExplosionAnimation.StartAnimation();
            });
            // The scale is set to run over 3.6 s, but it is killed when the fade ends 1.5 s after
            // this point (0.3 s delay plus 1.2 s). The popup therefore stops partway through its
            // growth.
            var bonusScaleTweener = transform.DOScale(finalBonusScale, 0.3f * 12);
            popupCanvasGroup.DOFade(0, 1.2f).SetDelay(baseAnimationDuration).OnComplete(() =>
            {
                bonusScaleTweener.Kill();
                onComplete();
            });
        });
    }

    private void SetupAnimatedElements(DailyBonusAnimationData animationData)
    {
        gameObject.SetActive(true);

        bonusImage.sprite = animationData.BonusImage.sprite;
        bonusText.text = animationData.BonusText.text;
        bonusText.fontSize = animationData.BonusText.fontSize;
        bonusDescriptionText.text = animationData.BonusDescriptionText.text;
        bonusDescriptionText.fontSize = animationData.BonusDescriptionText.fontSize;

        // Copy positions
        bonusImage.transform.position = animationData.BonusImage.transform.position;
        bonusText.transform.position = animationData.BonusText.transform.position;
        bonusDescriptionText.transform.position = animationData.BonusDescriptionText.transform.position;

        // Makes the dark overlay catch pointer events, so UI beneath it cannot be clicked during
        // the sequence.
        darkBackground.raycastTarget = true;
    }

    private void ShowBonusAnimation(DailyBonusAnimationData animationData, TweenCallback onComplete)
    {
        // Font sizes restart at 0 and grow to the recorded sizes, replacing the sizes copied from
        // the source. A local float is tweened through a getter and setter and written to the text
        // on each update.
        float bonusTextFontSize = 0;
        var bonusTextFontSizeTweener = DOTween.To(() => bonusTextFontSize, x => bonusTextFontSize = x, finalBonusTextFontSize, showBonusAnimationDuration);
        bonusTextFontSizeTweener.OnUpdate(() => bonusText.fontSize = bonusTextFontSize);

        float bonusDescriptionTextFontSize = 0;
        var bonusDescriptionTextFontSizeTweener = DOTween.To(() => bonusDescriptionTextFontSize, x => bonusDescriptionTextFontSize= x, finalBonusDescriptionTextFontSize, showBonusAnimationDuration);
        bonusDescriptionTextFontSizeTweener.OnUpdate(() => bonusDescriptionText.fontSize = bonusDescriptionTextFontSize);

        // Animation to center
        bonusImage.transform.DOScale(finalBonusImageScale, showBonusAnimationDuration);
        bonusImage.transform.DOMove(finalBonusImagePosition, showBonusAnimationDuration);
        bonusText.transform.DOMove(finalBonusTextPosition, showBonusAnimationDuration);
        // Only the last move carries the callback. All these tweens share the 0.2 s duration, so
        // they finish together.
        bonusDescriptionText.transform.DOMove(finalBonusDescriptionTextPosition, showBonusAnimationDuration).OnComplete(onComplete);
    }
}

/// <summary>
/// Holds the source elements whose sprite, text, font size and world position are copied into the
/// popup before it animates.
/// </summary>
public class DailyBonusAnimationData
{
    public Image BonusImage;
    public TextMeshProUGUI BonusText;
    public TextMeshProUGUI BonusDescriptionText;
}
