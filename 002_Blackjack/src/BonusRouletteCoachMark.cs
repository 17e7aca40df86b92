/*
 * Defines the roulette-bonus coach marks. One is a single dimmed step on the store screen that
 * highlights one element and fills the roulette frequency into localized text. The other is a
 * two-step spin and stop explanation on the roulette screen. Only the roulette-screen flow writes
 * the PlayerPrefs key checked by ShouldDisplayCoachMark, so the store-screen hint shows again
 * until that flow has run.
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

public class BonusRouletteCoachMark : CoachMark
{
    private const string ROULETTE_BONUS_COACH_MARK_KEY = "ROULETTE_BONUS_COACH_MARK";

    public void ShowCoachMarkOnStoreScreen(Transform parentContainer, RectTransform featuredElement)
    {
        // This step sets no ScreenClickAction and no button input, so CoachMark.Update never
        // advances it; it stays until HideCoachMark or ExecuteNextCoachMarkStep is called on it.
        CoachMarkStep welcomeCoachMarkStep = new CoachMarkStep
        {
            DialogText = string.Format("tutorial.roulette.intro".Localize(), Wallet.Instance.Rewards.RouletteRewards.Frequency),
            DarkBackgroundEnabled = true,
            FeaturedElements = new RectTransform[] { featuredElement },
        };

        ShowCoachMark(parentContainer, new CoachMarkStep[]
        {
            welcomeCoachMarkStep,
        });
    }

    public CoachMark ShowCoachMarkOnRoulleteScreen(Transform parentContainer)
    {
        CoachMarkStep welcomeCoachMarkStep = new CoachMarkStep
        {
            DialogText = "tutorial.roulette.spin".Localize(),
        };
        CoachMarkStep explanationCoachMarkStep = new CoachMarkStep
        {
            DialogText = "tutorial.roulette.stop".Localize(),
        };

        // Neither step has a click action, so advancing from spin to stop depends on the caller,
        // which is why the instance is returned.
        ShowCoachMark(parentContainer, new CoachMarkStep[]
        {
            welcomeCoachMarkStep,
            explanationCoachMarkStep,
        });

        // The flag is stored as soon as the flow starts, not when it finishes, so leaving early
        // still counts as shown.
        SaveCoachMarkShown();

        return this;
    }

    public static bool ShouldDisplayCoachMark()
    {
        return !PlayerPrefs.HasKey(ROULETTE_BONUS_COACH_MARK_KEY);
    }

    void SaveCoachMarkShown()
    {
        PlayerPrefs.SetInt(ROULETTE_BONUS_COACH_MARK_KEY, 1);
        PlayerPrefs.Save();
    }
}
