/*
 * Switches the roulette button between spin, stop and disabled looks by setting its sprite and
 * label text and by starting or halting a pulsing size tween. Awake records the button's authored
 * size first, because both animation methods reset to it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class SpinButttonAnimation : MonoBehaviour
{
    [SerializeField] UnityEngine.UI.Image rouletteButton;

    [SerializeField] Sprite spinButtonSprite;
    [SerializeField] Sprite stopButtonSprite;
    [SerializeField] Sprite disableButtonSprite;

    [SerializeField] TextMeshProUGUI spinButtonText;

    [SerializeField] string spinLocalizedText;
    [SerializeField] string stopLocalizedText;

    [Header("Animation Settings:")]
    [SerializeField] float animationDuration;
    [SerializeField] Vector2 buttonMaxSize;

    private Vector2 buttonStartSize;

    private void Awake()
    {
        buttonStartSize = rouletteButton.rectTransform.sizeDelta;

        SetSpinButtonState(SpinButtonState.Spin);
    }
    
    public void SetSpinButtonState(SpinButtonState state)
    {
        switch (state)
        {
            case SpinButtonState.Spin:
                rouletteButton.sprite = spinButtonSprite;
                spinButtonText.text = spinLocalizedText.Localize();
                PlayAnimation();
                break;

            case SpinButtonState.Stop:
                rouletteButton.sprite = stopButtonSprite;
                spinButtonText.text = stopLocalizedText.Localize();
                PlayAnimation();
                break;

            case SpinButtonState.Disable:
                rouletteButton.sprite = disableButtonSprite;
                // The disabled state shows no label and a still button at its base size.
                spinButtonText.text = string.Empty;
                StopAnimation();
                break;

            default:
                break;
        }
    }

    private void PlayAnimation()
    {
        // Kills the previous pulse and resets the size, so every state change starts pulsing from
        // the same base size rather than from mid-tween.
        rouletteButton.rectTransform.DOKill();
        rouletteButton.rectTransform.sizeDelta = buttonStartSize;

        // Grows to buttonMaxSize with snapping to whole values, then yoyos back and forth forever.
        Tweener tween = rouletteButton.rectTransform.DOSizeDelta(buttonMaxSize, animationDuration, true);
        tween.SetLoops(-1, LoopType.Yoyo);
    }

    private void StopAnimation()
    {
        rouletteButton.rectTransform.DOKill();
        rouletteButton.rectTransform.sizeDelta = buttonStartSize;
    }
}
