/*
 * Tests of the daily quests: which quests each day offers, how rounds and table events move their
 * progress, and collecting rewards and the completion bonus on the quests screen. Each test starts
 * with TestHost.Boot. Progress is checked through PlayerPrefs keys made of QUEST_PROGRESS_ and the
 * quest id. Days are changed by setting UnbiasedTime.Offset. The screen tests tap or click named
 * controls, then advance frames with TestHost.Run before asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AndroidStandIns;
using Blackjack.Configuration;
using Blackjack.Game;
using Blackjack.Game.Tutorial;
using Blackjack.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Blackjack.Tests
{
    public class DailyQuestTests
    {
        /// <summary>
        /// Quest ids that must never appear among the picks of a handler built with 1, on any
        /// simulated day.
        /// </summary>
        private static readonly int[] OtherCasinoQuests = { 14, 16, 20, 21, 22 };

        /// <summary>
        /// Reads a quest's saved progress; a quest that has never advanced has no key and reads 0.
        /// </summary>
        private static int Progress(QuestId id)
        {
            return PlayerPrefs.GetInt("QUEST_PROGRESS_" + (int)id, 0);
        }

        [Fact]
        public void EachDayGetsOneQuestPerSlotByLevelWithoutYesterdaysOrClosedCasinos()
        {
            TestHost.Boot();
            // A fixed seed makes the random picks the same on every run.
            UnityEngine.Random.InitState(7);
            int[] yesterday = null;
            for (int day = 1; day < 7; day++)
            {
                // Offset is set to the day number rather than added to, so the passes cover days 1
                // through 6 after the start.
                UnbiasedTime.Offset = TimeSpan.FromDays(day);
                Quest[] quests = new DailyQuestHandler(1).ActiveQuests;
                // A second handler built on the same day must list the same ids in the same order,
                // so the day's pick is stored under ACTIVE_DAILY_QUESTS and not drawn again.
                Assert.Equal(quests.Select(q => q.Id), new DailyQuestHandler(1).ActiveQuests.Select(q => q.Id));
                Assert.Equal(3, quests.Length);
                // The three slots are graded by difficulty: 0, then 1, then 1 or 2. Only the first
                // two rewards are fixed, at 250 and 500.
                Assert.Equal(0, quests[0].DifficultLevel);
                Assert.Equal(1, quests[1].DifficultLevel);
                Assert.Contains(quests[2].DifficultLevel, new[] { 1, 2 });
                Assert.Equal(new[] { 250, 500 }, new[] { quests[0].Reward, quests[1].Reward });
                Assert.Empty(quests.Select(q => q.Id).Intersect(OtherCasinoQuests));
                Assert.Equal(3, quests.Select(q => q.Id).Distinct().Count());
                if (yesterday != null)
                {
                    // No quest from yesterday is offered again, and each of yesterday's progress
                    // keys is back at 0.
                    Assert.Empty(quests.Select(q => q.Id).Intersect(yesterday));
                    Assert.All(yesterday, id => Assert.Equal(0, PlayerPrefs.GetInt("QUEST_PROGRESS_" + id)));
                }
                Assert.Contains("\"Id\":" + quests[0].Id, PlayerPrefs.GetString("ACTIVE_DAILY_QUESTS"));
                // Advancing the first quest leaves a nonzero value, so the next day's reset check
                // has something to clear.
                quests[0].IncrementStep();
                yesterday = quests.Select(q => q.Id).ToArray();
            }
        }

        [Fact]
        public void RoundsAndTableEventsAdvanceMatchingQuestsButNotDuringTheTutorial()
        {
            TestHost.Boot();
            var handler = new DailyQuestHandler(1);
            var completed = new List<int>();
            handler.QuestCompleteListener = quest => completed.Add(quest.Id);
            var ids = new[] { QuestId.THREE_WINS_IN_A_ROW, QuestId.GET_TWENTY_ONE_TWICE, QuestId.GET_BLACKJACK, QuestId.WIN_DOUBLE_WITH_NINE,
                QuestId.WIN_MAXIMUM_BET, QuestId.GET_TWO_THOUSAND_CHIPS_CARIBBEAN, QuestId.PLAY_CARIBBEAN_CASINO, QuestId.SPLIT_THREE_TIMES,
                QuestId.PAY_THREE_INSURANCES, QuestId.COLLECT_THREE_BONUS, QuestId.WIN_SPLIT };
            // Replaces the day's random pick with eleven fixed quests. The chips quest needs 2000
            // steps and the rest need 3, except the three set to 1 below, which complete on their
            // first matching round.
            handler.ActiveQuests = ids.Select(id => new Quest { Id = (int)id, StepsToComplete = id == QuestId.GET_TWO_THOUSAND_CHIPS_CARIBBEAN ? 2000 : 3 }).ToArray();
            handler.ActiveQuests[2].StepsToComplete = 1;
            handler.ActiveQuests[3].StepsToComplete = 1;
            handler.ActiveQuests[4].StepsToComplete = 1;

            // A win with 21 followed by a loss: afterwards both the win-streak and the twenty-one
            // quests read 0.
            handler.OnRoundEnd(new RoundResultQuestData { CasinoId = 1, EndingReason = EndingReason.Win, Score = 21, Bet = 10, ChipsReceived = 20 });
            handler.OnRoundEnd(new RoundResultQuestData { CasinoId = 1, EndingReason = EndingReason.Lose, Score = 18 });
            Assert.Equal(0, Progress(QuestId.THREE_WINS_IN_A_ROW));
            Assert.Equal(0, Progress(QuestId.GET_TWENTY_ONE_TWICE));
            // The blackjack and the next win bring the streak to 2, but the blackjack's score of
            // 21 leaves the twenty-one quest at 0.
            handler.OnRoundEnd(new RoundResultQuestData { CasinoId = 1, EndingReason = EndingReason.Blackjack, Score = 21, Bet = 10, ChipsReceived = 25 });
            // A score of 19 whose last card is 10 means the hand stood at 9 when the bet was
            // doubled. With the bet at the configured maximum, this round completes both
            // WIN_DOUBLE_WITH_NINE and WIN_MAXIMUM_BET.
            handler.OnRoundEnd(new RoundResultQuestData { CasinoId = 1, EndingReason = EndingReason.Win, Score = 19, LastCardScore = 10,
                BetDoubled = true, Bet = GameConfig.Instance.MaxBet, ChipsReceived = 40 });
            handler.OnHandSplit();
            handler.OnPayInsurance();
            handler.OnRouletteBonusCollect();

            Assert.Equal(2, Progress(QuestId.THREE_WINS_IN_A_ROW));
            Assert.Equal(0, Progress(QuestId.GET_TWENTY_ONE_TWICE));
            // Chips received add up over the four rounds: 20 + 0 + 25 + 40 = 85.
            Assert.Equal(85, Progress(QuestId.GET_TWO_THOUSAND_CHIPS_CARIBBEAN));
            // Each round at casino 1 counts once. After four rounds the quest reads 3, its goal,
            // having completed on the third round.
            Assert.Equal(3, Progress(QuestId.PLAY_CARIBBEAN_CASINO));
            Assert.Equal(new[] { 1, 1, 1 }, new[] { Progress(QuestId.SPLIT_THREE_TIMES), Progress(QuestId.PAY_THREE_INSURANCES), Progress(QuestId.COLLECT_THREE_BONUS) });
            // Completions are reported in the order they happened. The casino and blackjack quests
            // finish in the third round, and the maximum-bet and double quests in the fourth.
            Assert.Equal(new[] { (int)QuestId.PLAY_CARIBBEAN_CASINO, (int)QuestId.GET_BLACKJACK, (int)QuestId.WIN_MAXIMUM_BET, (int)QuestId.WIN_DOUBLE_WITH_NINE }, completed);

            Assert.Equal(0, Progress(QuestId.WIN_SPLIT));
            // OnHandSplit earlier left WIN_SPLIT at 0; only a winning round with HandSplitted set
            // moves it.
            handler.OnRoundEnd(new RoundResultQuestData { CasinoId = 1, EndingReason = EndingReason.Win, Score = 20, Bet = 10, ChipsReceived = 20, HandSplitted = true });
            Assert.Equal(1, Progress(QuestId.WIN_SPLIT));

            // The tutorial flag is a private static field, so the test sets it through reflection.
            typeof(TutorialController).GetField("isTutorialRunning", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
            handler.OnRoundEnd(new RoundResultQuestData { CasinoId = 1, EndingReason = EndingReason.Win, Score = 21, Bet = 10, ChipsReceived = 20, HandSplitted = true });
            handler.OnHandSplit();
            // With the flag on, the chips quest still grows by that round's 20 (85 to 105). The
            // split round and the split event leave WIN_SPLIT and SPLIT_THREE_TIMES at 1.
            Assert.Equal(105, Progress(QuestId.GET_TWO_THOUSAND_CHIPS_CARIBBEAN));
            Assert.Equal(1, Progress(QuestId.WIN_SPLIT));
            Assert.Equal(1, Progress(QuestId.SPLIT_THREE_TIMES));
        }

        [Fact]
        public void QuestsScreenCollectsFinishedQuestsAndTheBonusAndCloses()
        {
            TestHost.Boot();
            // The quests come from a handler built with 0. Each one's progress is set straight to
            // its goal, so every reward is ready to collect.
            Quest[] quests = new DailyQuestHandler(0).ActiveQuests;
            foreach (Quest quest in quests)
            {
                PlayerPrefs.SetInt("QUEST_PROGRESS_" + quest.Id, quest.StepsToComplete);
            }
            int balance = Wallet.Instance.Balance;
            TestHost.Tap("MainMenu.OnDailyQuestsButtonClick");
            // After one second of frames the screen is open, its coach mark is showing and both
            // flags are stored.
            TestHost.Run(1f);
            Assert.NotNull(TestHost.Find<DailyQuestsCoachMark>());
            Assert.Equal(1, PlayerPrefs.GetInt("DAILY_QUESTS_COACH_MARK"));
            Assert.Equal(1, PlayerPrefs.GetInt("HAS_NEW_DAILY_QUESTS"));
            // SceneKit.Get reads a field of the screen by name, here the label that counts down to
            // the reset.
            Assert.StartsWith("New missions in ", ((UnityEngine.UI.Text)global::Player.SceneKit.Get(TestHost.Find<DailyQuestScreenViewHandler>(), "remainingTimeToResetText")).text);

            // One collect click per quest, with half a second of frames after each click.
            for (int i = 0; i < quests.Length; i++)
            {
                global::Player.Host.Click("collectRewardButton");
                TestHost.Run(0.5f);
            }
            Assert.Equal(balance + quests.Sum(q => q.Reward), Wallet.Instance.Balance);
            Assert.All(quests, q => Assert.Equal(1, PlayerPrefs.GetInt("QUEST_REWARD_COLLECTED_" + q.Id)));
            global::Player.Host.Click("collectBonusRewardButton");
            // The completion bonus adds a fixed 2500 on top of the quest rewards.
            Assert.Equal(balance + quests.Sum(q => q.Reward) + 2500, Wallet.Instance.Balance);
            Assert.Equal(1, PlayerPrefs.GetInt("HAS_ALL_QUESTS_COMPLETION_REWARD_COLLECTED"));
            TestHost.Run(0.5f);
            // After half a second the bonus button's object is no longer active.
            Assert.False(TestHost.Find<QuestsCompletionBonusViewHandler>().GetCollectBonusRewardButton().gameObject.activeSelf);

            global::Player.Host.Click("Close");
            TestHost.Run(0.5f);
            // Closing the screen sends the quit trigger with tutorial step 2 written as a string,
            // and unloads the DailyQuests scene.
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "tutorial_daily_missions_quit" && t.JsonParams.Contains("\"tutorial_step\":\"2\""));
            Assert.False(TestHost.Loaded("DailyQuests"));
        }

        [Fact]
        public void BonusProgressReachingTheGoalCallsItsHandlerOnce()
        {
            TestHost.Boot();
            TestHost.Tap("MainMenu.OnDailyQuestsButtonClick");
            TestHost.Run(1f);
            int calls = 0;
            // The total passed equals the number of quests for the day, which reaches the bonus
            // goal. Two seconds of frames must call the handler exactly once, not once per frame.
            TestHost.Find<QuestsCompletionBonusViewHandler>().SetTotalCompletedQuests(new DailyQuestHandler(0).ActiveQuests.Length, () => calls++);
            TestHost.Run(2f);
            Assert.Equal(1, calls);
        }
    }
}
