/*
 * Popup for a completed daily quest, with an extra-bonus branch once all quests are done. The
 * caller fills it through SetQuest, SetQuestsProgress, SetGameRoom and SetCurrentScreenName.
 * OnShow and OnAllQuestsCompletedShow send tracking events. The collect buttons bump PlayerPrefs
 * counters, send tracking, and invoke the reward listeners before playing exit animations. OnHide
 * runs the hide listener and closes the popup. The game stays paused from Start until OnHide or
 * destruction.
 */
using System;
using Blackjack.Configuration;
using Blackjack.Player;
using Manifesto.Audio;
using Manifesto.UI.Popup;
using Manifesto.Utils;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestCompletePopup : GenericPopup
{

    /// <summary>
    /// The collect handlers invoke these without a null check, so each listener must be set before
    /// its button can be pressed.
    /// </summary>
    public Action CollectRewardListener;
    public Action CollectExtraBonusRewardListener;

    public Action OnHideListener;

    private const string TOTAL_DAILY_QUEST_REWARD_COLLECT_KEY = "TOTAL_DAILY_QUEST_REWARD_COLLECT";
    private const string TOTAL_EXTRA_BONUS_REWARD_COLLECT_KEY = "TOTAL_EXTRA_BONUS_REWARD_COLLECT";

    [SerializeField] private Text titleText;
    [SerializeField] private Text descriptionText;
    [SerializeField] private Text rewardText;
    [SerializeField] private Image questIcon;
    [SerializeField] private ProgressViewHandler progressViewHandler;
    [SerializeField] private DailyQuestImagesDatabase dailyQuestImagesDatabase;
    [SerializeField] private Animator animator;

    private int questId;
    private int questReward;
    private string gameRoom;
    private string currentScreenName;

    private void Start()
    {
        // Freezes game time for as long as the popup lives; both OnHide and OnDestroy set it back
        // to 1.
        Time.timeScale = 0;
    }

    private void OnDestroy()
    {
        Time.timeScale = 1;
    }

    public void OnShow()
    {
        AudioSource audio = AudioManager.Instance.Play(AudioManager.Instance.Data.DailyMissionComplete);
        // Turns off looping on the returned source so the sound plays only once.
        audio.loop = false;

        // The reported total is the count of collected quest rewards so far, because the counter
        // is bumped only on collect.
        TrackingManager.SendMissionCompletedEvent("daily_mission_completed_show", currentScreenName, questReward, questId, GetTotalDailyQuestRewardCollect());
    }

    public void OnAllQuestsCompletedShow()
    {        
        // Passes -1 as the quest id, as the extra-bonus collect click does too.
        TrackingManager.SendMissionCompletedEvent("all_missions_completed_show", currentScreenName, questReward, -1, GetTotalExtraBonusRewardCollect());
    }

    public void OnHide()
    {
        Time.timeScale = 1;

        if (OnHideListener != null)
        {
            OnHideListener();
        }

        Close();
    }

    public void SetCurrentScreenName(string screenName) {
        currentScreenName = screenName;
    }

    public void SetGameRoom(string gameRoom) {
        this.gameRoom = gameRoom;
    }

    public void SetQuest(Quest quest)
    {
        questId = quest.Id;
        questReward = quest.Reward;
        titleText.text = quest.Title;
        descriptionText.text = quest.Description;

        rewardText.text = "+" + questReward;

        questIcon.sprite = dailyQuestImagesDatabase.GetImageByName(quest.IconName);
    }

    public void OnCloseButtonClick()
    {
        animator.Play("Hide");
    }

    public void OnCollectRewardButtonClick()
    {
        IncrementDailyQuestRewardCollect();

        // A set screen name replaces the default source; for example, a screen name of lobby sends
        // lobby.
        string source = "popup_daily_mission_completed";
        if (!string.IsNullOrEmpty(currentScreenName)) {
            source = currentScreenName;
        }

        // The balance is read before CollectRewardListener runs, so it excludes any change that
        // listener makes.
        TrackingManager.SendMissionCollectClickEvent(source, questId, Wallet.Instance.Balance, gameRoom);

        CollectRewardListener();

        animator.Play("Collect Reward");
    }

    public void OnCollectExtraBonusButtonClick()
    {
        IncrementExtraBonusRewardCollect();

        string source = "popup_all_daily_missions_completed";
        if (!string.IsNullOrEmpty(currentScreenName)) {
            source = currentScreenName;
        }

        TrackingManager.SendMissionCollectClickEvent(source, -1, Wallet.Instance.Balance, gameRoom);

        CollectExtraBonusRewardListener();

        OnCloseButtonClick();
        animator.Play("Hide Extra Bonus");
    }

    public void SetQuestsProgress(int totalQuests, int progress)
    {
        progressViewHandler.DefineGoal(totalQuests);
        progressViewHandler.SetProgress(progress);
        // The bonus flag is set only on an exact match: progress 3 of 3 sets it, while 2 of 3
        // clears it.
        bool extraBonus = (progress == totalQuests);
        animator.SetBool("SHOW_EXTRA_BONUS", extraBonus);
    }

    private void IncrementDailyQuestRewardCollect()
    {
        int totalDailyQuestCollect = PlayerPrefs.GetInt(TOTAL_DAILY_QUEST_REWARD_COLLECT_KEY, 0);
        // The pre-increment stores the new count (for example, 4 becomes 5), and Save writes it
        // out right away.
        PlayerPrefs.SetInt(TOTAL_DAILY_QUEST_REWARD_COLLECT_KEY, ++totalDailyQuestCollect);
        PlayerPrefs.Save();
    }

    private int GetTotalDailyQuestRewardCollect()
    {
        return PlayerPrefs.GetInt(TOTAL_DAILY_QUEST_REWARD_COLLECT_KEY, 0);
    }

    private void IncrementExtraBonusRewardCollect()
    {
        int totalExtraBonusRewardCollect = PlayerPrefs.GetInt(TOTAL_EXTRA_BONUS_REWARD_COLLECT_KEY, 0);
        PlayerPrefs.SetInt(TOTAL_EXTRA_BONUS_REWARD_COLLECT_KEY, ++totalExtraBonusRewardCollect);
        PlayerPrefs.Save();
    }

    private int GetTotalExtraBonusRewardCollect()
    {
        return PlayerPrefs.GetInt(TOTAL_EXTRA_BONUS_REWARD_COLLECT_KEY, 0);
    }
}
