/*
 * Store entry that lets the player watch a rewarded ad for chips. Awake shows the configured video
 * reward, creates its own ad handler from the prefab, hooks the availability callback and asks
 * whether an ad is ready. The watch button's interactivity and sprite then follow that answer.
 * When an ad closes with a reward, the video reward is added to the wallet and tracked, and
 * availability is checked again for the next ad.
 */
using Blackjack.Player;
using Blackjack.Configuration;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardedVideoStoreItemView : MonoBehaviour
{
    [SerializeField] private Sprite activeButtonBG;
    [SerializeField] private Sprite disabledButtonBG;
    [SerializeField] private Button watchButton;
    [SerializeField] private Image watchButtonImage;
    [SerializeField] private TextMeshProUGUI content;
    [SerializeField] private RewardedVideoHandler rewardedVideoHandlerPrefab;
    
    private RewardedVideoHandler rewardedVideoHandler;

    private void Awake()
    {
        content.text = Wallet.Instance.Rewards.VideoReward.ToString();
        rewardedVideoHandler = Instantiate(rewardedVideoHandlerPrefab);
        // Assigned before the first availability check so that its result reaches this view.
        rewardedVideoHandler.onCheckAdAvailableDone = OnCheckAdAvailableDone;
        CheckRewardedAvailable();
    }

    public void ShowRewarded()
    {
        TrackingManager.SendRewardedAdEvent("click_watch_ad_store", Wallet.Instance.Balance, 
            "store");
        rewardedVideoHandler.ShowRewardedVideo("sm_click_watch_ad_store", "store", OnAdsResult, OnAdClose);
    }

    private void CheckRewardedAvailable()
    {
        rewardedVideoHandler.CheckRewardedVideoAvailable();
    }

    private void OnCheckAdAvailableDone(bool hasRewardedVideoAvailable)
    {
        watchButton.interactable = hasRewardedVideoAvailable;
        watchButtonImage.sprite = hasRewardedVideoAvailable ? activeButtonBG : disabledButtonBG;
    }

    private void OnAdsResult(string triggerName, bool isAdReady)
    {
    }

    private void OnAdClose(string triggerName, bool hasRewardAvailable)
    {
        if (hasRewardAvailable)
        {
            int rewardedChips = Wallet.Instance.Rewards.VideoReward;
            Wallet.Instance.Add(rewardedChips);
            TrackingManager.SendChipsSourceEvent("store", "reward", "rewarded_video_store", "chips", rewardedChips);
        }
        // Runs whether or not a reward was granted, so the button reflects whether the next ad is
        // available.
        CheckRewardedAvailable();
    }
}
