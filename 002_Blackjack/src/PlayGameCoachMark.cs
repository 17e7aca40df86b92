/*
 * Shows a single dimmed coach mark that highlights the play button of the game mode currently
 * selected in the lobby. Whether it appears depends on the general tutorial's seen flag, not on a
 * key of its own.
 */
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

public class PlayGameCoachMark : CoachMark
{
    private bool isCoachMarkOpen;

    public bool IsCoachMarkOpen
    {
        get { return isCoachMarkOpen; }
    }

    /// <summary>
    /// The step has no ScreenClickAction or button input, so taps do not dismiss it; it stays until
    /// it is hidden or advanced from outside.
    /// </summary>
    public void ShowCoachMark(Transform parentContainer, GameModeSelector gameModeSelector)
    {
        GameModeView gameModeView = gameModeSelector.GetCurrentGameModeView();
        RectTransform playGameButton = gameModeView.SelectModeButton.transform as RectTransform;

        CoachMarkStep welcomeCoachMarkStep = new CoachMarkStep
        {
            DialogText = "tutorial.start.lobby".Localize(),
            DarkBackgroundEnabled = true,
            FeaturedElements = new RectTransform[] { playGameButton },
        };

        ShowCoachMark(parentContainer, new CoachMarkStep[]
        {
            welcomeCoachMarkStep,
        });
    }

    /// <summary>
    /// Nothing in this class sets the flag it reads, so it keeps returning true until the tutorial
    /// itself records that it was seen.
    /// </summary>
    public static bool ShouldDisplayCoachMark()
    {
        return !TutorialController.HasSeenTutorial();
    }
}
