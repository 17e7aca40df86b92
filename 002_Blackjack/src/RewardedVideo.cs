/*
 * Holds one rewarded-video request: the trigger name, the screen it came from, and the result and
 * close callbacks. RewardedVideoHandler creates one per ShowRewardedVideo call and forwards
 * matching events to OnAdResult and OnAdClose. It disposes the request after a close, which clears
 * the callbacks and both names.
 */
using System;
using UnityEngine;

public class RewardedVideo : IDisposable {
    
    public String triggerName;
	public String currentScreen;

    private Action<String, Boolean> onAdResult;
    
    private Action<String, Boolean> onAdClose;

    public RewardedVideo(String triggerName, String currentScreen, Action<String, Boolean> onAdResult, Action<String, Boolean> onAdClose)
     {
        this.triggerName = triggerName;
        this.currentScreen = currentScreen;

        this.onAdResult = onAdResult;
        this.onAdClose = onAdClose;
    }

    public void OnAdResult(String triggerName, Boolean isAdReady) {

        if (onAdResult != null)
        {
            onAdResult.Invoke(triggerName, isAdReady);
        }
    }

    public void OnAdClose(String triggerName, Boolean hasRewardAvailable) {

        onAdClose(triggerName, hasRewardAvailable);
    }

    public void Dispose()
    {
        Dispose(true);
    }

    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            onAdResult = null;
            onAdClose = null;
            // After Dispose the trigger name is empty, so later events no longer match a real
            // trigger.
            triggerName = string.Empty;
			currentScreen = string.Empty;
        }
    }
}
