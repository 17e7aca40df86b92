using System;
using Blackjack.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Blackjack.Tests
{
    public class RouletteTests
    {
        private static void OpenWheel()
        {
            SceneManager.LoadScene("Roulette", LoadSceneMode.Additive);
            TestHost.Run(1.5f);
        }

        [Fact]
        public void FirstSpinGivesSectionZeroAndCollectClosesTheWheel()
        {
            TestHost.Boot();
            int balance = Wallet.Instance.Balance;
            OpenWheel();
            Assert.NotNull(TestHost.Find<BonusRouletteCoachMark>());
            Assert.True(PlayerPrefs.HasKey("ROULETTE_BONUS_COACH_MARK"));

            TestHost.Tap("RouletteScreenEvents.OnRouletteButtonClick");
            TestHost.Run(1f);
            TestHost.Tap("RouletteScreenEvents.OnRouletteButtonClick");
            TestHost.Run(5f);

            Assert.Equal(balance + 1000, Wallet.Instance.Balance);
            Assert.Equal(1, PlayerPrefs.GetInt("roulette_num_times_collected"));
            DateTime spun = DateTime.Parse(PlayerPrefs.GetString("last_roulette_usage"));
            Assert.InRange((DateTime.Now - spun).TotalSeconds, 0, 30);
            var note = Assert.Single(NPBinding.NotificationService.ScheduledNotifications, n => n.AndroidProperties.Tag == "roulette_reward");
            Assert.InRange((note.FireDate - DateTime.Now).TotalHours, 3.9, 4.1);
            Assert.False(Wallet.Instance.Rewards.RouletteRewards.IsRouletteAvailable());

            global::Player.Host.Click("Collect");
            TestHost.Tap("ChipsEarnedPopupAnimation.OnExitAnimationDone");
            TestHost.Run(3f);
            Assert.DoesNotContain(SceneManager.GetLoadedScenes(), s => s.name == "Roulette");
        }
    }
}
