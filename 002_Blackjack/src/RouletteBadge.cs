/*
 * Drives the roulette bonus badge. Each frame it shows either a "collect" label or a countdown,
 * and it shows a reset alert when a cooldown reset can be earned by watching a rewarded video.
 * Clicking the badge either opens a tooltip that offers that video or opens the store focused on
 * the roulette. The tooltip's open state changes only through the animation callbacks, and a
 * completed video resets the roulette cooldown.
 */
using System;
using Blackjack.Configuration;
using Blackjack.Menu.UI;
using Blackjack.Player;
using Blackjack.Rewards;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RouletteBadge : MonoBehaviour {

  [SerializeField]
  private Animator animator;
  [SerializeField]
  private Text timer;
  [SerializeField]
  private Image background;
  [SerializeField]
  private GameObject rouletteResetAlert;
  [SerializeField]
  private Animator tooltipAnimator;
  [SerializeField]
  private Button tooltipPlayButton;
  [SerializeField]
  private RewardedVideoHandler rewardedVideoHandlerPrefab;

  private bool isTooltipOpen = false;
  private RewardedVideoHandler rewardedVideoHandler;
  /// <summary>
  /// Starts false and is updated by the asynchronous ad-availability check started in Awake, so the
  /// alert stays hidden until that check reports.
  /// </summary>
  private bool hasRewardedVideoAvailable = false;
  private RouletteRewardManager roulette;

  private const string ANIMATOR_ROULETTE_AVAILABLE = "rouletteAvailable";
  private const string ANIMATOR_ROULETTE_UNAVAILABLE = "rouletteUnavailable";

  private const string SHOW_TOOLTIP = "ShowTooltip";

  private void Awake() {
    this.rewardedVideoHandler = Instantiate(rewardedVideoHandlerPrefab);
    rewardedVideoHandler.onCheckAdAvailableDone += OnCheckAdAvailableDone;
    rewardedVideoHandler.CheckRewardedVideoAvailable();
  }

  private void Start() {
    // Read in Start, so the Wallet's rewards must exist before this badge's first Update.
    this.roulette = Wallet.Instance.Rewards.RouletteRewards;
  }

  private void Update() {
    if (this.roulette.IsRouletteAvailable()) {
      this.timer.text = "collect".Localize();
      this.animator.ResetTrigger(ANIMATOR_ROULETTE_UNAVAILABLE);
      // Each frame, one trigger is set and the other reset, so the animator is not left with a
      // stale trigger when the state flips.
      this.animator.SetTrigger(ANIMATOR_ROULETTE_AVAILABLE);
      this.rouletteResetAlert.SetActive(false);
      this.HideTooltip();
    }
    else {
      TimeSpan remaining = this.roulette.GetRemainingTimeForAvailability();
      // Only hours, minutes and seconds are shown. Any whole days in the remaining time do not
      // appear.
      this.timer.text = String.Format("{0:D2}:{1:D2}:{2:D2}", remaining.Hours, remaining.Minutes, remaining.Seconds);
      this.animator.SetTrigger(ANIMATOR_ROULETTE_UNAVAILABLE);
      this.animator.ResetTrigger(ANIMATOR_ROULETTE_AVAILABLE);
      // The alert needs both a reset that is allowed and a video that is ready. Whenever it is not
      // shown, the tooltip is closed too.
      bool shouldAppearAlert = this.roulette.IsRouletteResetAvailable() && this.hasRewardedVideoAvailable;

      if(!shouldAppearAlert) {
        this.HideTooltip();
      }

      this.rouletteResetAlert.SetActive(shouldAppearAlert);
    }

    if(isTooltipOpen) {
      bool shouldHideTooltip = false;

      if(Input.touchCount > 0) {
        // The end of the first touch anywhere on screen closes an open tooltip.
        if(Input.GetTouch(0).phase == TouchPhase.Ended) {
          shouldHideTooltip = true;
        }
      }

      if(shouldHideTooltip) {
        this.HideTooltip();
      }
    }
  }

  private void OnCheckAdAvailableDone(bool hasRewardedVideoAvailable) {
    this.hasRewardedVideoAvailable = hasRewardedVideoAvailable;
  }

  public void OnClickBadge() {
    string currentScreen = GetCurrentScreen();
    // The tooltip is offered only while the roulette is on cooldown, a reset is allowed and a
    // video is ready. Every other click goes to the store.
    if (roulette.IsRouletteResetAvailable() && hasRewardedVideoAvailable && !roulette.IsRouletteAvailable()) {
      TrackingManager.SendUserEvent("click_roulette_bonus_badge_rv_skip", currentScreen, null);

      ShowTooltip();
    } else {
      TrackingManager.SendUserEvent("click_roulette_bonus_badge", currentScreen, null);

      NavigationManager.LoadStore();
      // Makes the store scroll to the roulette bonus when it loads its rewards section.
      StorePopup.AutoFocusRouletteBonus = true;
    }
  }

  private void ShowTooltip() {
    // The flag becomes true only after the show animation calls OnShowTooltipAnimationDone. A hide
    // request made while the show animation is still running is therefore ignored.
    if(!isTooltipOpen) {
      tooltipAnimator.SetBool(SHOW_TOOLTIP, true);
    }
  }

  private void HideTooltip() {
    if (isTooltipOpen) {
      tooltipAnimator.SetBool(SHOW_TOOLTIP, false);
    }
  }

  public void OnShowTooltipAnimationDone() {
    isTooltipOpen = true;
    // The play button is clickable only while the tooltip is fully shown.
    this.tooltipPlayButton.interactable = true;
  }

  public void OnHideTooltipAnimationDone() {
    isTooltipOpen = false;
    this.tooltipPlayButton.interactable = false;
  }

  public void OnTooltipPlayButtonClick() {
    string currentScreen = GetCurrentScreen();
    TrackingManager.SendUserEvent("click_roulette_bonus_rv_skip", currentScreen, null);
    rewardedVideoHandler.ShowRewardedVideo("sm_click_roulette_bonus_rv_skip", currentScreen, OnAdResult, OnAdClose);
  }

  private void OnAdResult(string triggerName, bool isAdReady) {
    this.HideTooltip();
  }

  private void OnAdClose(string triggerName, bool hasRewardAvailable) {
    this.HideTooltip();

    // The cooldown is reset only when the closed ad reports that a reward is available.
    if (hasRewardAvailable) {
      roulette.ResetRouletteCooldown();
    }
  }

  private string GetCurrentScreen() {
    // Maps Unity scene names to the screen names sent with tracking events. Any other scene is
    // reported as "unknown".
    switch (SceneManager.GetActiveScene().name) {
      case "Menu":
        return "lobby";
      case "Game":
        return "game";
      default:
        return "unknown";
    }
  }
}
