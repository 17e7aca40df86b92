// Stand-in for com.renvarix.appengine.AppEngineAPI (the phone's native app-engine library): executes triggers, gives the remote attributes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AndroidStandIns
{
    public class NativeAppEngineAPI
    {
        public class ExecutedTrigger
        {
            public readonly string Name;
            // null when the trigger was executed without parameters.
            public readonly string JsonParams;

            public ExecutedTrigger(string name, string jsonParams)
            {
                Name = name;
                JsonParams = jsonParams;
            }

            public override string ToString()
            {
                return JsonParams == null ? Name : Name + " " + JsonParams;
            }
        }

        public const string CheckRemoteAttributesTrigger = "AppEngineCheckRemoteAttributesAvailable";
        // Same strings as Renvarix.AppEngine.AppEngineEvent on the C# side.
        public const string InitializationCompleteEvent = "AppEngineEvent_InitializationComplete";
        public const string RemoteAttributesAvailableEvent = "AppEngineEvent_RemoteAttributesAvailable";
        // The ad network's answers (SmartAdsEvents on the C# side): every check finds a rewarded video, every video is watched to its end.
        public const string CheckRewardedVideoTrigger = "CheckRewardedVideoAvailable";
        public const string RewardedVideoCheckEvent = "BannerEvent_RewardedVideoCheckAdAvailable";
        public const string RewardedVideoResultEvent = "BannerEvent_RewardedVideoAdsResult";
        public const string RewardedVideoCloseEvent = "BannerEvent_RewardedVideoOnCloseScreen";

        // Every trigger executed since the start (or the last EngineLoop.Reset), in order.
        public static readonly List<ExecutedTrigger> ExecutedTriggers = new List<ExecutedTrigger>();

        private static NativeAppEngineAPI instance;

        static NativeAppEngineAPI()
        {
            EngineLoop.Resetting += () => ExecutedTriggers.Clear();
        }

        public static NativeAppEngineAPI getInstance()
        {
            if (instance == null)
            {
                instance = new NativeAppEngineAPI();
            }
            return instance;
        }

        public void executeTrigger(string name)
        {
            executeTrigger(name, null);
        }

        public void executeTrigger(string name, string jsonParams)
        {
            ExecutedTriggers.Add(new ExecutedTrigger(name, jsonParams));
            AnswerTrigger(name, jsonParams);
        }

        public NativeRemoteAttributes getRemoteAttributes()
        {
            return new NativeRemoteAttributes();
        }

        // The one place where the native library answers triggers, posting its events through the native dispatcher.
        private void AnswerTrigger(string name, string jsonParams)
        {
            NativeEventDispatcher dispatcher = NativeEventDispatcher.getInstance();
            switch (name)
            {
                case CheckRemoteAttributesTrigger:
                    dispatcher.postEvent(InitializationCompleteEvent, this);
                    dispatcher.postEvent(RemoteAttributesAvailableEvent, this);
                    break;
                case CheckRewardedVideoTrigger:
                    dispatcher.postEvent(RewardedVideoCheckEvent, this, "{\"hasRewardedVideoAvailable\":true}");
                    break;
                default:
                    Console.Out.WriteLine("[AppEngine] trigger " + new ExecutedTrigger(name, jsonParams));
                    // A trigger with smart-ads parameters asks for a rewarded video.
                    if (jsonParams != null && jsonParams.Contains("\"smartads\""))
                    {
                        string video = "\"triggerName\":\"" + name + "\",\"adPlacement\":\"rewarded_video\"";
                        Console.Out.WriteLine("[AppEngine] rewarded video " + name + " shown and watched");
                        dispatcher.postEvent(RewardedVideoResultEvent, this, "{" + video + ",\"isAdReady\":true}");
                        dispatcher.postEvent(RewardedVideoCloseEvent, this, "{" + video + ",\"hasRewardAvailable\":true}");
                    }
                    break;
            }
        }
    }
}
