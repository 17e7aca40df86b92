/*
 * Store entry for the free bonus roulette. Every frame, Update picks one of three looks. In the
 * available look, collect opens the roulette. In the reset look, the roulette is on cooldown but a
 * reset is offered and an ad is ready, so collect plays an ad. In the disabled look, only a
 * countdown shows. Ad availability comes from a handler created in Awake and is re-checked after
 * each ad closes. currentState limits each look's static setup to its transition, while the
 * countdown text is rewritten every frame. An injected click action, if set, replaces the default
 * collect behaviour.
 */
using Blackjack.Configuration;
using Blackjack.Player;
using Blackjack.Rewards;
using System;
using System.Security.Cryptography;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RouletteStoreItemView : MonoBehaviour
{
    [SerializeField] private Sprite activeButtonBG;
    [SerializeField] private Sprite disabledButtonBG;
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI content;
    [SerializeField] private TextMeshProUGUI collectButtonText;
    [SerializeField] private Button collectButton;
    [SerializeField] private Image collectButtonImage;
    [SerializeField] private RewardedVideoHandler rewardedVideoHandlerPrefab;

    private bool isTutorialEnabled;
    /// <summary>
    /// Last answer from the ad handler; it stays false until the first check reports back.
    /// </summary>
    private bool hasRewardedVideo;
    /// <summary>
    /// Records which look was last applied, so labels, alignment and sprite are set only when the
    /// look changes.
    /// </summary>
    private RouletteStoreItemState currentState;
    private RewardedVideoHandler rewardedVideoHandler;
    private RouletteRewardManager roulette;

    // Actions
    private Action collectButtonClickAction;

    private void Awake()
    {
        roulette = Wallet.Instance.Rewards.RouletteRewards;
        rewardedVideoHandler = Instantiate(rewardedVideoHandlerPrefab);
        rewardedVideoHandler.onCheckAdAvailableDone = OnCheckAdAvailableDone;
        rewardedVideoHandler.CheckRewardedVideoAvailable();
    }

    private void OnCheckAdAvailableDone(bool hasRewardedVideoAvailable)
    {
        hasRewardedVideo = hasRewardedVideoAvailable;
    }

    private void Update()
    {
        // The order matters: an available roulette takes priority over the reset option, and the
        // reset look also needs an ad to be ready.
        if (roulette.IsRouletteAvailable())
        {
            EnableReward();
        }
        else if(roulette.IsRouletteResetAvailable() && hasRewardedVideo)
        {
            EnableResetRoulette();
        }
        else
        {
            DisableReward();
        }
    }

    public void SetCollectButtonClickAction(Action action = null)
    {
        // Passing nothing clears the override and restores the default collect behaviour.
        this.collectButtonClickAction = action;
    }

    public void SetIsTutorialEnabled(bool isTutorialEnabled)
    {
        this.isTutorialEnabled = isTutorialEnabled;
    }

    public void OnClickCollect()
    {
        // An injected action takes over completely, and the roulette and ad paths are skipped.
        if (collectButtonClickAction != null)
        {
            collectButtonClickAction();
        }
        else
        {
            if (roulette.IsRouletteAvailable())
            {
                LoadRoulette();

            }
            else if (roulette.IsRouletteResetAvailable())
            {
                ShowRewardedVideo();
            }
        }
    }
    
    public void LoadRoulette()
    {
        // The roulette loads and the click is tracked only when NavigationManager.IsOnActiveScene
        // accepts this object.
        if (NavigationManager.IsOnActiveScene(gameObject))
        {
            NavigationManager.LoadRoulette();
            // The tracked screen is "tutorial" after SetIsTutorialEnabled(true), and "store"
            // otherwise.
            string screenName = this.isTutorialEnabled ? "tutorial" : "store";
            TrackingManager.SendUserEvent("click_roulette_bonus_free", screenName);
        }
    }

    private void ShowRewardedVideo()
    {
        TrackingManager.SendUserEvent("click_roulette_bonus_free_rv_skip", "store");
        rewardedVideoHandler.ShowRewardedVideo("sm_click_roulette_bonus_rv_skip", "store", OnAdResult, OnAdClose);
    }

    private void OnAdResult(string triggerName, bool isAdReady)
    {
    }

    private void OnAdClose(string triggerName, bool hasRewardAvailable)
    {
        if (hasRewardAvailable)
        {
            // Only an ad that granted its reward resets the cooldown. Availability is checked
            // again either way, so the reset look drops out when no ad is ready.
            roulette.ResetRouletteCooldown();
        }
        rewardedVideoHandler.CheckRewardedVideoAvailable();
    }

    private void EnableReward()
    {
        if (currentState != RouletteStoreItemState.Enable)
        {
            // Disable title label
            title.gameObject.SetActive(false);

            // Enable content label
            content.text = "label.store.roulette".Localize();
            content.alignment = TextAlignmentOptions.MidlineLeft;
            
            // Enable button
            collectButtonText.text = "collect".Localize();
            collectButton.interactable = true;
            collectButtonImage.sprite = activeButtonBG;

            // Set state
            currentState = RouletteStoreItemState.Enable;
        }
    }

    private void DisableReward()
    {
        TimeSpan time = roulette.GetRemainingTimeForAvailability();
        // Rewritten every frame, outside the state guard, so the countdown keeps ticking while the
        // look stays disabled.
        content.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);

        if (currentState != RouletteStoreItemState.Disable)
        {
            // Enable title label
            title.gameObject.SetActive(true);
            title.text = "label.store.roulette.timer".Localize();

            // Enable content label
            content.alignment = TextAlignmentOptions.TopLeft;

            collectButtonText.text = "collect".Localize();
            collectButton.interactable = false;
            collectButtonImage.sprite = disabledButtonBG;

            // Set state
            currentState = RouletteStoreItemState.Disable;
        }
    }

    private void EnableResetRoulette()
    {
        TimeSpan time = roulette.GetRemainingTimeForAvailability();
        // Uses the same per-frame countdown as the disabled look; only the button label,
        // interactivity and sprite differ.
        content.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);

        if (currentState != RouletteStoreItemState.Reset)
        {
            // Enable title label
            title.gameObject.SetActive(true);
            title.text = "label.store.roulette.timer".Localize();

            // Enable content label
            content.alignment = TextAlignmentOptions.TopLeft;

            collectButtonText.text = "collect.now".Localize();
            collectButton.interactable = true;
            collectButtonImage.sprite = activeButtonBG;

            // Set state
            currentState = RouletteStoreItemState.Reset;
        }
    }
}
