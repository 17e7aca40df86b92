// The Player's build of the daily quests scene (DailyQuests), loaded over the lobby or the table.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static readonly string[] QuestIcons =
        {
            "quest_play_hands", "quest_blackjack", "quest_twenty_one", "quest_wins_in_a_row", "quest_wins", "quest_split",
            "quest_double", "quest_bonus", "quest_chips", "quest_insurance", "quest_max_bet", "quest_casino"
        };

        private static void BuildDailyQuests()
        {
            var kit = new SceneKit();
            var events = kit.Root<DailyQuestScreenEvents>();
            var view = kit.Root<DailyQuestScreenViewHandler>();
            var bonus = kit.Root<QuestsCompletionBonusViewHandler>("CompletionBonus");
            SceneKit.Set(kit.Root<BalanceAnimation>("Balance"), "animationDuration", 1f);
            kit.Child<Button>(events, "Close").onClick.AddListener(events.OnCloseButtonClick);
            kit.WireAll();

            // The prefab's buttons and progress steps start hidden; their animations show them.
            Button bonusButton = bonus.GetCollectBonusRewardButton();
            bonusButton.onClick.AddListener(events.OnQuestCompletionRewardCollectButtonClick);
            bonusButton.gameObject.SetActive(false);
            var progress = (ProgressViewHandler)SceneKit.Get(bonus, "progressViewHandler");
            var step = (Component)SceneKit.Get(progress, "progressStepViewHandlerPrefab");
            ((Component)SceneKit.Get(step, "progressStepImage")).gameObject.SetActive(false);

            var row = (QuestListItemEvents)SceneKit.Get(view, "questListItemPrefab");
            QuestButton(row.ViewHandler.GetCollectRewardButton(), row, "OnRewardCollectButtonClick");
            QuestButton(row.ViewHandler.GetSkipQuestButton(), row, "OnSkipQuestButtonClick");
            var images = ScriptableObject.CreateInstance<DailyQuestImagesDatabase>();
            images.DailyQuestImages = QuestIcons.Select(name => new DailyQuestImage { Name = name, Image = Resources.Load<Sprite>(name) }).ToArray();
            SceneKit.Set(row, "dailyQuestImagesDatabase", images);
        }

        // The prefab button's onClick, set in the inspector, hidden until its animation shows it.
        private static void QuestButton(Button button, Component target, string method)
        {
            var call = button.gameObject.AddComponent<PersistentCall>();
            SceneKit.Set(call, "target", target);
            SceneKit.Set(call, "method", method);
            button.gameObject.SetActive(false);
        }
    }
}
