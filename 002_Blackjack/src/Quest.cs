/*
 * One quest as loaded from configuration, with its live state kept in PlayerPrefs rather than in
 * fields. Progress and the reward-collected flag live under keys built from Id, so every Quest
 * object with the same Id shares that state and it survives restarts. The handler advances
 * progress with IncrementStep, reads completion with IsCompleted and clears state when the quest
 * leaves the active set.
 */
using Blackjack.Game;
using System;
using UnityEngine;

[Serializable]
public class Quest
{
    public int Id;
    public string IconName;
    public int DifficultLevel;
    public int StepsToComplete;
    public string CompletionMode;
    public int Reward;

    public string Title
    {
        get
        {
            // Localization keys are built from Id, so each Id needs title and description entries.
            return ("dailymission.title" + Id).Localize();
        }
    }

    public string Description
    {
        get
        {
            return ("dailymission.description" + Id).Localize();
        }
    }

    public int CurrentSteps
    {
        get
        {
            // Read from storage on every access, with 0 when nothing is saved.
            return PlayerPrefs.GetInt(GetLocalStorageQuestProgressKey(), 0);
        }
    }

    public void ResetProgression()
    {
        string localStorageQuestProgressKey = GetLocalStorageQuestProgressKey();

        PlayerPrefs.SetInt(localStorageQuestProgressKey, 0);
        PlayerPrefs.Save();
    }

    public void ResetCollectedState()
    {
        string localStorageQuestRewardCollectedKey = GetLocalStorageQuestRewardCollectedKey();

        PlayerPrefs.SetInt(localStorageQuestRewardCollectedKey, 0);
        PlayerPrefs.Save();
    }

    public bool IsCompleted()
    {
        // Exact equality works because IncrementStep never stores more than StepsToComplete.
        return CurrentSteps == StepsToComplete;
    }

    public int CollectReward()
    {
        // Marks the reward as taken and returns Reward without checking completion.
        string localStorageQuestRewardCollectedKey = GetLocalStorageQuestRewardCollectedKey();

        PlayerPrefs.SetInt(localStorageQuestRewardCollectedKey, 1);
        PlayerPrefs.Save();

        return Reward;
    }

    public bool HasRewardCollected()
    {
        string localStorageQuestRewardCollectedKey = GetLocalStorageQuestRewardCollectedKey();

        return PlayerPrefs.GetInt(localStorageQuestRewardCollectedKey, 0) == 1;
    }

    public int IncrementStep(int steps = 1)
    {
        string localStorageQuestProgressKey = GetLocalStorageQuestProgressKey();

        int progression = PlayerPrefs.GetInt(localStorageQuestProgressKey, 0);

        progression += steps;

        // Clamps overshoot: 8 of 10 plus 5 stores 10, not 13.
        if (progression >= StepsToComplete)
        {
            progression = StepsToComplete;
            Debug.LogFormat("[DailyQuest] The Quest \"{0}\" has been completed!", Title);
        }
        else
        {
            Debug.LogFormat("[DailyQuest] \"{0}\": {1} of {2}", Title, progression, StepsToComplete);
        }

        PlayerPrefs.SetInt(localStorageQuestProgressKey, progression);
        PlayerPrefs.Save();

        return progression;
    }

    private string GetLocalStorageQuestProgressKey()
    {
        return "QUEST_PROGRESS_" + Id;
    }

    private string GetLocalStorageQuestRewardCollectedKey()
    {
        return "QUEST_REWARD_COLLECTED_" + Id;
    }
}
