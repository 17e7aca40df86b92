using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Blackjack.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Blackjack.Tests
{
    // Runs the game as the Player joins it, on a fresh data folder and fresh game statics.
    public static class TestHost
    {
        /// <summary>
        /// Filled on the first reset and never refreshed, so every later reset restores the values
        /// the fields held at that first moment.
        /// </summary>
        private static Dictionary<FieldInfo, object> initialStatics;

        public static string Fresh()
        {
            // The engine first: destroying the last test's scenes may touch singletons again.
            EngineLoop.Reset();
            ResetStatics();
            // A new GUID-named folder on each call means no saved data carries over from one test
            // to the next; the folders are not deleted here.
            string dataPath = Path.Combine(Path.GetTempPath(), "bj-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Application.persistentDataPath = dataPath;
            ResetStandIns();
            return dataPath;
        }

        public static void Boot(Action<string> beforeBoot = null)
        {
            string dataPath = Fresh();
            if (beforeBoot != null)
            {
                // Receives the fresh folder before the game boots, so a test can seed save files
                // there for the game to read.
                beforeBoot(dataPath);
            }
            global::Player.Host.Boot(dataPath);
        }

        public static void Run(float seconds)
        {
            EngineLoop.Run(seconds);
        }

        public static void Tap(string target)
        {
            global::Player.Host.Tap(target);
            // Running 0.1 seconds after the tap lets the handler's follow-up frames finish before
            // the test asserts.
            EngineLoop.Run(0.1f);
        }

        public static T Find<T>() where T : Component
        {
            return global::Player.Host.Find<T>();
        }

        public static Manifesto.UI.Popup.GenericPopup Top()
        {
            return Find<Manifesto.UI.Popup.PopupControlBehaviour>().TopmostPopup;
        }

        public static bool Loaded(string scene)
        {
            return UnityEngine.SceneManagement.SceneManager.GetLoadedScenes().Any(s => s.name == scene);
        }

        // The parameters of the last time the trigger was sent.
        public static string Params(string trigger)
        {
            // Enumerable.Last throws InvalidOperationException if the trigger was never sent,
            // which fails the test.
            return AndroidStandIns.NativeAppEngineAPI.ExecutedTriggers.Last(t => t.Name == trigger).JsonParams;
        }

        // What the action prints: the log of this stand-in.
        public static string Output(Action action)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restoring in finally keeps later output from being swallowed even when the
                // action throws.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public static void Key()
        {
            global::Player.Host.Execute("key escape");
        }

        private static void ResetStandIns()
        {
            OneSignal.Tags.Clear();
            VoxelBusters.NativePlugins.NPBinding.NotificationService.ScheduledNotifications.Clear();
            InAppBrowser.OpenedPages.Clear();
            UnbiasedTime.Offset = TimeSpan.Zero;
            UnityEngine.Purchasing.StandInStore.PaidForTests = false;
            Application.openedUrls.Clear();
            Application.hasQuit = false;
            Application.systemLanguage = SystemLanguage.English;
        }

        // The game keeps singletons and flags in statics: each test starts from their first values.
        private static void ResetStatics()
        {
            if (initialStatics == null)
            {
                initialStatics = new Dictionary<FieldInfo, object>();
                foreach (Assembly assembly in new[] { typeof(Wallet).Assembly, typeof(Renvarix.AppEngine.AEEvent).Assembly })
                {
                    // Open generic types are skipped because their static fields cannot be read
                    // until the type is closed.
                    foreach (Type type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
                    {
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            // Constants and readonly fields are left alone; only fields that can
                            // be reassigned are captured and restored.
                            if (!field.IsLiteral && !field.IsInitOnly)
                            {
                                initialStatics[field] = field.GetValue(null);
                            }
                        }
                    }
                }
            }
            foreach (KeyValuePair<FieldInfo, object> entry in initialStatics)
            {
                // Reference-typed fields get back the same object they held when captured, so an
                // object that was changed in place keeps those changes.
                entry.Key.SetValue(null, entry.Value);
            }
        }
    }
}
