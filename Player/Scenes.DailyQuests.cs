// The Player's build of the daily quests scene (DailyQuests), loaded over the lobby or the table.
using System.Linq;
using System.Reflection;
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
            EditorCall.Wire(row.ViewHandler.GetCollectRewardButton(), row, "OnRewardCollectButtonClick");
            EditorCall.Wire(row.ViewHandler.GetSkipQuestButton(), row, "OnSkipQuestButtonClick");
            row.ViewHandler.GetCollectRewardButton().gameObject.SetActive(false);
            row.ViewHandler.GetSkipQuestButton().gameObject.SetActive(false);
            var images = ScriptableObject.CreateInstance<DailyQuestImagesDatabase>();
            images.DailyQuestImages = QuestIcons.Select(name => new DailyQuestImage { Name = name, Image = Resources.Load<Sprite>(name) }).ToArray();
            SceneKit.Set(row, "dailyQuestImagesDatabase", images);
        }
    }

    // A button's onClick call set in the editor on a prefab: Instantiate keeps it, aimed at the clone's own component.
    public class EditorCall : MonoBehaviour
    {
        [SerializeField] private Component target;
        [SerializeField] private string method;

        public static void Wire(Button button, Component target, string method)
        {
            EditorCall call = button.gameObject.AddComponent<EditorCall>();
            call.target = target;
            call.method = method;
        }

        private void Awake()
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            GetComponent<Button>().onClick.AddListener(() => info.Invoke(target, null));
        }
    }
}
