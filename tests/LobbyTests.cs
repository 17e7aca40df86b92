/*
 * End-to-end tests of the lobby through TestHost. Each test boots the game, often seeding
 * PlayerPrefs or remote attributes in the boot callback. It then taps named handlers or sends
 * Player commands, advances time with TestHost.Run, and checks the top popup, the loaded scene,
 * the balance, stored flags and sent triggers. Restart carries the saved prefs file into a new run
 * with a moved clock, and BootReturning seeds the state of a returning player. The match summary
 * test uses TableTests to play a hand first.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using AndroidStandIns;
using Blackjack.Game.Data;
using Blackjack.Game.UI;
using Blackjack.Menu;
using Blackjack.Menu.UI;
using Blackjack.Player;
using Manifesto.UI;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Blackjack.Tests
{
    // The lobby jobs, from the Intro scene on, as the Player drives them.
    public class LobbyTests
    {
        // A new start of the game on a copy of the current data folder, the device clock moved by `later`.
        private static void Restart(TimeSpan later, Action before = null)
        {
            // Computed before Boot, so it names the previous run's file; the callback receives the
            // new run's folder as path.
            string old = Path.Combine(Application.persistentDataPath, "playerprefs.json");
            TestHost.Boot(path =>
            {
                File.Copy(old, Path.Combine(path, "playerprefs.json"));
                // Offset is replaced rather than added to, so later is measured from the unshifted
                // clock and not from the previous run.
                UnbiasedTime.Offset = later;
                // The extra setup runs last, after the prefs file and the clock are already in
                // place.
                before?.Invoke();
            });
        }

        // A player past the first start: welcome taken, tutorial and quests intro seen, today's reward collected.
        private static void BootReturning(int balance)
        {
            TestHost.Boot(path =>
            {
                PlayerPrefs.SetString("blackjack.firstimeplay", "true");
                PlayerPrefs.SetString("blackjack.tutorial.seen", "seen");
                PlayerPrefs.SetInt("DAILY_QUESTS_INTRO_COACH_MARK", 1);
                PlayerPrefs.SetInt("balance", balance);
                // A login time of now counts today as already visited, which is why a returning
                // boot shows no periodic reward popup.
                new PlayerModel { LastLoginTime = UnbiasedTime.Instance.Now() }.Save();
            });
        }

        [Fact]
        public void BootSendsTriggersAppliesRemoteConfigAndLoadsTheLobby()
        {
            // The shipped product list is edited and handed back as a remote value, so 7777 on the
            // first item can only come from the remote copy.
            JArray products = JArray.Parse(Resources.Load<TextAsset>("products_definition").text);
            products[0]["Payload"]["Chips"] = 7777;
            string rewards = "{\"FirstTimeReward\":3333,\"PeriodicRewards\":[111,222,333,444,555,666,777],\"VideoReward\":1,\"RouletteRewards\":{\"Frequency\":4,\"Rewards\":[{\"Value\":1,\"Weight\":1}]}}";
            // Every remote value is a string. The assertions below look for 3333 in the welcome
            // text, 7777 in the store and 20 in the min-bet label, and expect game mode 1 to be
            // unlocked.
            var remote = new JObject { ["LasVegas_minbet"] = "20", ["AtlanticCity_minchips"] = "0", ["json_rewards"] = rewards, ["PRODUCTS_DEFINITION"] = products.ToString() };
            TestHost.Boot(path => File.WriteAllText(Path.Combine(path, "remote_attributes.json"), remote.ToString()));

            Assert.True(TestHost.Loaded("Menu"));
            Assert.Contains("Here are 3333 free chips", global::Player.Host.Show());
            Assert.Equal(7777, Blackjack.Store.Store.Instance.GetStoreItem((string)products[0]["ID"]).Payload.Chips);
            Assert.False(Blackjack.Configuration.GameConfig.Instance.ModesConfig.GameModes[1].Locked);
            // Booting also tags the push service with an advertising id and sends the advertising
            // and remote-attribute triggers.
            Assert.True(OneSignal.Tags.ContainsKey("advertising_id"));
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "AdvertisingEvent_LazyInitialize");
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "AppEngineCheckRemoteAttributesAvailable");
            Assert.Equal("Min bet 20", TestHost.Find<GameModeParameterLabel>().GetComponent<Text>().text);
            Assert.Equal("Guest", PlayerModel.Get().Name);
        }

        [Theory]
        [InlineData(true, "Store")]
        [InlineData(false, "Menu")]
        public void DeepLinkScreenIsHonouredOnceTheTutorialWasSeen(bool seen, string scene)
        {
            // The launch screen is set before Boot so that start-up sees it.
            global::Player.Host.LaunchScreen = "Store";
            TestHost.Boot(path => PlayerPrefs.SetString("blackjack.tutorial.seen", seen ? "seen" : ""));

            // Store opens only when the tutorial has been seen. The push-open trigger names the
            // Store screen in both cases.
            Assert.True(TestHost.Loaded(scene));
            Assert.Contains("\"screen\":\"Store\"", TestHost.Params("push_notification_open"));
        }

        [Fact]
        public void WelcomeRewardIsCreditedOnceAndNotShownAgain()
        {
            TestHost.Boot();
            // A new player's top popup is the welcome popup, and one of its texts contains 2000.
            var welcome = Assert.IsType<WelcomePopup>(TestHost.Top());
            Assert.Contains("2000", welcome.GetComponentsInChildren<Text>().Select(t => t.text).FirstOrDefault(t => t.Contains("2000")));

            TestHost.Tap("WelcomePopup.Close");
            // Closing the popup credits 2000 to the empty wallet and stores the first-play flag as
            // the string true.
            Assert.Equal(2000, Wallet.Instance.Balance);
            Assert.Equal("true", PlayerPrefs.GetString("blackjack.firstimeplay"));

            // A same-day restart on the saved prefs shows no welcome popup and keeps the balance
            // at 2000, so the reward is credited only once.
            Restart(TimeSpan.Zero);
            Assert.Null(TestHost.Find<WelcomePopup>());
            Assert.Equal(2000, Wallet.Instance.Balance);
        }

        [Fact]
        public void DailyRewardFollowsTheStreakOncePerDay()
        {
            // The balance starts at 0, so afterwards it equals exactly the rewards collected.
            BootReturning(0);
            Assert.Null(TestHost.Find<PeriodicRewardPopup>());

            Restart(TimeSpan.FromDays(1));
            var days = TestHost.Find<PeriodicRewardPopup>().GetComponentsInChildren<PeriodicRewardItemView>();
            // On the next day's popup the first day's value is hidden and the second day's value
            // is shown.
            Assert.Equal(new[] { false, true }, days.Take(2).Select(d => ((Component)global::Player.SceneKit.Get(d, "rewardValue")).gameObject.activeInHierarchy));
            TestHost.Tap("PeriodicRewardPopup.CollectReward");
            TestHost.Run(5);
            // Collecting on day two adds 750 to the empty wallet.
            Assert.Equal(750, Wallet.Instance.Balance);
            Assert.Contains("\"bonus_category\":\"day_2\"", TestHost.Params("daily_bonus_collect"));
            Assert.Contains(VoxelBusters.NativePlugins.NPBinding.NotificationService.ScheduledNotifications,
                n => n.AlertBody.Contains("free chips"));

            // Day 3 from the first run is two days after the day-two collection; this collect adds
            // 500, taking the balance from 750 to 1250.
            Restart(TimeSpan.FromDays(3));
            TestHost.Tap("PeriodicRewardPopup.CollectReward");
            TestHost.Run(5);
            Assert.Equal(1250, Wallet.Instance.Balance);
        }

        [Fact]
        public void CarouselChangesCasinoAndStopsAtTheLast()
        {
            BootReturning(6000);
            // Six next taps across five pages: the last two find no further page, so the carousel
            // stays on page 4.
            for (int i = 0; i < 6; i++)
            {
                TestHost.Tap("PaginatedScrollRect.NextPage");
                TestHost.Run(1);
            }

            Assert.Equal(4, TestHost.Find<PaginatedScrollRect>().Page);
            var indicators = TestHost.Find<PageCounter>().GetComponentsInChildren<Toggle>();
            Assert.Equal(new[] { false, false, false, false, true }, indicators.Select(t => t.isOn).ToArray());
            Assert.Equal("Monaco_Background", ((Image)global::Player.SceneKit.Get(TestHost.Find<MainMenu>(), "gameModeBG")).sprite.name);
            var lockers = UnityEngine.Object.FindObjectsOfType<GameModeLocker>();
            // With 6000 chips the first two casinos are open and the last three are locked.
            Assert.Equal(new[] { false, false, true, true, true }, lockers.Select(l => l.Locked).ToArray());
        }

        [Fact]
        public void PlayLoadsTheTableOrOffersChipsForALockedCasino()
        {
            // With 1000 chips, casino 4 answers play with the insufficient-coins popup, casino 2
            // with a popup whose type name contains NotEnoughChips, and casino 0 loads the table.
            BootReturning(1000);
            TestHost.Tap("PaginatedScrollRect.MoveToPage 4");
            TestHost.Run(2);
            TestHost.Tap("MainMenu.OnPlayButton");
            Assert.IsType<InsufficientCoinsPopup>(TestHost.Top());

            TestHost.Tap("PaginatedScrollRect.MoveToPage 2");
            TestHost.Run(2);
            TestHost.Tap("MainMenu.OnPlayButton");
            Assert.Contains("NotEnoughChips", TestHost.Top().GetType().Name);

            TestHost.Top().Close();
            TestHost.Tap("PaginatedScrollRect.MoveToPage 0");
            TestHost.Run(2);
            TestHost.Tap("MainMenu.OnPlayButton");
            // One second of frames lets the Game scene load.
            TestHost.Run(1);
            Assert.True(TestHost.Loaded("Game"));
        }

        [Fact]
        public void CoachMarksGuideTheNewPlayerAndPointToAnUnlockedCasino()
        {
            // Three boots cover three players: a new one is pointed at the play button, one who
            // has seen the tutorial at the daily quests, and a returning one with 6000 chips at a
            // newly open casino.
            TestHost.Boot();
            TestHost.Tap("WelcomePopup.Close");
            TestHost.Tap("PeriodicRewardPopup.Close");
            Assert.NotNull(TestHost.Find<PlayGameCoachMark>());

            TestHost.Boot(path => PlayerPrefs.SetString("blackjack.tutorial.seen", "seen"));
            TestHost.Tap("WelcomePopup.Close");
            TestHost.Tap("PeriodicRewardPopup.Close");
            Assert.NotNull(TestHost.Find<DailyQuestsCoachMark>());
            Assert.True(PlayerPrefs.HasKey("DAILY_QUESTS_INTRO_COACH_MARK"));

            BootReturning(6000);
            TestHost.Run(1);
            // Confirming scrolls the carousel to page 1 and stores the coach-mark key for game
            // mode 1.
            TestHost.Tap("CasinoUnlockCoachMark.OnConfirmButtonClick");
            TestHost.Run(2);
            Assert.Equal(1, TestHost.Find<PaginatedScrollRect>().Page);
            Assert.True(PlayerPrefs.HasKey("CASINO_UNLOCK_COACH_MARK_GAME_MODE_1"));
        }

        [Fact]
        public void BackKeyClosesTheTopPopupThenQuits()
        {
            TestHost.Boot();
            // The first escape returns true and leaves the periodic reward popup on top.
            Assert.True(global::Player.Host.Execute("key escape"));
            Assert.IsType<PeriodicRewardPopup>(TestHost.Top());
            TestHost.Top().Close();
            TestHost.Run(1);
            // With no popup left, escape opens a confirmation; confirming returns false and marks
            // the application as quit.
            Assert.True(global::Player.Host.Execute("key escape"));
            Assert.IsType<ConfirmationPopup>(TestHost.Top());
            Assert.False(global::Player.Host.Execute("tap ConfirmationPopup.OnConfirmButton"));
            Assert.True(Application.hasQuit);
        }

        [Fact]
        public void MatchSummaryShowsTheMatchBackInTheLobby()
        {
            // Enters a table with the cards Ace, Nine, King, Seven and deals one hand, giving it
            // 25 seconds of frames to finish.
            TableTests.Enter(new[] { CardType.Ace, CardType.Nine, CardType.King, CardType.Seven });
            TableTests.Deal();
            TestHost.Run(25);
            TestHost.Tap("GameController.TryExitGame");
            TestHost.Tap("ConfirmationPopup.OnConfirmButton");
            TestHost.Run(1);

            // Leaving the table opens the match stats popup on top.
            Assert.IsType<MatchStatsPopup>(TestHost.Top());
            var preview = TestHost.Find<MatchStatsPreview>();
            // The summary shows one bet and one blackjack; the balance text contains 75 and the
            // starting chips text contains 2.
            Assert.Equal(new[] { "1", "1" }, new[] { "bets", "blackjacks" }.Select(f => ((Text)global::Player.SceneKit.Get(preview, f)).text).ToArray());
            Assert.Contains("75", ((Text)global::Player.SceneKit.Get(preview, "chipsBalance")).text);
            Assert.Contains("2", ((Text)global::Player.SceneKit.Get(preview, "chipsInit")).text);
        }
    }
}
