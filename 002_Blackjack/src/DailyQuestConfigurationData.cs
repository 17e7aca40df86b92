/*
 * Daily quest configuration as parsed by JsonUtility: the quest pool, per-slot level ranges,
 * quests per day and reward amounts.
 */
using System;
using UnityEngine;

[Serializable]
public class DailyQuestConfigurationData
{
    public Quest[] Quests;
    public ActiveQuestConfigurationData[] ActiveQuestsConfigurationData;
    public int TotalDailyQuests;
    public int[] QuestRewardByLevel;
    public int AllQuestsCompletionReward;

    public void DefineQuestsReward()
    {
        for (int i = 0; i < Quests.Length; i++)
        {
            Quest quest = Quests[i];
            // The reward table is indexed by difficulty, so a level-2 quest takes
            // QuestRewardByLevel[2].
            quest.Reward = QuestRewardByLevel[quest.DifficultLevel];
        }
    }

    public void CheckConfigurationValid()
    {
        string errorMessage = "Invalid DailyQuest configuration data: ";

        if (QuestRewardByLevel.Length != TotalDailyQuests)
        {
            errorMessage += "QuestRewardByLevel size must be the same as TotalDailyQuests field.";

            throw new Exception(errorMessage);
        }
    }
}
