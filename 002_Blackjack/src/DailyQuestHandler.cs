/*
 * Picks each day's quest set at random from the configured pool and advances it from game events.
 * The constructor that takes the highest unlocked casino loads the configuration and restores the
 * saved quests. It regenerates them when the stored day number is behind today. OnRoundEnd fans a
 * round result out into progress calls. All progress and streak breaks go through OnQuestProgress
 * and OnQuestSequenceBreak, which touch only a quest present exactly once in ActiveQuests. Quest
 * keeps its own progress per Id, while this class stores the active set, the last generation day
 * and three day-wide flags.
 */
using Blackjack.Configuration;
using Blackjack.Game;
using Blackjack.Game.Tutorial;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyQuestHandler
{
    /// <summary>
    /// Called with the quest whose progress has just reached its step count. It is invoked
    /// directly, so it must be assigned before any progress can complete a quest.
    /// </summary>
    public Action<Quest> QuestCompleteListener;

    private const string ACTIVE_DAILY_QUESTS_KEY = "ACTIVE_DAILY_QUESTS";
    private const string HAS_QUEST_SKIPPED_KEY = "HAS_QUEST_SKIPPED";
    private const string HAS_ALL_QUESTS_COMPLETION_REWARD_COLLECTED_KEY = "HAS_ALL_QUESTS_COMPLETION_REWARD_COLLECTED";
    private const string HAS_NEW_DAILY_QUESTS_KEY = "HAS_NEW_DAILY_QUESTS";
    private const string LAST_DAILY_QUEST_GENERATION_KEY = "LAST_DAILY_QUEST_GENERATION";

    /// <summary>
    /// Empty until quests are restored or generated, so the counting methods give zero or false
    /// before that.
    /// </summary>
    public Quest[] ActiveQuests = new Quest[0];

    private DailyQuestConfigurationData dailyQuestConfigurationData;
    /// <summary>
    /// Decides which venue-specific quests may be chosen; see GetIgnoredQuests.
    /// </summary>
    private int highestCasinoId;

    /// <summary>
    /// Restores the saved quest set only: no configuration is loaded, no regeneration happens and
    /// highestCasinoId stays 0.
    /// </summary>
    public DailyQuestHandler()
    {
        if (PlayerPrefs.HasKey(ACTIVE_DAILY_QUESTS_KEY))
        {
            ActiveQuests = JsonHelper.FromJsonArray<Quest>(PlayerPrefs.GetString(ACTIVE_DAILY_QUESTS_KEY));
        }
    }

    public DailyQuestHandler(int highestCasinoId)
    {
        this.highestCasinoId = highestCasinoId;

        LoadDailyQuestConfigurationData();

        if (PlayerPrefs.HasKey(ACTIVE_DAILY_QUESTS_KEY))
        {
            ActiveQuests = JsonHelper.FromJsonArray<Quest>(PlayerPrefs.GetString(ACTIVE_DAILY_QUESTS_KEY));

            if (PlayerPrefs.HasKey(LAST_DAILY_QUEST_GENERATION_KEY))
            {
                int lastDailyQuestGenerationTime = PlayerPrefs.GetInt(LAST_DAILY_QUEST_GENERATION_KEY, 0);
                // Counts the whole days in the clock's tick value. Regeneration happens only when
                // this is greater than the stored day, so a clock moved back keeps the current
                // set.
                int currentDay = new TimeSpan(UnbiasedTime.Instance.Now().Ticks).Days;

                if (currentDay > lastDailyQuestGenerationTime)
                {
                    DefineNewQuests();
                }
            }
            else
            {
                // Saved quests with no recorded day are kept and today is stamped, so they last
                // until the day number next grows.
                RegisterLastQuestsGenerationTime();
            }
        }
        else
        {
            // With nothing saved yet, a first set is generated, which also records today.
            DefineNewQuests();
        }
    }

    /// <summary>
    /// True when at least one active quest is complete and its reward not yet collected; an empty
    /// set gives false.
    /// </summary>
    public bool HasRewardToCollect()
    {
        int totalActiveDailyQuests = ActiveQuests.Length;

        if (totalActiveDailyQuests > 0)
        {
            for (int i = 0; i < totalActiveDailyQuests; i++)
            {
                Quest activeQuest = ActiveQuests[i];

                if (activeQuest.IsCompleted() && !activeQuest.HasRewardCollected())
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void OnDailyScreenOpen()
    {
        // HasNewDailyQuests treats 0 as new, so this ends the new state. OnDailyQuestsReset puts
        // it back to 0 at each regeneration.
        PlayerPrefs.SetInt(HAS_NEW_DAILY_QUESTS_KEY, 1);
        PlayerPrefs.Save();
    }

    public bool HasNewDailyQuests()
    {
        return PlayerPrefs.GetInt(HAS_NEW_DAILY_QUESTS_KEY, 0) == 0;
    }

    public int GetAllQuestsCompletionReward()
    {
        return dailyQuestConfigurationData.AllQuestsCompletionReward;
    }

    public bool HasAllQuestsCompletionRewardCollected()
    {
        return PlayerPrefs.GetInt(HAS_ALL_QUESTS_COMPLETION_REWARD_COLLECTED_KEY, 0) == 1;
    }

    /// <summary>
    /// Marks the bonus as taken and returns its amount without checking that all quests are
    /// complete, so the caller must do that. The flag is cleared at the next regeneration.
    /// </summary>
    public int CollectQuestsCompletionReward()
    {
        PlayerPrefs.SetInt(HAS_ALL_QUESTS_COMPLETION_REWARD_COLLECTED_KEY, 1);
        PlayerPrefs.Save();

        return dailyQuestConfigurationData.AllQuestsCompletionReward;
    }

    public void SkipQuest(Quest quest)
    {
        // Adds exactly the missing steps, so the quest completes and the listener fires. For
        // example, 3 of 10 adds 7.
        OnQuestProgress((QuestId)quest.Id, quest.StepsToComplete - quest.CurrentSteps);

        // Cleared at each regeneration; this class never reads it.
        PlayerPrefs.SetInt(HAS_QUEST_SKIPPED_KEY, 1);
        PlayerPrefs.Save();
    }

    public bool CanSkipQuest()
    {
        // Always returns false, whatever the skipped flag holds.
        return false;
    }

    public int GetTotalCompletedQuests()
    {
        int total = 0;

        for (int i = 0; i < ActiveQuests.Length; i++)
        {
            if (ActiveQuests[i].IsCompleted())
            {
                total++;
            }
        }

        return total;
    }

    #region Quest Events
    public void OnRouletteBonusCollect()
    {
        OnQuestProgress(QuestId.COLLECT_THREE_BONUS);
    }

    public void OnHandSplit()
    {
        OnQuestProgress(QuestId.SPLIT_THREE_TIMES);
    }

    public void OnPayInsurance()
    {
        OnQuestProgress(QuestId.PAY_THREE_INSURANCES);
    }

    public void OnRoundEnd(RoundResultQuestData roundResultQuestData)
    {
        Debug.Log("[DailyQuest] OnRoundEnd:\n" + roundResultQuestData.ToString());

        // Every round, whatever its outcome, counts as a played hand and as a play in its casino.
        OnCasinoPlay(roundResultQuestData.CasinoId);
        
        OnQuestProgress(QuestId.PLAY_TEN_HANDS);
        OnQuestProgress(QuestId.PLAY_TWENTY_FIVE_HANDS);
        OnQuestProgress(QuestId.PLAY_FIFTY_HANDS);

        switch (roundResultQuestData.EndingReason)
        {
            // These outcomes break the win streaks and the twice-in-a-row 21 sequence.
            case EndingReason.Lose:
            case EndingReason.Draw:
            case EndingReason.Surrender:
            case EndingReason.Busted:
                OnRoundLose();
                break;

            case EndingReason.Blackjack:
                // A blackjack counts both as a win and as reaching 21.
                OnRoundWin(roundResultQuestData);
                OnQuestProgress(QuestId.GET_BLACKJACK);
                OnQuestProgress(QuestId.GET_THREE_BLACKJACK);
                OnQuestProgress(QuestId.GET_TWENTY_ONE);
                OnQuestProgress(QuestId.GET_TWENTY_ONE_TWICE);
                break;

            case EndingReason.Win:
                {
                    OnRoundWin(roundResultQuestData);

                    
                    // WIN_SPLIT moves on a win of a split hand.
                    if (roundResultQuestData.HandSplitted)
                    {
                        OnQuestProgress(QuestId.WIN_SPLIT);
                    }

                    if (roundResultQuestData.Score == 21)
                    {
                        OnQuestProgress(QuestId.GET_TWENTY_ONE);
                        OnQuestProgress(QuestId.GET_TWENTY_ONE_TWICE);
                    }
                    else
                    {
                        // A win below 21 breaks the 21-twice sequence, while GET_TWENTY_ONE keeps
                        // its progress.
                        OnQuestSequenceBreak(QuestId.GET_TWENTY_ONE_TWICE);
                    }

                    if (roundResultQuestData.BetDoubled)
                    {
                        OnQuestProgress(QuestId.WIN_DOUBLE_FIVE_TIMES);

                        // Gives the hand total before the doubled card. Score 19 with a last card
                        // of 10 gives 9 and advances WIN_DOUBLE_WITH_NINE. Other totals advance
                        // only WIN_DOUBLE_FIVE_TIMES.
                        int cardScoreBeforeDouble = roundResultQuestData.Score - roundResultQuestData.LastCardScore;

                        if (cardScoreBeforeDouble == 9)
                        {
                            OnQuestProgress(QuestId.WIN_DOUBLE_WITH_NINE);
                        }
                        else if (cardScoreBeforeDouble == 10)
                        {
                            OnQuestProgress(QuestId.WIN_DOUBLE_WITH_TEN);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The shared path for all progress. Nothing counts while the tutorial runs, and an id that is
    /// not active exactly once is ignored. A completed quest is left alone, so the listener fires
    /// once per completion. IncrementStep caps progress at StepsToComplete.
    /// </summary>
    private void OnQuestProgress(QuestId questId, int steps = 1)
    {
        if (!TutorialController.IsTutorialRunning)
        {
            bool questIsValid = ActiveQuests.Count(x => x.Id == (int)questId) == 1;

            if (questIsValid)
            {
                Quest quest = ActiveQuests.First(x => x.Id == (int)questId);

                if (!quest.IsCompleted())
                {
                    quest.IncrementStep(steps);

                    if (quest.IsCompleted())
                    {
                        QuestCompleteListener.Invoke(quest);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Zeroes an unfinished active quest. Unlike OnQuestProgress, it also acts while the tutorial
    /// runs. A completed quest keeps its completion.
    /// </summary>
    private void OnQuestSequenceBreak(QuestId questId)
    {
        bool questIsValid = ActiveQuests.Count(x => x.Id == (int)questId) == 1;

        if (questIsValid)
        {
            Quest quest = ActiveQuests.First(x => x.Id == (int)questId);

            if (!quest.IsCompleted())
            {
                quest.ResetProgression();
            }
        }
    }
    #endregion

    /// <summary>
    /// Replaces the active set with TotalDailyQuests quests drawn from the configuration, then
    /// saves them and stamps today.
    /// </summary>
    private Quest[] DefineNewQuests()
    {
        // Clears the completion-bonus, new and skipped flags for the new day.
        OnDailyQuestsReset();

        // A working copy, so picks can be removed without changing the configuration's pool.
        // Yesterday's quests are dropped from it below, so none repeats on the next day.
        List<Quest> somethingToChoseFrom = new List<Quest>(dailyQuestConfigurationData.Quests);

        for (int i = 0; i < ActiveQuests.Length; i++)
        {
            Quest activeQuest = ActiveQuests[i];

            // Progress is stored per quest Id, so outgoing quests are zeroed here. That lets a
            // quest picked again on a later day start from nothing.
            activeQuest.ResetProgression();
            activeQuest.ResetCollectedState();

            // Removing already existing quests from our list
            somethingToChoseFrom.Remove(somethingToChoseFrom.Find(x => x.Id == activeQuest.Id));
        }

        int[] questsLevel = new int[dailyQuestConfigurationData.TotalDailyQuests];

        for (int i = 0; i < dailyQuestConfigurationData.TotalDailyQuests; i++)
        {
            ActiveQuestConfigurationData activeQuestConfigurationData = dailyQuestConfigurationData.ActiveQuestsConfigurationData[i];

            // Random.Range with ints excludes its upper bound, hence the +1: minimum 1 and maximum
            // 2 give level 1 or 2. Slot i reads ActiveQuestsConfigurationData[i], so that array
            // needs TotalDailyQuests entries.
            questsLevel[i] = UnityEngine.Random.Range(activeQuestConfigurationData.MinimumRandomLevel, activeQuestConfigurationData.MaximumRandomLevel + 1);
        }

        ActiveQuests = new Quest[dailyQuestConfigurationData.TotalDailyQuests];

        string log = "[DailyQuest] " + dailyQuestConfigurationData.TotalDailyQuests + " new DailyQuests have been activated:";

        List<QuestId> ignoredQuests = GetIgnoredQuests();

        for (int i = 0; i < dailyQuestConfigurationData.TotalDailyQuests; i++)
        {
            // Candidates must match the slot's level and must not be venue quests locked out by
            // GetIgnoredQuests. FindAll runs at once, so the captured loop index is the current
            // one.
            Predicate<Quest> condition = (x) => (x.DifficultLevel == questsLevel[i] && !ignoredQuests.Contains((QuestId)x.Id));

            List<Quest> quests = somethingToChoseFrom.FindAll(condition);

            // Each slot needs at least one candidate. The pick leaves the pool, so one day never
            // holds the same quest twice.
            Quest quest = quests[UnityEngine.Random.Range(0, quests.Count)];
            ActiveQuests[i] = quest;

            log += "\n - " + quest.Title;

            somethingToChoseFrom.Remove(quest);
        }

        Debug.Log(log);

        // Only the quest definitions are saved here, because progress and collected flags already
        // sit in their own keys.
        SaveActiveQuests();
        RegisterLastQuestsGenerationTime();

        return ActiveQuests;
    }

    private void SaveActiveQuests()
    {
        PlayerPrefs.SetString(ACTIVE_DAILY_QUESTS_KEY, JsonHelper.ToJsonArray<Quest>(ActiveQuests));
        PlayerPrefs.Save();
    }

    private void LoadDailyQuestConfigurationData()
    {
        string configurationText = GameConfig.Instance.GetDailyQuestsConfigJSON();

        // Rewards are filled from the per-level table before the configuration check runs.
        dailyQuestConfigurationData = JsonUtility.FromJson<DailyQuestConfigurationData>(configurationText);

        dailyQuestConfigurationData.DefineQuestsReward();

        dailyQuestConfigurationData.CheckConfigurationValid();
    }

    private void OnCasinoPlay(int casinoId)
    {
        // Casino 0 has no play quest, and ids above 4 do nothing.
        switch (casinoId)
        {
            case 1:
                OnQuestProgress(QuestId.PLAY_CARIBBEAN_CASINO);
                break;

            case 2:
                OnQuestProgress(QuestId.PLAY_SINGAPORE_CASINO);
                break;

            case 3:
                OnQuestProgress(QuestId.PLAY_MONACO_CASINO);
                break;

            case 4:
                OnQuestProgress(QuestId.PLAY_MACAO_CASINO);
                break;
        }
    }

    private void OnCasinoWin(int casinoId, int chipsReceived)
    {
        switch (casinoId)
        {
            case 0:
                // Chip quests advance by the chips won, not by one: a 300-chip win moves a
                // 1000-step quest from 0 to 300. Only casinos 0 to 2 have such quests.
                OnQuestProgress(QuestId.GET_ONE_THOUSAND_CHIPS_MONTE_VIDEO, chipsReceived);
                break;

            case 1:
                OnQuestProgress(QuestId.GET_TWO_THOUSAND_CHIPS_CARIBBEAN, chipsReceived);
                break;

            case 2:
                OnQuestProgress(QuestId.GET_FIVE_THOUSAND_CHIPS_SINGAPORE, chipsReceived);
                break;
        }
    }

    private void OnRoundWin(RoundResultQuestData roundResultQuestData)
    {
        OnCasinoWin(roundResultQuestData.CasinoId, roundResultQuestData.ChipsReceived);

        // Bets at or above the configured maximum count as maximum-bet wins.
        if(roundResultQuestData.Bet >= GameConfig.Instance.MaxBet)
        {
            OnQuestProgress(QuestId.WIN_MAXIMUM_BET);
        }

        // Streak quests count every win and are zeroed by OnRoundLose, so their step count is the
        // streak length needed.
        OnQuestProgress(QuestId.THREE_WINS_IN_A_ROW);
        OnQuestProgress(QuestId.FOUR_WINS_IN_A_ROW);
        OnQuestProgress(QuestId.FIVE_WINS_IN_A_ROW);
        OnQuestProgress(QuestId.TWENTY_FIVE_WINS);
    }

    private void OnRoundLose()
    {
        OnQuestSequenceBreak(QuestId.GET_TWENTY_ONE_TWICE);
        OnQuestSequenceBreak(QuestId.THREE_WINS_IN_A_ROW);
        OnQuestSequenceBreak(QuestId.FOUR_WINS_IN_A_ROW);
        OnQuestSequenceBreak(QuestId.FIVE_WINS_IN_A_ROW);
    }

    private List<QuestId> GetIgnoredQuests()
    {
        // All venue-specific quests start excluded, and the switch frees only those of
        // highestCasinoId. With id 2, only the Singapore play and chips quests can be picked; the
        // Caribbean ones stay out. An id outside 0 to 4 excludes all seven.
        List<QuestId> questIdsToIgnore = new List<QuestId>()
        {
            QuestId.GET_ONE_THOUSAND_CHIPS_MONTE_VIDEO,
            QuestId.GET_TWO_THOUSAND_CHIPS_CARIBBEAN,
            QuestId.GET_FIVE_THOUSAND_CHIPS_SINGAPORE,
            QuestId.PLAY_CARIBBEAN_CASINO,
            QuestId.PLAY_SINGAPORE_CASINO,
            QuestId.PLAY_MONACO_CASINO,
            QuestId.PLAY_MACAO_CASINO
        };

        switch (highestCasinoId)
        {
            case 0:
                questIdsToIgnore.Remove(QuestId.GET_ONE_THOUSAND_CHIPS_MONTE_VIDEO);
                break;

            case 1:
                questIdsToIgnore.Remove(QuestId.PLAY_CARIBBEAN_CASINO);
                questIdsToIgnore.Remove(QuestId.GET_TWO_THOUSAND_CHIPS_CARIBBEAN);
                break;

            case 2:
                questIdsToIgnore.Remove(QuestId.PLAY_SINGAPORE_CASINO);
                questIdsToIgnore.Remove(QuestId.GET_FIVE_THOUSAND_CHIPS_SINGAPORE);
                break;

            case 3:
                questIdsToIgnore.Remove(QuestId.PLAY_MONACO_CASINO);
                break;

            case 4:
                questIdsToIgnore.Remove(QuestId.PLAY_MACAO_CASINO);
                break;
        }

        return questIdsToIgnore;
    }

    private void OnDailyQuestsReset()
    {
        PlayerPrefs.SetInt(HAS_ALL_QUESTS_COMPLETION_REWARD_COLLECTED_KEY, 0);
        PlayerPrefs.SetInt(HAS_NEW_DAILY_QUESTS_KEY, 0);
        PlayerPrefs.SetInt(HAS_QUEST_SKIPPED_KEY, 0);
        PlayerPrefs.Save();
    }

    private void RegisterLastQuestsGenerationTime()
    {
        // Uses the same day count as the constructor's check, so the two compare like with like.
        int currentDay = new TimeSpan(UnbiasedTime.Instance.Now().Ticks).Days;

        PlayerPrefs.SetInt(LAST_DAILY_QUEST_GENERATION_KEY, currentDay);
        PlayerPrefs.Save();
    }
}
