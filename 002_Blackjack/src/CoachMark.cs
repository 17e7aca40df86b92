/*
 * Base MonoBehaviour that plays a sequence of CoachMarkSteps using DOTween animations: a dark
 * overlay fade, a character sliding in and out, a dialog balloon scaling, and highlighting through
 * FeatureElementsUtils. ShowCoachMark reparents the object and runs step 0. The step's callbacks
 * then decide when to call ExecuteNextCoachMarkStep; these are the confirm and deny buttons, which
 * are wired to the public click methods, and screen taps, which Update polls. Running past the
 * last step hides the coach mark and destroys its GameObject. userInputEnabled blocks screen taps
 * until the current step's overlay fade has finished.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Blackjack.Player;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Manifesto.Audio;
using UnityEngine.Events;
using Blackjack.Configuration;
using Blackjack.Menu.UI;
using Blackjack.Game.Tutorial;

public class CoachMark : MonoBehaviour
{
    [SerializeField]
    Image darkBackgroundImage;

    [SerializeField]
    Image characterImage;

    [SerializeField]
    Image dialogBalloonImage;

    [SerializeField]
    Transform coachMarkContainer;

    [SerializeField]
    TextMeshProUGUI dialogText;

    [SerializeField]
    Text confirmText;

    [SerializeField]
    Text denyText;

    [SerializeField]
    GameObject yesNoInputContainer;

    /// <summary>
    /// Set once by ShowCoachMark; currentStepIndex only moves forward through it.
    /// </summary>
    CoachMarkStep[] coachMarkSteps;

    int currentStepIndex = 0;

    /// <summary>
    /// The anchored offset where the character rests off-screen; anchored position zero is its
    /// visible spot.
    /// </summary>
    Vector2 currentCharacterHiddenPosition;
    FeatureElementsUtils featureElementsUtils = new FeatureElementsUtils();
    /// <summary>
    /// Cleared when a step starts and set again when that step's overlay fade completes.
    /// </summary>
    bool userInputEnabled = true;

    /// <summary>
    /// Only the first touch's Began phase counts as a tap. The step is looked up only after a tap
    /// while input is enabled, and only steps with a ScreenClickAction react.
    /// </summary>
    void Update()
    {
        bool screenTap = false;
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                screenTap = true;
            }
        }

        if (screenTap && userInputEnabled && GetCurrentCoachMarkStep().ScreenClickAction != null)
        {
            OnScreenClick();
        }
    }

    /// <summary>
    /// At least one step is required, because the first step sets the initial hidden direction.
    /// Passing false to SetParent keeps the local layout instead of the world position.
    /// </summary>
    public virtual void ShowCoachMark(Transform parentContainer, CoachMarkStep[] coachMarkSteps)
    {
        transform.SetParent(parentContainer, false);
        this.coachMarkSteps = coachMarkSteps;
        CalculateCharacterHiddenPosition(this.coachMarkSteps[0]);
        ExecuteCurrentCoachMarkStep();
    }

    /// <summary>
    /// The overlay fade and the character hide run at the same time. The caller's callback runs
    /// after the character is hidden and before the object is destroyed.
    /// </summary>
    public virtual void HideCoachMark(TweenCallback onComplete = null)
    {
        FadeDarkBackground(0f);
        HideCharacter(delegate
        {
            if (onComplete != null)
            {
                onComplete();
            }
            Destroy(gameObject);
        });
    }

    public void OnConfirmButtonClick()
    {
        Action confirmButtonClickAction = GetCurrentCoachMarkStep().ConfirmButtonClickAction;
        if (confirmButtonClickAction != null)
        {
            confirmButtonClickAction();
        }
    }

    public void OnDenyButtonClick()
    {
        Action denyButtonClickAction = GetCurrentCoachMarkStep().DenyButtonClickAction;
        if (denyButtonClickAction != null)
        {
            denyButtonClickAction();
        }
    }

    public void OnScreenClick()
    {
        Action screenClickAction = GetCurrentCoachMarkStep().ScreenClickAction;
        if (screenClickAction != null)
        {
            screenClickAction();
        }
    }

    /// <summary>
    /// Clears the previous step's highlights before the index moves on.
    /// </summary>
    public void ExecuteNextCoachMarkStep(TweenCallback onComplete = null)
    {
        featureElementsUtils.RemoveFeaturedElements();
        currentStepIndex++;
        ExecuteCurrentCoachMarkStep(onComplete);
    }

    /// <summary>
    /// onComplete is chained after re-enabling input, so callers run once the overlay fade has
    /// finished, about 0.3 s after the step starts.
    /// </summary>
    public void ExecuteCurrentCoachMarkStep(TweenCallback onComplete = null)
    {
        userInputEnabled = false;
        TweenCallback onCompleteCallback = delegate
        {
            userInputEnabled = true;
            if (onComplete != null)
            {
                onComplete();
            }
        };

        bool hasStep = currentStepIndex < (coachMarkSteps.Length);
        if (hasStep)
        {
            CoachMarkStep currentStep = GetCurrentCoachMarkStep();

            if (yesNoInputContainer != null)
            {
                yesNoInputContainer.SetActive(currentStep.HasButtonInput);
            }

            if (currentStep.DarkBackgroundEnabled)
            {
                // Dimmed steps fade the overlay to 0.8 alpha; other steps fade it out.
                FadeDarkBackground(0.8f, onCompleteCallback);
            }
            else
            {
                FadeDarkBackground(0f, onCompleteCallback);
            }

            // Highlighting is deferred until the character and balloon animations reach it, so
            // elements are featured only after the step's visuals have settled.
            TweenCallback featureElementsAction = delegate
            {
                featureElementsUtils.FeatureElements(currentStep.FeaturedElementsRaycastEnabled, currentStep.FeaturedElements);
            };

            if (currentStep.CharacterEnabled)
            {
                // Moving to a new anchor happens in three stages: hide at the old spot, move the
                // container and recompute the hidden offset for this step's direction, then slide
                // in. Steps without CustomPosition leave the container wherever an earlier step
                // put it.
                if (currentStep.CustomPosition != null && currentStep.CustomPosition.position != coachMarkContainer.position)
                {
                    TweenCallback setCharacterPositionCallback = delegate
                    {
                        coachMarkContainer.position = currentStep.CustomPosition.position;
                        CalculateCharacterHiddenPosition(currentStep);

                        characterImage.rectTransform.anchoredPosition = Vector2.zero;
                        characterImage.rectTransform.anchoredPosition = currentCharacterHiddenPosition;

                        ShowCharacter(currentStep, featureElementsAction);
                    };
                    HideCharacter(setCharacterPositionCallback);
                }
                else
                {
                    ShowCharacter(currentStep, delegate
                    {
                        AnimateDialogBalloon(1f);
                        featureElementsAction();
                    });
                }
            }
            else
            {
                // Without the character, the balloon text is swapped first and the elements are
                // featured only after the character has been hidden.
                UpdateBalloon(currentStep, delegate
                {
                    HideCharacter(featureElementsAction);
                });
            }
        }
        else
        {
            // Past the last step the coach mark hides itself; the wrapped callback runs before the
            // GameObject is destroyed.
            HideCoachMark(onCompleteCallback);
        }
    }

    /// <summary>
    /// Multiplies the character's size by the step's direction. A 300x400 image with Vector2.down
    /// gives (0, -400), one full height below rest; with Vector2.left it gives (-300, 0).
    /// </summary>
    void CalculateCharacterHiddenPosition(CoachMarkStep currentStep)
    {
        currentCharacterHiddenPosition = characterImage.rectTransform.sizeDelta;
        currentCharacterHiddenPosition.x *= currentStep.CustomCharacterHiddenDirection.x;
        currentCharacterHiddenPosition.y *= currentStep.CustomCharacterHiddenDirection.y;
    }

    CoachMarkStep GetCurrentCoachMarkStep()
    {
        return coachMarkSteps[currentStepIndex];
    }

    /// <summary>
    /// The overlay's active state is updated only when the fade ends: it is turned off at alpha 0
    /// and on for any other value.
    /// </summary>
    void FadeDarkBackground(float endAlphaValue, TweenCallback onComplete = null)
    {
        Tweener fadeTween = darkBackgroundImage.DOFade(endAlphaValue, 0.3f);
        fadeTween.OnComplete(delegate
        {
            darkBackgroundImage.gameObject.SetActive(endAlphaValue == 0 ? false : true);
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    void ShowCharacter(CoachMarkStep currentStep, TweenCallback onComplete = null)
    {
        characterImage.rectTransform.DOAnchorPos(Vector2.zero, 0.3f, false).OnComplete(delegate
        {
            UpdateBalloon(currentStep, onComplete);
        });
    }

    /// <summary>
    /// The target is captured when the call is made, so recalculating the hidden position later (as
    /// the custom-position path does) does not change this tween.
    /// </summary>
    void HideCharacter(TweenCallback onComplete = null)
    {
        Vector2 hiddenPosition = currentCharacterHiddenPosition;
        AnimateDialogBalloon(0f, delegate
        {
            characterImage.rectTransform.DOAnchorPos(hiddenPosition, 0.3f, false).OnComplete(onComplete);
        });
    }

    void AnimateDialogBalloon(float endScaleValue, TweenCallback onComplete = null)
    {
        Tweener openCoachMarkTweener = dialogBalloonImage.transform.DOScale(endScaleValue, 0.15f);
        openCoachMarkTweener.OnComplete(onComplete);
    }

    /// <summary>
    /// Shrinks the balloon, swaps the text and buttons while it is hidden, then grows it.
    /// onComplete runs as the grow starts, not when it finishes.
    /// </summary>
    void UpdateBalloon(CoachMarkStep currentStep, TweenCallback onComplete = null)
    {
        AnimateDialogBalloon(0f, delegate
        {
            SetDialogText(currentStep.DialogText);
            SetDialogButtons(currentStep);
            AnimateDialogBalloon(1f);

            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    void SetDialogButtons(CoachMarkStep currentStep)
    {
        if (confirmText != null)
        {
            // Kills any earlier blink first, so consecutive blinking steps do not stack endless
            // loops on the same text.
            if (DOTween.IsTweening(confirmText))
            {
                DOTween.Kill(confirmText);
            }

            if (currentStep.BlinkingConfirmTextEnabled)
            {
                Color alphaColor = confirmText.color;
                alphaColor.a = 0f;
                confirmText.color = alphaColor;
                // Loops forever, fading alpha 0 to 1 and back over 0.6 s in each direction, until
                // the next step kills it.
                confirmText.DOFade(1, 0.6f).SetLoops(-1, LoopType.Yoyo);
            }

            SetConfirmButtonText(currentStep.ConfirmButtonText);
        }

        if (denyText != null)
        {
            SetDenyButtonText(currentStep.DenyButtonText);
        }
    }

    void SetDialogText(string newText)
    {
        dialogText.text = newText;
    }

    void SetConfirmButtonText(string newText)
    {
        confirmText.text = newText;
    }

    void SetDenyButtonText(string newText)
    {
        denyText.text = newText;
    }
}
