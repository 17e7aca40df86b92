/*
 * Runs the blackjack result popup. Show plays the opening animation, after which a countdown fills
 * timeOutImage and closes the popup when it runs out. Pressing the reward button stops the
 * countdown and plays a rewarded video. If no video is ready, or once the video closes, the popup
 * closes, and rewardValue is credited to the wallet only when a reward was earned. Closing plays
 * the closing animation, then clears IsOpened and calls the onClose callback.
 */
using DG.Tweening;
using System;
using Manifesto.Audio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Blackjack.Configuration;
using Blackjack.Configuration.Sound;

public class BlackjackResultView : MonoBehaviour
{
    [SerializeField] private RewardedVideoHandler rewardedVideoHandlerPrefab;
    [SerializeField] private BlackjackResultAnimation animation;
    [SerializeField] private Button rewardedVideoButton;
    [SerializeField] private Image timeOutImage;
    [SerializeField] private float timeOut = 5f;
    
    private RewardedVideoHandler rewardedVideoHandler;
    private bool isOpened;
    private int rewardValue;
    private Coroutine timeOutCoroutine;
    private Action OnClose;

    public bool IsOpened => isOpened;

    public void Show(List<Blackjack.Game.CardGraphic> cards, int rewardValue, Action onClose)
    {
        this.rewardValue = rewardValue;
        OnClose = onClose;
        
        isOpened = true;
        rewardedVideoButton.interactable = true;
        animation.PlayOpenAnimation(cards, OnOpenAnimationDone);

        rewardedVideoHandler = Instantiate(rewardedVideoHandlerPrefab);
        rewardedVideoHandler.CheckRewardedVideoAvailable();

        AudioSource audio = AudioManager.Instance.Play(AudioManager.Instance.Data.BlackjackResult);
        audio.loop = false;
    }

    /// <summary>
    /// Stops any pending countdown first so it cannot call Close again. The reward button is
    /// disabled during the closing animation.
    /// </summary>
    private void Close()
    {
        if(timeOutCoroutine != null)
        {
            StopCoroutine(timeOutCoroutine);
            timeOutCoroutine = null;
        }

        rewardedVideoButton.interactable = false;
        animation.PlayCloseAnimation(OnCloseAnimationDone);
    }

    /// <summary>
    /// Reports the click with the current wallet balance and starts the video with OnAdsResult and
    /// OnAdClose as callbacks. It cancels the countdown so the popup waits for the ad.
    /// </summary>
    public void OnDuplicateRewardButtonClick()
    {
        TrackingManager.SendRewardedAdEvent(
            "click_rv_double_blackjack",
            Blackjack.Player.Wallet.Instance.Balance,
            "game");
        
        rewardedVideoHandler.ShowRewardedVideo(
            "sm_click_rv_double_blackjack",
            "game", 
            OnAdsResult, 
            OnAdClose);

        if (timeOutCoroutine != null)
        {
            StopCoroutine(timeOutCoroutine);
            timeOutCoroutine = null;
        }
    }

    private void OnOpenAnimationDone()
    {
        timeOutCoroutine = StartCoroutine(TimeOutCoroutine());
    }

    private void OnCloseAnimationDone()
    {
        isOpened = false;
        OnClose();
    }

    private IEnumerator TimeOutCoroutine()
    {
        // Unscaled time keeps the countdown at real speed whatever Time.timeScale is. Example with
        // timeOut 5: after 2 seconds fillAmount is 0.4.
        float startTime = Time.unscaledTime;

        while(Time.unscaledTime < startTime + timeOut)
        {
            float currentTime = Time.unscaledTime; 
            float fillAmount = (currentTime - startTime) / timeOut;           
            timeOutImage.fillAmount = fillAmount;
            yield return null;
        }

        Close();
    }

    #region Ads
    private void OnAdsResult(string triggerName, bool isAdReady)
    {
        if (!isAdReady)
        {
            Close();
        }
    }

    private void OnAdClose(string triggerName, bool hasRewardAvailable)
    {
        if (hasRewardAvailable)
        {
            Blackjack.Player.Wallet.Instance.Add(rewardValue);

            TrackingManager.SendChipsSourceEvent("game", "reward", 
            "rewarded_video_double_blackjack", "chips", rewardValue);
        }

        Close();
    }
    #endregion
}
