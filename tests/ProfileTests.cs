/*
 * Opens the profile, statistics and ranking screens and reads their text through Label, which
 * finds a child Text by its GameObject name. The tests check that a cancelled Facebook login
 * leaves the player as Guest with a failure popup. They also check that saved room_stats JSON is
 * summed across casinos and formatted, and that the ranking marks the player's own row. Navigation
 * back is checked through the active scene name.
 */
using System.Linq;
using AndroidStandIns;
using Blackjack.Game.UI;
using Blackjack.Menu.UI;
using Blackjack.Player;
using Blackjack.Player.Ranking;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Blackjack.Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// Inactive children are searched too; First throws when no Text has that name, which fails
        /// the test rather than returning null.
        /// </summary>
        private static string Label(Component parent, string name)
        {
            return parent.GetComponentsInChildren<Text>(true).First(t => t.gameObject.name == name).text;
        }

        [Fact]
        public void FacebookLoginEndsCancelledAndThePlayerStaysGuest()
        {
            TestHost.Boot();
            TestHost.Tap("MainMenu.OnProfileButton");
            TestHost.Tap("OverallProfile.OnLoginButton");

            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "login_cancel");
            Assert.Equal("Guest", PlayerModel.Get().Name);
            Assert.Equal("Guest", Label(TestHost.Find<OverallProfile>(), "login"));
            // Matching the exact type skips popups derived from ConfirmationPopup, so only the
            // plain failure popup counts, and Single fails if there are two.
            Assert.Equal("Login failed. Please try again.", Label(Object.FindObjectsOfType<ConfirmationPopup>().Single(p => p.GetType() == typeof(ConfirmationPopup)), "description"));
        }

        [Fact]
        public void StatisticsShowTheSavedRoomStatsPerCasinoAndAllTogether()
        {
            // Two casinos are saved: Las Vegas with 4 games over 5 bets, and Macau with 2 games
            // over 2 bets and no draw or blackjack counts.
            TestHost.Boot(dataPath => PlayerPrefs.SetString("room_stats",
                "{\"LasVegas\":{\"gameCount\":4,\"winCount\":2,\"loseCount\":1,\"drawCount\":1,\"blackjackCount\":1,\"maxBet\":100,\"totalBet\":250,\"numberOfbets\":5,\"averageBet\":50,\"gameTime\":3900}," +
                "\"Macau\":{\"gameCount\":2,\"winCount\":2,\"maxBet\":500,\"totalBet\":1000,\"numberOfbets\":2,\"averageBet\":500,\"gameTime\":120}}"));
            TestHost.Tap("MainMenu.OnStatsButton");
            TestHost.Run(0.2f);

            var panels = Object.FindObjectsOfType<ProfileStatsPanel>();
            var all = panels.Single(p => Label(p, "modeNameLabel") == "All casinos");
            var vegas = panels.Single(p => Label(p, "modeNameLabel") == "Las Vegas");
            // Totals are 4+2=6 games and 2+2=4 wins. Max bet is the larger, $500, and total bet is
            // 250+1000=$1,250. Average bet is 1250/7 bets ≈ 178.6, shown as $178. Time is
            // 3900+120=4020 s = 67 min, shown as 1h 7min.
            Assert.Equal(new[] { "6", "4", "$500", "$1,250", "$178", "1h 7min" }, new[] { "gameCountStats", "winCountStats", "maxBetStats", "totalBetStats", "averageBetStats", "gameTimeStats" }.Select(n => Label(all, n)));
            // Las Vegas alone: 3900 s = 65 min gives 1h 5min.
            Assert.Equal(new[] { "4", "2", "1", "$50", "1h 5min" }, new[] { "gameCountStats", "winCountStats", "drawCountStats", "averageBetStats", "gameTimeStats" }.Select(n => Label(vegas, n)));
            // The win bar fills to wins over games, 2/4 = 0.5.
            Assert.Equal(0.5f, ((Image)SceneKit.Get(vegas.GetComponentsInChildren<ProfileStatItem>().First(i => i.name == "winCountStats"), "progressBar")).fillAmount);

            TestHost.Tap("ProfileController.OnBackButton");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void RankingListsThePlayerRowMarkedAndGoesBack()
        {
            TestHost.Boot();
            TestHost.Tap("WelcomePopup.OnConfirmButton");
            TestHost.Tap("MainMenu.OnProfileButton");
            TestHost.Tap("OverallProfile.OnRankingButton");

            var rows = Object.FindObjectsOfType<RankingItemView>();
            // The player's row comes last at rank 6, holding the 2000 chips from the welcome
            // reward.
            Assert.Equal(new[] { "Alice", "Bruno", "Carmen", "Dmitri", "Elena", "Guest" }, rows.Select(r => Label(r, "nameLabel")));
            RankingItemView row = rows.Last();
            Assert.Equal(new[] { "#6", "Guest", "2,000" }, new[] { "rankingLabel", "nameLabel", "chipsLabel" }.Select(n => Label(row, n)));
            // An active bgImage is what marks the player's own row.
            Assert.True(((Image)SceneKit.Get(row, "bgImage")).gameObject.activeSelf);

            // The back key alone returns to the Menu scene.
            TestHost.Key();
            TestHost.Run(0.2f);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }
    }
}
