// Stand-in for UnityEngine.Application (Unity engine): the simulated Android player's facts; OpenURL and Quit are recorded for the host.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Internal;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        private static string s_PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        private static readonly string s_AdvertisingId = Guid.NewGuid().ToString();

        public static readonly List<string> openedUrls = new List<string>();

        public static bool hasQuit;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>
        /// Settable here, as are version and persistentDataPath; in Unity all three are read-only.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static string version { get; set; } = "1.0.0";

        public static string persistentDataPath
        {
            get { return s_PersistentDataPath; }
            set { s_PersistentDataPath = value; }
        }

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("[OpenURL] " + url);
            openedUrls.Add(url);
        }

        // The device answers on the next frame with its advertising id, tracking allowed.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            Action answer = null;
            answer = () =>
            {
                EngineLoop.Ticked -= answer;
                delegateMethod(s_AdvertisingId, true, null);
            };
            EngineLoop.Ticked += answer;
            return true;
        }

        public static void Quit()
        {
            Lifecycle.SendQuit();
            hasQuit = true;
        }
    }
}
