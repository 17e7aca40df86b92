// The Player's build of the daily quests scene (DailyQuests), loaded over the lobby or the table.
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static void BuildDailyQuests()
        {
            var kit = new SceneKit();
            var events = kit.Root<DailyQuestScreenEvents>();
            var view = kit.Root<DailyQuestScreenViewHandler>();
            var bonus = kit.Root<QuestsCompletionBonusViewHandler>("CompletionBonus");
            SceneKit.Set(kit.Root<BalanceAnimation>("Balance"), "animationDuration", 1f);
            SceneKit.Child<Button>(events, "Close").onClick.AddListener(events.OnCloseButtonClick);
            kit.WireAll();

            // The prefab's buttons and progress steps start hidden; their animations show them.
            Button bonusButton = bonus.GetCollectBonusRewardButton();
            bonusButton.onClick.AddListener(events.OnQuestCompletionRewardCollectButtonClick);
            bonusButton.gameObject.SetActive(false);
            var progress = (ProgressViewHandler)SceneKit.Get(bonus, "progressViewHandler");
            var step = (Component)SceneKit.Get(progress, "progressStepViewHandlerPrefab");
            ((Component)SceneKit.Get(step, "progressStepImage")).gameObject.SetActive(false);

            var row = (QuestListItemEvents)SceneKit.Get(view, "questListItemPrefab");
            // The prefab's buttons, hidden until their animation shows them.
            foreach (Button button in new[] { Calls(row.ViewHandler.GetCollectRewardButton(), row, "OnRewardCollectButtonClick"), Calls(row.ViewHandler.GetSkipQuestButton(), row, "OnSkipQuestButtonClick") })
            {
                button.gameObject.SetActive(false);
            }

            // An icon for every quest's IconName.
            var images = ScriptableObject.CreateInstance<DailyQuestImagesDatabase>();
            images.DailyQuestImages = JObject.Parse(Resources.Load<TextAsset>("daily_quests_config").text)["Quests"]
                .Select(quest => (string)quest["IconName"]).Distinct()
                .Select(name => new DailyQuestImage { Name = name, Image = Resources.Load<Sprite>(name) }).ToArray();
            SceneKit.Set(row, "dailyQuestImagesDatabase", images);
        }
    }
}
