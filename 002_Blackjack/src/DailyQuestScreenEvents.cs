/*
 * Runs the daily quest screen. Awake builds the quest handler for the player's highest unlocked
 * casino and starts an ad availability check. Start fills the list and the completion bonus from
 * that handler, and Update counts down to the next day and listens for the back key. Each row's
 * skip and collect actions are closures made in LoadQuests that reach the handler, the wallet and
 * the view. A quest completion reported by the handler raises totalCompletedQuests and advances
 * the bonus bar. The static lastScreenName, set before the screen opens, tags coach-mark and
 * tutorial-quit events and is cleared when the screen is destroyed.
 */
using Blackjack.Configuration;
using Blackjack.Player;
using DG.Tweening;
using Manifesto.GameModes;
using UnityEngine;

public class DailyQuestScreenEvents : MonoBehaviour
{
    [SerializeField] private DailyQuestScreenViewHandler viewHandler;
    [SerializeField] private QuestsCompletionBonusViewHandler questsCompletionBonusViewHandler;
    [SerializeField] private BalanceAnimation balanceAnimation;
    [SerializeField] private RewardedVideoHandler rewardedVideoHandlerPrefab;
    [SerializeField] private GameModesConfig gameModesConfig;
    [SerializeField] private Transform coachMarkContainer;
    [SerializeField] private Transform questsCompletionBonusTopAnchorPoint;
    [SerializeField] private DailyQuestsCoachMark dailyQuestsCoachMarkPrefab;

    private DailyQuestsCoachMark coachMark;
    private RewardedVideoHandler rewardedVideoHandler;
    private DailyQuestHandler dailyQuestHandler;
    private DailyQuestsCompletionBonusAnimation dailyQuestCompletionBonusAnimation;
    /// <summary>
    /// Running count shown by the bonus bar: seeded from the handler at load and raised by the
    /// completion listener.
    /// </summary>
    private int totalCompletedQuests;
    /// <summary>
    /// Static so that a caller can set it through SetCurrentScreenName before this screen exists.
    /// </summary>
    private static string lastScreenName;

    private void Awake()
    {
        var highestUnlockedCasino = gameModesConfig.GetHighestUnlockedCasino();
        // With no unlocked casino, the handler is built with id 0.
        dailyQuestHandler = new DailyQuestHandler(highestUnlockedCasino != null ? highestUnlockedCasino.Id : 0);

        dailyQuestCompletionBonusAnimation = new DailyQuestsCompletionBonusAnimation(questsCompletionBonusViewHandler);
        viewHandler.SetSkipButtonsInteractable(false);

        rewardedVideoHandler = Instantiate(rewardedVideoHandlerPrefab);
        // The ad check reports its result through this callback, which sets every row's skip
        // button interactable or not.
        rewardedVideoHandler.onCheckAdAvailableDone = viewHandler.SetSkipButtonsInteractable;
        rewardedVideoHandler.CheckRewardedVideoAvailable();
    }

    private void Start()
    {
        TrackingManager.SendScreenTrackingEvent("daily_mission_screen_opened");
        
        // The rows must exist before the coach mark below, which gathers their progress bars and
        // skip buttons.
        LoadQuests();

        dailyQuestHandler.OnDailyScreenOpen();
        // The listener is assigned after LoadQuests, so the total it raises already holds the
        // stored count.
        dailyQuestHandler.QuestCompleteListener = quest =>
        {
            questsCompletionBonusViewHandler.SetTotalCompletedQuests(++totalCompletedQuests, OnAllQuestsComplete);
        };

        if (!dailyQuestsCoachMarkPrefab.HasCoachMarkShown())
        {
            ShowCoachMark();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButtonClick();
        }
        else
        {
            var now = UnbiasedTime.Instance.Now();
            // For example, at 22:30 the next day starts 1.5 hours away, so 5400 seconds is
            // formatted.
            var tomorrow = now.Date.AddDays(1);
            var difference = tomorrow - now;

            viewHandler.UpdateRemainingTime(TimeUtils.TimeInSecondsToString((float)difference.TotalSeconds));
        }
    }

    private void OnDestroy()
    {
        lastScreenName = null;
    }

    public void OnQuestCompletionRewardCollectButtonClick()
    {
        // The handler returns the bonus amount, and it is added before the balance animation reads
        // the new wallet total.
        Wallet.Instance.Add(dailyQuestHandler.CollectQuestsCompletionReward());
        balanceAnimation.SetTargetBalance(Wallet.Instance.Balance);
        
        // -1 goes where CollectQuestReward passes a quest id.
        TrackingManager.SendMissionCollectClickEvent("daily_quests", -1, Wallet.Instance.Balance);

        OnQuestsCompletionBonusCollect();
    }

    public void OnCloseButtonClick()
    {
        // A quit event is sent only while the coach-mark tutorial is still showing.
        if (coachMark != null && coachMark.isActiveAndEnabled)
        {
            TrackingManager.SendDailyQuestTutorialEvent("tutorial_daily_missions_quit", lastScreenName, tutorialStep: coachMark.GetCurrentTutorialStep());
        }

        NavigationManager.UnloadDailyQuests();
    }

