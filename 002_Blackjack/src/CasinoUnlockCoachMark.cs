/*
 * Shows the "table unlocked" coach mark. The first step asks a yes/no question over a dimmed
 * screen. Yes runs the caller's confirm action and moves to an undimmed "play now" step that a
 * screen tap closes. No hides the coach mark and then runs the caller's deny action. PlayerPrefs
 * keys are written per casino index so each unlock prompt is tracked on its own.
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

/// <summary>
/// Caller-supplied input: which casino was unlocked, its localization key, and optional callbacks
/// for the yes and no buttons.
/// </summary>
public class UnlockedCasinoData
{
    public int UnlockedCasinoIndex;
    public string UnlockedCasinoName;
    public Action ConfirmButtonClickAction;
    public Action DenyButtonClickAction;
}

public class CasinoUnlockCoachMark : CoachMark
{
    /// <summary>
    /// The casino index is appended to this prefix, giving one key per casino.
    /// </summary>
    private const string CASINO_UNLOCK_COACH_MARK_KEY = "CASINO_UNLOCK_COACH_MARK_GAME_MODE_";

    private int unlockedCasinoIndex;

    public void ShowCoachMark(Transform parentContainer, UnlockedCasinoData unlockedCasinoData)
    {
        unlockedCasinoIndex = unlockedCasinoData.UnlockedCasinoIndex;

        CoachMarkStep casinoUnlockCoachMarkStep = new CoachMarkStep
        {
            DialogText = string.Format("popup.tableunlocked.message".Localize(), unlockedCasinoData.UnlockedCasinoName.Localize()),
            ConfirmButtonText = "popup.yes".Localize(),
            DenyButtonText = "popup.no".Localize(),
            HasButtonInput = true,
            DarkBackgroundEnabled = true,
            ConfirmButtonClickAction = () =>
            {
                // The caller's action runs before advancing, so its effects are in place when the
                // "play now" step appears.
                if (unlockedCasinoData.ConfirmButtonClickAction != null)
                {
                    unlockedCasinoData.ConfirmButtonClickAction();
                }
                ExecuteNextCoachMarkStep();
            },
            DenyButtonClickAction = () =>
            {
                // The deny callback is deferred until the hide animation finishes; it runs just
                // before the GameObject is destroyed.
                HideCoachMark(delegate
                {
                    if (unlockedCasinoData.DenyButtonClickAction != null)
                    {
                        unlockedCasinoData.DenyButtonClickAction();
                    }
                });
            },
        };

        // HasButtonInput false hides the yes/no buttons. A tap then runs past the last step, and
        // CoachMark responds by hiding and destroying itself.
        CoachMarkStep startGameCoachMarkStep = new CoachMarkStep
        {
            DialogText = "popup.tableunlocked.playnow".Localize(),
            HasButtonInput = false,
            DarkBackgroundEnabled = false,
            ScreenClickAction = () =>
            {
                ExecuteNextCoachMarkStep();
            },
        };

        ShowCoachMark(parentContainer, new CoachMarkStep[]
        {
            casinoUnlockCoachMarkStep,
            startGameCoachMarkStep,
        });

        // Recorded at show time, before the player answers.
        SaveCoachMarkShown(unlockedCasinoIndex);
    }

    public bool HasCoachMarkShown(int casinoIndex)
    {
        return PlayerPrefs.HasKey(GetCoachMarkKeyByGameMode(casinoIndex));
    }

    void SaveCoachMarkShown(int casinoIndex)
    {
        // Marks every index up to the unlocked one. For index 2 this writes keys ending in 0, 1
        // and 2, so earlier casinos count as shown too. Only the presence of a key is checked, so
        // the stored value i does not matter.
        for (int i = 0; i <= casinoIndex; i++)
        {
            PlayerPrefs.SetInt(GetCoachMarkKeyByGameMode(i), i);
        }
        PlayerPrefs.Save();
    }

    string GetCoachMarkKeyByGameMode(int casinoIndex)
    {
        return CASINO_UNLOCK_COACH_MARK_KEY + casinoIndex;
    }
}
