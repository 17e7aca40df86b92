/*
 * Connects rewarded-video ads from the AppEngine trigger system to the game. It registers for
 * three banner event types on Awake, removes them on OnDestroy, and dispatches each event from
 * notifyEvent after reading its attributes. CheckRewardedVideoAvailable fires a trigger, and the
 * answer comes back through onCheckAdAvailableDone. ShowRewardedVideo stores a RewardedVideo and
 * fires its trigger with the screen as click_source. Result and close events act only when their
 * trigger name matches the stored request: they show a loading view or an expired-ad popup, and a
 * close event disposes the request.
 */
using System;
using System.Collections.Generic;
using Renvarix.AppEngine;
using UnityEngine;

public class RewardedVideoHandler : MonoBehaviour, IEventObserver
{
    [SerializeField] private RewardedVideoView rewardedVideoView;

    /// <summary>
    /// Only the latest request is kept; a new ShowRewardedVideo call replaces it, so events for an
    /// earlier trigger stop matching.
    /// </summary>
    private RewardedVideo rewardedVideo;

    public Action<Boolean> onCheckAdAvailableDone;

    private void Awake()
    {
        EventDispatcher.Instance.AddObserver("BannerEvent_RewardedVideoCheckAdAvailable", this);
        EventDispatcher.Instance.AddObserver("BannerEvent_RewardedVideoAdsResult", this);
        EventDispatcher.Instance.AddObserver("BannerEvent_RewardedVideoOnCloseScreen", this);
    }

    private void OnDestroy()
    {
        // Removing the observers stops the dispatcher from notifying a destroyed handler.
        EventDispatcher.Instance.RemoveObserver("BannerEvent_RewardedVideoCheckAdAvailable", this);
        EventDispatcher.Instance.RemoveObserver("BannerEvent_RewardedVideoAdsResult", this);
        EventDispatcher.Instance.RemoveObserver("BannerEvent_RewardedVideoOnCloseScreen", this);
    }

    public void CheckRewardedVideoAvailable()
    {
        AppEngine.Instance.ExecuteTrigger(Blackjack.Configuration.SmartAdsEvents.CHECK_REWARDED_VIDEO_AVAILABLE);
    }

    public void ShowRewardedVideo(string triggerName, string currentScreen, Action<String, Boolean> onAdResult, Action<String, Boolean> onAdClose)
    {
        rewardedVideo = new RewardedVideo(triggerName, currentScreen, onAdResult, onAdClose);

        var rewardedVideoBannersParams = new Dictionary<string, string>();
        // Sent nested under the smartads key, for example smartads: click_source: lobby.
        rewardedVideoBannersParams.Add("click_source", currentScreen);

        var validationsBanners = new Dictionary<string, Dictionary<string, string>>();
        validationsBanners.Add("smartads", rewardedVideoBannersParams);

        AppEngine.Instance.ExecuteTrigger(triggerName, validationsBanners);
    }

    public void notifyEvent(AEEvent aeEvent)
    {
        if (aeEvent.Type == "BannerEvent_RewardedVideoCheckAdAvailable")
        {
            // Attributes are cast directly, so each event must carry these keys with these types.
            var hasRewardedVideoAvailable = (bool)aeEvent.Attributes["hasRewardedVideoAvailable"];
            CheckRewardedVideoAvailableEvent(hasRewardedVideoAvailable);
        }
        else if (aeEvent.Type == "BannerEvent_RewardedVideoAdsResult")
        {
            var triggerName = (string)aeEvent.Attributes["triggerName"];
            var isAdReady = (bool)aeEvent.Attributes["isAdReady"];

            var adPlacement = string.Empty;
            // adPlacement is optional for the result event, but the close event reads it
            // unconditionally.
            if (aeEvent.Attributes.ContainsKey("adPlacement")){
                adPlacement = (string)aeEvent.Attributes["adPlacement"];
            }

            RewardedVideoAdsResultEvent(triggerName, isAdReady, adPlacement);
        }
        else if (aeEvent.Type == "BannerEvent_RewardedVideoOnCloseScreen")
        {
            var triggerName = (string)aeEvent.Attributes["triggerName"];
            var hasRewardAvailable = (bool)aeEvent.Attributes["hasRewardAvailable"];
            var adPlacement = (string)aeEvent.Attributes["adPlacement"];

            RewardedVideoOnCloseEvent(triggerName, hasRewardAvailable, adPlacement);
        }
    }

    private void CheckRewardedVideoAvailableEvent(bool hasRewardedVideoAvailable)
    {
        Debug.Log(string.Format("[RewardedVideoHandler] EventType: {0} - hasRewardedVideoAvailable: {1}", "BannerEvent_RewardedVideoCheckAdAvailable", hasRewardedVideoAvailable));

        if (onCheckAdAvailableDone != null) {
            onCheckAdAvailableDone(hasRewardedVideoAvailable);
        }
    }

    private void RewardedVideoAdsResultEvent(string triggerName, bool isAdReady, string adPlacement)
    {
        Debug.Log(string.Format("[RewardedVideoHandler] EventType: {0} triggerName: {1} - isAdReady: {2} - adPlacement: {3}", "BannerEvent_RewardedVideoAdsResult", triggerName, isAdReady, adPlacement));

        if (rewardedVideo != null && rewardedVideo.triggerName == triggerName)
        {
            rewardedVideo.OnAdResult(triggerName, isAdReady);

            // When the ad is ready, the loading view shows until the close event hides it; when it
            // is not, the no-ads popup shows instead.
            if (isAdReady)
            {
                rewardedVideoView.ShowLoadingView();
            }
            else
            {
                rewardedVideoView.ShowAdExpiredPopup(rewardedVideo.currentScreen);
            }
        }
    }

    private void RewardedVideoOnCloseEvent(string triggerName, bool hasRewardAvailable, string adPlacement)
    {
        Debug.Log(string.Format("[RewardedVideoHandler] EventType: {0} triggerName: {1} - hasRewardAvailable: {2} - adPlacement: {3}", "BannerEvent_RewardedVideoOnCloseScreen", triggerName, hasRewardAvailable, adPlacement));

        if (rewardedVideo != null)
        {
            if(rewardedVideo.triggerName == triggerName) { 
                rewardedVideoView.HideLoadingView();

                rewardedVideo.OnAdClose(triggerName, hasRewardAvailable);
            }

            // Disposes on any close event while a request exists, even when the trigger differs.
            // The reference stays set, so later events compare against an empty trigger name.
            rewardedVideo.Dispose();
        }
    }

}
