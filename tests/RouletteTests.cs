/*
 * Exercises the bonus roulette: reaching it from the badge and the store item, spinning, paying,
 * the cooldown and the video that resets it. Spin times come from the last_roulette_usage and
 * last_roulette_reset_usage PlayerPrefs seeded at boot. UnbiasedTime.Offset then moves the clock
 * forward to test when the spin and the reset are available again. Rewards are read from
 * Wallet.Instance.Balance, triggers from NativeAppEngineAPI and notifications from NPBinding.
 */
using System;
using System.Linq;
using AndroidStandIns;
using Blackjack.Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Blackjack.Tests
{
    public class RouletteTests
    {
        /// <summary>
        /// Loads the wheel scene on top of the current one and gives it 1.5 s of game time to come
        /// up.
        /// </summary>
        private static void OpenWheel()
        {
            SceneManager.LoadScene("Roulette", LoadSceneMode.Additive);
            TestHost.Run(1.5f);
        }

        [Fact]
        public void StoreItemOpensTheWheelWhenDueAndCountsDownOtherwise()
        {
            // A fresh boot has no spin recorded, so the spin is due and CollectBonus opens the
            // wheel.
            TestHost.Boot();
            TestHost.Tap("RouletteBadge.OnClickBadge");
            Assert.True(TestHost.Loaded("Store"));
            Assert.NotNull(TestHost.Find<BonusRouletteCoachMark>());
            global::Player.Host.Click("CollectBonus");
            TestHost.Run(2f);
            Assert.True(TestHost.Loaded("Roulette"));

            // Booting again starts a new session with a spin one hour old and a reset used just
            // now.
            TestHost.Boot(path =>
            {
                PlayerPrefs.SetString("last_roulette_usage", DateTime.Now.AddHours(-1).ToString());
                PlayerPrefs.SetString("last_roulette_reset_usage", DateTime.Now.ToString());
            });
            // The badge counts down what is left of a four-hour cooldown: four hours minus one
            // gives 3:00:00, and the seconds already run turn that into 02:59:xx.
            Assert.StartsWith("02:59:", TestHost.Find<RouletteBadge>().GetComponentInChildren<UnityEngine.UI.Text>().text);
            TestHost.Tap("RouletteBadge.OnClickBadge");
            Assert.StartsWith("02:59:", ((TMP_Text)global::Player.SceneKit.Get(TestHost.Find<RouletteStoreItemView>(), "content")).text);
            // With the spin not due and the reset just used, CollectBonus must not open the wheel.
            global::Player.Host.Click("CollectBonus");
            TestHost.Run(2f);
            Assert.False(TestHost.Loaded("Roulette"));
        }

        [Fact]
        public void StoreItemVideoMakesTheSpinDueAndCollectThenOpensTheWheel()
        {
            TestHost.Boot(path =>
            {
                // The spin is an hour old, so it is not due, and the coach mark is saved as seen.
                PlayerPrefs.SetString("last_roulette_usage", DateTime.Now.AddHours(-1).ToString());
                PlayerPrefs.SetInt("ROULETTE_BONUS_COACH_MARK", 1);
            });
            TestHost.Tap("MainMenu.OnStoreButton");
            TestHost.Run(1f);
            // The video's close asks for the next video while the app engine's events are being delivered.
            string log = TestHost.Output(() =>
            {
                global::Player.Host.Click("CollectBonus");
                TestHost.Run(1f);
            });
            // The nested video request must not log an exception.
            Assert.DoesNotContain("[Exception]", log);
            Assert.True(Wallet.Instance.Rewards.RouletteRewards.IsRouletteAvailable());
            // SkipWhile drops every trigger before the skip trigger, so this passes only if
            // CheckRewardedVideoAvailable ran after the video.
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers.SkipWhile(t => t.Name != "sm_click_roulette_bonus_rv_skip"), t => t.Name == "CheckRewardedVideoAvailable");

            // The spin is now due, so the same button opens the wheel.
            global::Player.Host.Click("CollectBonus");
            TestHost.Run(2f);
            Assert.True(TestHost.Loaded("Roulette"));
        }

        [Fact]
        public void FirstSpinGivesSectionZeroAndCollectClosesTheWheel()
        {
            TestHost.Boot();
            int balance = Wallet.Instance.Balance;
            OpenWheel();
            Assert.NotNull(TestHost.Find<BonusRouletteCoachMark>());
            Assert.True(PlayerPrefs.HasKey("ROULETTE_BONUS_COACH_MARK"));

            // The first tap starts the wheel and the second, a second later, stops it; five more
            // seconds let it settle and pay.
            TestHost.Tap("RouletteScreenEvents.OnRouletteButtonClick");
            TestHost.Run(1f);
            TestHost.Tap("RouletteScreenEvents.OnRouletteButtonClick");
            TestHost.Run(5f);

            // The first collected spin pays 1000 chips, the section zero reward.
            Assert.Equal(balance + 1000, Wallet.Instance.Balance);
            Assert.Equal("You won 1000 chips!", ((TMP_Text)global::Player.SceneKit.Get(TestHost.Find<ChipsEarnedPopupAnimation>(), "message")).text);
            Assert.Equal(1, PlayerPrefs.GetInt("roulette_num_times_collected"));
            DateTime spun = DateTime.Parse(PlayerPrefs.GetString("last_roulette_usage"));
            // last_roulette_usage is stored as local time text and must be at most 30 s old.
            Assert.InRange((DateTime.Now - spun).TotalSeconds, 0, 30);
            var note = Assert.Single(NPBinding.NotificationService.ScheduledNotifications, n => n.AndroidProperties.Tag == "roulette_reward");
            // The roulette_reward notification fires when the next spin is due, about four hours
            // on.
            Assert.InRange((note.FireDate - DateTime.Now).TotalHours, 3.9, 4.1);
            Assert.False(Wallet.Instance.Rewards.RouletteRewards.IsRouletteAvailable());

            global::Player.Host.Click("Collect");
            TestHost.Tap("ChipsEarnedPopupAnimation.OnExitAnimationDone");
            TestHost.Run(3f);
            Assert.False(TestHost.Loaded("Roulette"));
            // Moving the clock 4.01 h ahead passes the cooldown, so the spin is due again.
            UnbiasedTime.Offset = TimeSpan.FromHours(4.01);
            Assert.True(Wallet.Instance.Rewards.RouletteRewards.IsRouletteAvailable());
        }

        [Fact]
        public void TimeOutStopsTheWheelAndLaterSpinsDrawByWeight()
        {
            TestHost.Boot(path =>
            {
                // One collection already counted means this is not a first spin, so the draw goes
                // by weight.
                PlayerPrefs.SetInt("roulette_num_times_collected", 1);
                PlayerPrefs.SetInt("ROULETTE_BONUS_COACH_MARK", 1);
            });
            var rewards = Wallet.Instance.Rewards.RouletteRewards.Rewards;
            for (int i = 0; i < rewards.Length; i++)
            {
                // Only reward 3 keeps a nonzero weight, so every weighted draw must land on it.
                rewards[i].Weight = i == 3 ? 1 : 0;
            }
            int balance = Wallet.Instance.Balance;
            OpenWheel();
            Assert.Null(TestHost.Find<BonusRouletteCoachMark>());
            TestHost.Tap("RouletteScreenEvents.OnRouletteButtonClick");
            // There is no second tap: after 9 s nothing is paid yet, and by 15 s the wheel has
            // stopped by itself and paid reward 3.
            TestHost.Run(9f);
            Assert.Equal(balance, Wallet.Instance.Balance);
            TestHost.Run(6f);
            Assert.Equal(balance + rewards[3].Value, Wallet.Instance.Balance);
            // The counter goes from the seeded 1 to 2.
            Assert.Equal(2, PlayerPrefs.GetInt("roulette_num_times_collected"));
        }

        [Fact]
        public void VideoFromTheBadgeMakesASpinDueOncePerResetFrequency()
        {
            // A spin used just now makes the roulette unavailable at start.
            TestHost.Boot(path => PlayerPrefs.SetString("last_roulette_usage", DateTime.Now.ToString()));
            var roulette = Wallet.Instance.Rewards.RouletteRewards;
            Assert.False(roulette.IsRouletteAvailable());
            TestHost.Tap("RouletteBadge.OnClickBadge");
            TestHost.Tap("RouletteBadge.OnShowTooltipAnimationDone");
            TestHost.Tap("RouletteBadge.OnTooltipPlayButtonClick");

            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "sm_click_roulette_bonus_rv_skip");
            Assert.True(roulette.IsRouletteAvailable());
            // The reset video deletes the spin time rather than moving it back, and
            // is_reseted_roulette_spin records that the reset was used.
            Assert.False(PlayerPrefs.HasKey("last_roulette_usage"));
            Assert.Equal(1, PlayerPrefs.GetInt("is_reseted_roulette_spin"));
            Assert.False(roulette.IsRouletteResetAvailable());
            // The reset is available again once more than 24 hours have passed.
            UnbiasedTime.Offset = TimeSpan.FromHours(24.1);
            Assert.True(roulette.IsRouletteResetAvailable());
        }
    }
}
