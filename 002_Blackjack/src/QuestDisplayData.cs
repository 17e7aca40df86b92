/*
 * Carries one quest and its row callbacks from the screen logic to the list view.
 */
using System;

public class QuestDisplayData
{
    public Quest Quest;
    public bool CanSkipQuest;
    public Action OnQuestSkip;
    public Action OnCollectQuestReward;
}
