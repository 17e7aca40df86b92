using System.Linq;
using AndroidStandIns;
using Blackjack.Game;
using Blackjack.Game.Data;
using Blackjack.Player;
using UnityEngine;
using Xunit;
using static Blackjack.Game.Data.CardType;

namespace Blackjack.Tests
{
    public class TableTests
    {
        // Enters Las Vegas from the lobby (tutorial seen), the shoe stacked with the given cards: player, dealer, player, dealer, then draws.
        internal static void Enter(CardType[] cards, bool tutorialSeen = true)
        {
            TestHost.Boot(data =>
            {
                if (tutorialSeen)
                {
                    PlayerPrefs.SetString("blackjack.tutorial.seen", "seen");
                }
            });
            TestHost.Tap("WelcomePopup.Close");
            TestHost.Tap("PeriodicRewardPopup.CollectReward");
            TestHost.Tap("MainMenu.OnPlayButton");
            TestHost.Run(8);
            DealingShoe.Instance.SetFirstCards(cards.ToList());
        }

        internal static void Click(params string[] names)
        {
            foreach (string name in names)
            {
                global::Player.Host.Click(name);
                TestHost.Run(0.1f);
            }
        }

        internal static string RoundEnd()
        {
            return NativeAppEngineAPI.ExecutedTriggers.Last(t => t.Name == "round_end").JsonParams;
        }

        [Theory]
        [InlineData(new[] { Ace, Nine, King, Seven }, "", 75, "blackjack")]
        [InlineData(new[] { Ten, Ten, Nine, Seven }, "Stand", 50, "win")]
        [InlineData(new[] { Ten, Ten, Eight, Eight }, "Stand", 0, "draw")]
        [InlineData(new[] { Ten, Ten, Seven, Nine }, "Stand", -50, "lose")]
        [InlineData(new[] { Ten, Ten, Six, Seven, King }, "Hit", -50, "busted")]
        public void RoundPaysByTheRules(CardType[] cards, string action, int delta, string result)
        {
            Enter(cards);
            int start = Wallet.Instance.Balance;
            Click("Chip2", "Deal");
            TestHost.Run(3);
            Assert.Equal(start - 50, Wallet.Instance.Balance);
            Click(action);
            TestHost.Run(12);

            Assert.Equal(start + delta, Wallet.Instance.Balance);
            Assert.Contains("\"result\":\"" + result + "\"", RoundEnd());
            Assert.Contains("\"delta_chips\":\"" + delta + "\"", RoundEnd());
        }
    }
}
