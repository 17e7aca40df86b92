/*
 * Drives the main menu through TestHost taps and Player.Host commands, then checks what the app
 * produced: pages opened in the in-app browser, app engine triggers and their parameters,
 * PlayerPrefs keys, audio channel mutes, scheduled notifications and OneSignal tags. Each test
 * boots its own session, and some seed PlayerPrefs or the system language in the boot callback so
 * the app starts from that state.
 */
using System.Linq;
using AndroidStandIns;
using Blackjack.Configuration;
using Manifesto.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Blackjack.Tests
{
    public class MenuTests
    {
        [Fact]
        public void SideMenuOpensTheRulesInTheLanguageAndClosesWhenItsHideStateEnds()
        {
            // The language is set inside the boot callback, so it is already Portuguese when the
            // menu picks the rules page.
            TestHost.Boot(dataPath => Application.systemLanguage = SystemLanguage.Portuguese);
            TestHost.Tap("MainMenu.OnMenuButton");
            TestHost.Tap("OverallMenu.OnRulesButton");
            string page = InAppBrowser.OpenedPages.Last();
            // Either a bundled per-language page or a URL carrying lang=pt is accepted.
            Assert.True(page == "file:///android_asset/rules/pt.html" || page.Contains("lang=pt"), page);
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "rules_screen_opened");
            TestHost.Tap("OverallMenu.OnContactButton");
            // The contact URL must hold a single '?' and have appName after at least one other
            // parameter: "x?a=1&appName=y" matches, while "x?appName=y" does not.
            Assert.Matches(@"^[^?&]+\?[^?]*&appName=", InAppBrowser.OpenedPages.Last());

            // A touch starts the menu hiding, but the menu is still found until a second of game
            // time lets the hide state end.
            global::Player.Host.Execute("touch");
            Assert.NotNull(TestHost.Find<Blackjack.Menu.UI.OverallMenu>());
            TestHost.Run(1f);
            Assert.Null(TestHost.Find<Blackjack.Menu.UI.OverallMenu>());
        }

        [Fact]
        public void SettingsHeldByTheMenuShowTheSavedStateAndChangeItThroughGameConfig()
        {
            // Sound is saved as off before boot, so the settings panel has to open showing that
            // saved state.
            TestHost.Boot(dataPath => PlayerPrefs.SetInt("SOUND_ENABLE", 0));
            TestHost.Tap("MainMenu.OnMenuButton");
            global::Player.Host.Click("SettingsButton");
            TestHost.Run(0.1f);
            // The first Toggle found must show the saved off state.
            Assert.False(TestHost.Find<UnityEngine.UI.Toggle>().isOn);

            global::Player.Host.Toggle("MusicToggle", false);
            global::Player.Host.Execute("slide AnimationSpeedSlider 2");
            Assert.Equal(0, PlayerPrefs.GetInt("MUSIC_ENABLE", 1));
            // With music switched off here and sound saved off, both the Mix and SFX channels are
            // expected muted.
            Assert.True(AudioManager.Instance.IsChannelMute((int)Channel.Mix));
            Assert.True(AudioManager.Instance.IsChannelMute((int)Channel.SFX));
            // The slider value 2 is saved in PlayerPrefs and also pushed into GameConfig straight
            // away.
            Assert.Equal(2f, PlayerPrefs.GetFloat("ANIMATION_SPEED", 1f));
            Assert.Equal(2f, GameConfig.Instance.AnimationSpeed);
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "click_animations");
        }

        [Fact]
        public void DailyBonusSchedulesItsNotificationReplacingThePreviousOne()
        {
            TestHost.Boot();
            Assert.Contains("stand-in-push-token", TestHost.Params("device_push_token"));
            TestHost.Tap("WelcomePopup.OnConfirmButton");
            TestHost.Tap("PeriodicRewardPopup.CollectReward");
            TestHost.Run(6f);
            // Scheduling again after the reward popup has scheduled must still leave exactly one
            // daily_bonus notification, with its id kept in the JSON under
            // scheduled_local_notification_ids.
            PeriodicRewardLocalNotificationHandler.Schedule();

            CrossPlatformNotification notification = Assert.Single(NPBinding.NotificationService.ScheduledNotifications);
            Assert.Equal("daily_bonus", notification.UserInfo["tag"]);
            Assert.StartsWith("{\"daily_bonus\":", PlayerPrefs.GetString("scheduled_local_notification_ids"));
            Assert.Contains("daily_bonus", TestHost.Params("local_notification_schedule"));
        }

        [Fact]
        public void RewardSendsItsTriggerWithAnalyticsParametersAndChipTags()
        {
            TestHost.Boot();
            TestHost.Tap("WelcomePopup.OnConfirmButton");

            // The welcome confirmation grants 2000 chips; the trigger parameters and the OneSignal
            // tags below all carry that amount, along with the room lock states.
            Assert.Equal("{\"analyticsbroker\":{\"screen\":\"popup_first_time_reward\",\"item_type\":\"chips\",\"item_quantity\":\"2000\"}}", TestHost.Params("first_time_reward"));
            Assert.Equal("2000", OneSignal.Tags["player_chips"]);
            Assert.Equal("unlocked", OneSignal.Tags["room_lasvegas_status"]);
            Assert.Equal("locked", OneSignal.Tags["room_monaco_status"]);
        }
    }
}
