/*
 * Plays the tutorial through the table helpers imported from TableTests (Enter, Click, PlayRound,
 * RoundEnd) and checks AppDataTracker's step counter, the sent triggers and PlayerPrefs. One test
 * goes through every step, then checks that rounds after the tutorial count toward a quest. The
 * theory checks that cancelling the dialog, or confirming it and then quitting, both mark the
 * tutorial seen.
 */
using System.Linq;
using AndroidStandIns;
using Blackjack.Configuration;
using Blackjack.Game;
using Blackjack.Game.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Blackjack.Tests.TableTests;
using static Blackjack.Game.Data.CardType;

namespace Blackjack.Tests
{
    public class TutorialTests
    {
        [Fact]
        public void FirstGameWalksTheStepsOnTheTutorialDeck()
        {
            Enter(new CardType[0], tutorialSeen: false);
            TestHost.Tap("TutorialDialog.OnConfirm");
            Assert.Equal(0, AppDataTracker.Instance.LastTutorialStep);
            // A plain touch passes the steps that have no button, which is why the step goes from
            // 0 to 2 after one chip click.
            global::Player.Host.Execute("touch");
            Click("Chip1");
            Assert.Equal(2, AppDataTracker.Instance.LastTutorialStep);
            Click("Deal");
            TestHost.Run(3);
            // Fourteen points here comes from the tutorial deck, since Enter was given no cards.
            Assert.Contains("\"player_cards_points\":\"14\"", TestHost.Params("round_start"));
            Click("Hit");
            Assert.Equal(3, AppDataTracker.Instance.LastTutorialStep);
            global::Player.Host.Execute("touch");
            Click("Hit");
            Assert.Equal(5, AppDataTracker.Instance.LastTutorialStep);
            Click("Stand");
            TestHost.Run(15);
            // Takes the text after "result":" up to the next quote, so {"result":"win",...} gives
            // win.
            Assert.Equal("win", RoundEnd().Split("\"result\":\"")[1].Split('"')[0]);
            Assert.Equal(7, AppDataTracker.Instance.LastTutorialStep);

            // Fixing the first cards keeps the round's outcome independent of the shuffle.
            DealingShoe.Instance.SetFirstCards(new[] { Ten, Ten, Nine, Seven }.ToList());
            PlayRound();
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "tutorial_end");
            Assert.Equal("seen", PlayerPrefs.GetString("blackjack.tutorial.seen"));
            // Read after the tutorial ended, so the next round must add exactly one.
            int played = PlayerPrefs.GetInt("QUEST_PROGRESS_2");
            DealingShoe.Instance.SetFirstCards(new[] { Ten, Ten, Nine, Seven }.ToList());
            PlayRound();
            Assert.Equal(played + 1, PlayerPrefs.GetInt("QUEST_PROGRESS_2"));
        }

        [Theory]
        [InlineData(false, "click_tutorial_cancel")]
        [InlineData(true, "tutorial_quit")]
        public void DecliningOrQuittingMarksTheTutorialSeen(bool confirm, string trigger)
        {
            Enter(new CardType[0], tutorialSeen: false);
            TestHost.Tap(confirm ? "TutorialDialog.OnConfirm" : "TutorialDialog.OnCancel");
            if (confirm)
            {
                // Escape opens the quit confirmation; confirming it should send tutorial_quit and
                // return to Menu.
                TestHost.Key();
                TestHost.Tap("ConfirmationPopup.OnConfirmButton");
                TestHost.Run(1);
                Assert.Equal("Menu", SceneManager.GetActiveScene().name);
            }
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == trigger);
            Assert.Equal("seen", PlayerPrefs.GetString("blackjack.tutorial.seen"));
        }
    }
}
