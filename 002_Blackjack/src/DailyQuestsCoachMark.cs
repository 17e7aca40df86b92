/*
 * Shows the daily-quests coach marks. A single intro step highlights one element; the full
 * tutorial is five tap-through steps covering the quest list, progress bars, completion bonus and
 * remaining time, with tracking events sent at its start and end. Each tap sets
 * currentTutorialStep before advancing, and callers can read it through GetCurrentTutorialStep.
 * Separate PlayerPrefs keys record whether the intro and the tutorial have been shown.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Blackjack.Player;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections.Generic;
using Manifesto.Audio;
using UnityEngine.Events;
using System.Collections.Generic;
using Blackjack.Configuration;
using Blackjack.Menu.UI;
using Blackjack.Game.Tutorial;

/// <summary>
/// UI anchors and containers supplied by the quests screen for the tutorial to highlight or to
/// position the character.
/// </summary>
public class DailyQuestsCoachMarkData
{
    public Transform QuestsCompletionBonusTopAnchorPoint;
    public RectTransform QuestsContainer;
    public RectTransform[] QuestProgressBars;
    public RectTransform[] QuestSkipButtons;
    public RectTransform RemainingTimeContainer;
    public RectTransform QuestsCompletionBonusContainer;
}

public class DailyQuestsCoachMark : CoachMark
{
    private const string DAILY_QUESTS_COACH_MARK_KEY = "DAILY_QUESTS_COACH_MARK";
    private const string DAILY_QUESTS_INTRO_COACH_MARK_KEY = "DAILY_QUESTS_INTRO_COACH_MARK";

    /// <summary>
    /// Starts at 2 and is set to 3, 4, 5 and 7 by the tutorial's screen-tap actions below.
    /// </summary>
    int currentTutorialStep = 2;

    /// <summary>
    /// The only step has a screen-tap action, so one tap runs past it and the coach mark hides and
    /// destroys itself. The shown flag is saved immediately.
    /// </summary>
    public void ShowIntroCoachMark(Transform parentContainer, RectTransform featuredElement)
    {
        CoachMarkStep introCoachMarkStep = new CoachMarkStep
        {
            DialogText = "popup.daily.mission.news.message".Localize(),
            HasButtonInput = true,
            DarkBackgroundEnabled = true,
            FeaturedElements = new RectTransform[] { featuredElement },
            ScreenClickAction = () =>
            {
                ExecuteNextCoachMarkStep();
            },
        };

        ShowCoachMark(parentContainer, new CoachMarkStep[]
        {
            introCoachMarkStep,
        });

        SaveIntroCoachMarkShown();
    }

    /// <summary>
    /// The start event includes the wallet balance; the end event is sent only when the player taps
    /// through the last step.
    /// </summary>
    public void ShowCoachMark(Transform parentContainer, string screenName, DailyQuestsCoachMarkData coachMarkData)
    {
        TrackingManager.SendDailyQuestTutorialEvent("tutorial_daily_missions_start", screenName, Wallet.Instance.Balance);

        List<CoachMarkStep> steps = new List<CoachMarkStep>();

        // The confirm button shows text but has no ConfirmButtonClickAction; advancing comes from
        // the screen-tap action, which a tap on the button also triggers through Update.
        CoachMarkStep startTutorialCoachMarkStep = new CoachMarkStep
        {
            DialogText = "tutorial.daily.mission.start".Localize(),
            HasButtonInput = true,
            DarkBackgroundEnabled = true,
            BlinkingConfirmTextEnabled = true,
            ConfirmButtonText = "tutorial.daily.mission.continue".Localize(),
            ScreenClickAction = () =>
            {
                currentTutorialStep = 3;
                ExecuteNextCoachMarkStep();
            },
        };
        steps.Add(startTutorialCoachMarkStep);

        CoachMarkStep questsCoachMarkStep = new CoachMarkStep
        {
            DialogText = "tutorial.daily.mission.message1".Localize(),
            HasButtonInput = true,
            DarkBackgroundEnabled = true,
            FeaturedElements = new RectTransform[] { coachMarkData.QuestsContainer },
            FeaturedElementsRaycastEnabled = false,
            BlinkingConfirmTextEnabled = true,
            ConfirmButtonText = "tutorial.daily.mission.continue".Localize(),
            ScreenClickAction = () =>
            {
                currentTutorialStep = 4;
                ExecuteNextCoachMarkStep();
            },
        };
        steps.Add(questsCoachMarkStep);

        // The whole array of progress bars is highlighted together in one step.
        CoachMarkStep questsProgressionBarsCoachMarkStep = new CoachMarkStep
        {
            DialogText = "tutorial.daily.mission.message2".Localize(),
            HasButtonInput = true,
            DarkBackgroundEnabled = true,
            FeaturedElements = coachMarkData.QuestProgressBars,
            BlinkingConfirmTextEnabled = true,
            ConfirmButtonText = "tutorial.daily.mission.continue".Localize(),
            ScreenClickAction = () =>
            {
                currentTutorialStep = 5;
                ExecuteNextCoachMarkStep();
            },
        };
        steps.Add(questsProgressionBarsCoachMarkStep);

        // Moves the character to the bonus anchor and hides it toward the left. The next step sets
        // no CustomPosition, so the character stays at this anchor for the remaining-time step.
        CoachMarkStep questsCompletionBonusCoachMarkStep = new CoachMarkStep
        {
            DialogText = "tutorial.daily.mission.message4".Localize(),
            HasButtonInput = true,
            DarkBackgroundEnabled = true,
            CustomPosition = coachMarkData.QuestsCompletionBonusTopAnchorPoint,
            CustomCharacterHiddenDirection = Vector2.left,
            FeaturedElements = new RectTransform[] { coachMarkData.QuestsCompletionBonusContainer },
            BlinkingConfirmTextEnabled = true,
            ConfirmButtonText = "tutorial.daily.mission.continue".Localize(),
            ScreenClickAction = () =>
            {
                currentTutorialStep = 7;
                ExecuteNextCoachMarkStep();
            },
        };
        steps.Add(questsCompletionBonusCoachMarkStep);

        CoachMarkStep remainingTimeCoachMarkStep = new CoachMarkStep
        {
            DialogText = "tutorial.daily.mission.message5".Localize(),
            HasButtonInput = true,
            DarkBackgroundEnabled = true,
            FeaturedElements = new RectTransform[] { coachMarkData.RemainingTimeContainer },
            BlinkingConfirmTextEnabled = true,
            ConfirmButtonText = "tutorial.daily.mission.end".Localize(),
            ScreenClickAction = () =>
            {
                // The end event is sent from the last step's tap, so leaving the tutorial before
                // that sends no end event.
                TrackingManager.SendDailyQuestTutorialEvent("tutorial_daily_missions_end", screenName);
                ExecuteNextCoachMarkStep();
            },
        };
        steps.Add(remainingTimeCoachMarkStep);

        ShowCoachMark(parentContainer, steps.ToArray());

        // Saved when the tutorial starts, so it counts as shown even if it is not finished.
        SaveCoachMarkShown();
    }

    /// <summary>
    /// Meaningful only on the instance that ran ShowCoachMark; otherwise it stays at 2.
    /// </summary>
    public int GetCurrentTutorialStep()
    {
        return currentTutorialStep;
    }

    public bool HasIntroCoachMarkShown()
    {
        return PlayerPrefs.HasKey(DAILY_QUESTS_INTRO_COACH_MARK_KEY);
    }

    public bool HasCoachMarkShown()
    {
        return PlayerPrefs.HasKey(DAILY_QUESTS_COACH_MARK_KEY);
    }

    void SaveIntroCoachMarkShown()
    {
        PlayerPrefs.SetInt(DAILY_QUESTS_INTRO_COACH_MARK_KEY, 1);
        PlayerPrefs.Save();
    }

    void SaveCoachMarkShown()
    {
        PlayerPrefs.SetInt(DAILY_QUESTS_COACH_MARK_KEY, 1);
        PlayerPrefs.Save();
    }
}
