// The Player's build of the lobby scene (Menu).
using Blackjack.Menu;
using Blackjack.Menu.UI;
using Manifesto.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static void BuildMenu()
        {
            var kit = new SceneKit();
            var popups = Popups(kit);
            var menu = kit.Root<MainMenu>();
            var scroll = kit.Root<PaginatedScrollRect>("GameModesScroll");
            var scrollRect = scroll.GetComponent<ScrollRect>() ?? scroll.gameObject.AddComponent<ScrollRect>();
            var content = new GameObject("Content").AddComponent<GridLayoutGroup>();
            content.transform.SetParent(scroll.transform, false);
            scrollRect.content = (RectTransform)content.transform;
            var selector = kit.Root<GameModeSelector>();
            SceneKit.Set(selector, "modesParent", content.transform);
            ((UnityEvent<int>)SceneKit.Get(scroll, "m_OnPageChanged")).AddListener(menu.OnGameModeChanged);
            ((UnityEvent<int>)SceneKit.Get(scroll, "m_OnPageWillChange")).AddListener(menu.OnGameModeScroll);
            SceneKit.Set(kit.Root<BalanceLabel>(), "balanceTextFormat", "{0}");
            kit.Root<VersionLabel>();
            kit.Root<StoreButton>();
            kit.Root<RouletteBadge>();
            kit.Root<OfferBadge>();
            kit.Root<DailyQuestButton>();
            kit.WireAll();
        }
    }
}
