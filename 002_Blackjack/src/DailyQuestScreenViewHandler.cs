/*
 * Builds and holds the quest screen's rows: each QuestDisplayData becomes an instantiated row
 * whose skip and collect buttons call the data's actions. Rows are kept in questsList in the order
 * they were added, so a row's position there is the quest index that OnQuestSkip receives. The
 * arrays from GetProgressBars and GetSkipButtons follow that same order for the coach mark.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestScreenViewHandler : MonoBehaviour
{
    [SerializeField] private RectTransform questsListContainer;
    [SerializeField] private QuestListItemEvents questListItemPrefab;
    [SerializeField] private RectTransform remainingTimeContainer;
    [SerializeField] private Text remainingTimeToResetText;

    /// <summary>
    /// The index here matches the order of AddQuestListItem calls, and nothing is ever removed.
    /// </summary>
    private List<QuestListItemEvents> questsList = new List<QuestListItemEvents>();

    public void AddQuestListItem(QuestDisplayData questDisplayData)
    {
        var questListItemEvents = Instantiate(questListItemPrefab);
        questListItemEvents.SkipQuestListener = new TweenCallback(questDisplayData.OnQuestSkip);
        questListItemEvents.CollectQuestRewardListener = new TweenCallback(questDisplayData.OnCollectQuestReward);
        questListItemEvents.SetQuest(questDisplayData.Quest, questDisplayData.CanSkipQuest);
        // Passing false as worldPositionStays keeps the prefab's own layout values rather than its
        // world position when it moves into the container.
        questListItemEvents.transform.SetParent(questsListContainer, false);

        questsList.Add(questListItemEvents);
    }

    public void UpdateRemainingTime(string formattedRemainingTime)
    {
        remainingTimeToResetText.text = "daily.mission.remainingtime".Localize() + " " + formattedRemainingTime;
    }

    public void SetSkipButtonsInteractable(bool interactable)
    {
        for (int i = 0; i < questsList.Count; i++)
        {
            questsList[i].SetSkipButtonInteractable(interactable);
        }
    }

    /// <summary>
    /// After any successful skip, every row's skip button is hidden, not just the skipped one, so
    /// no further skip is offered while this screen lives.
    /// </summary>
    public void OnQuestSkip(int questIndex)
    {
        questsList[questIndex].OnQuestSkipSuccessfully();

        for (int i = 0; i < questsList.Count; i++)
        {
            questsList[i].SetSkipButtonEnable(false);
        }
    }

    public RectTransform GetRemainingTimeContainer()
    {
        return remainingTimeContainer;
    }

    public RectTransform GetQuestsListContainer()
    {
        return questsListContainer;
    }

    public RectTransform[] GetProgressBars()
    {
        int total = questsList.Count;
        RectTransform[] progressBars = new RectTransform[total];

        for (int i = 0; i < total; i++)
        {
            progressBars[i] = questsList[i].ViewHandler.GetProgressBarContainer();
        }

        return progressBars;
    }

    public RectTransform[] GetSkipButtons()
    {
        int total = questsList.Count;
        RectTransform[] skipButtons = new RectTransform[total];

        for (int i = 0; i < total; i++)
        {
            skipButtons[i] = questsList[i].ViewHandler.GetSkipQuestButton().GetComponent<RectTransform>();
        }

        return skipButtons;
    }
}