    public void OnShowScreenAnimationComplete()
    {
    }
    
    public void OnHideScreenAnimationComplete()
    {
    }

    public static void SetCurrentScreenName(string screenName)
    {
        lastScreenName = screenName;
    }

    private void LoadQuests()
    {
        bool canSkipQuest = dailyQuestHandler.CanSkipQuest();
        int totalQuests = dailyQuestHandler.ActiveQuests.Length;
        for (int i = 0; i < totalQuests; i++)
        {
            // Each iteration gets its own copy, because a for-loop variable is shared by all
            // closures. Capturing i directly would give every row the final index.
            int questIndex = i;
            var quest = dailyQuestHandler.ActiveQuests[questIndex];
            var questDisplayData = new QuestDisplayData {Quest = quest}; 
            questDisplayData.OnCollectQuestReward = () => CollectQuestReward(quest);
            questDisplayData.CanSkipQuest = canSkipQuest;

            questDisplayData.OnQuestSkip = () =>
            {
                TrackingManager.SendMissionSkipClickEvent("daily_quests", quest.Id);
                rewardedVideoHandler.ShowRewardedVideo("sm_click_daily_mission_skip",
                    "daily_quests", null, (triggerName, hasRewardAvailable) =>
                    {
                        // The quest is skipped and its row updated only when the ad grants a
                        // reward; otherwise nothing changes.
                        if (hasRewardAvailable)
                        {
                            dailyQuestHandler.SkipQuest(quest);
                            viewHandler.OnQuestSkip(questIndex);
                        }
                    });
            };

            viewHandler.AddQuestListItem(questDisplayData);
        }

        LoadQuestsCompletionBonus(totalQuests);
    }

    private void LoadQuestsCompletionBonus(int totalActiveQuests)
    {
        // Taken from the handler here, then kept current by the completion listener.
        totalCompletedQuests = dailyQuestHandler.GetTotalCompletedQuests();
        
        // A bonus already collected goes straight to its collected look. Otherwise the collect
        // button is enabled only when every active quest is complete, for example 3 of 3.
        if (dailyQuestHandler.HasAllQuestsCompletionRewardCollected())
        {
            OnQuestsCompletionBonusCollect();
        }
        else
        {
            var allQuestsCompleted = totalCompletedQuests == totalActiveQuests;
            dailyQuestCompletionBonusAnimation.StartCollectRewardButtonEnableAnimation(allQuestsCompleted);
        }

        questsCompletionBonusViewHandler.SetTotalQuests(totalActiveQuests);
        questsCompletionBonusViewHandler.SetTotalCompletedQuests(totalCompletedQuests, OnAllQuestsComplete);
        questsCompletionBonusViewHandler.SetRewardText(dailyQuestHandler.GetAllQuestsCompletionReward().ToString());
    }

    private void CollectQuestReward(Quest quest)
    {
        TrackingManager.SendMissionCollectClickEvent("daily_quests", quest.Id, Wallet.Instance.Balance);
        
        // The reward is added to the wallet first, so the balance animation targets the new total.
        Wallet.Instance.Add(quest.CollectReward());
        balanceAnimation.SetTargetBalance(Wallet.Instance.Balance);
    }

    private void OnAllQuestsComplete()
    {
        // Keeps the collect button from turning on again when the bonus was already taken.
        if (!dailyQuestHandler.HasAllQuestsCompletionRewardCollected())
        {
            dailyQuestCompletionBonusAnimation.StartCollectRewardButtonEnableAnimation(true);
        }
    }

    private void OnQuestsCompletionBonusCollect()
    {
        dailyQuestCompletionBonusAnimation.StartCollectRewardButtonEnableAnimation(false);
        dailyQuestCompletionBonusAnimation.StartProgressContainerFadeAnimation(false);
        // The bonus info fades out and the collected image appears only after the text fade
        // finishes.
        dailyQuestCompletionBonusAnimation.StartTextsFadeAnimation(false, () =>
        {
            dailyQuestCompletionBonusAnimation.StartBonusInfoFadeoutAnimation();
            dailyQuestCompletionBonusAnimation.StartBonusCollectedAnimation();
        });
    }

    private void ShowCoachMark()
    {
        DailyQuestsCoachMarkData coachMarkData = new DailyQuestsCoachMarkData
        {
            QuestsCompletionBonusTopAnchorPoint = questsCompletionBonusTopAnchorPoint,
            QuestsContainer = viewHandler.GetQuestsListContainer(),
            QuestProgressBars = viewHandler.GetProgressBars(),
            QuestSkipButtons = viewHandler.GetSkipButtons(),
            RemainingTimeContainer = viewHandler.GetRemainingTimeContainer(),
            QuestsCompletionBonusContainer = questsCompletionBonusViewHandler.GetContainer()
        };
        
        coachMark = Instantiate(dailyQuestsCoachMarkPrefab);
        coachMark.ShowCoachMark(coachMarkContainer, lastScreenName, coachMarkData);
    }
}
