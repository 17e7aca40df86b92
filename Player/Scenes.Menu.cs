// The Player's build of the lobby scene (Menu).
using Blackjack.Menu;
using Blackjack.Menu.UI;
using Blackjack.Store;
using Manifesto.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static void BuildMenu()
        {
            // The kit's popups are built first, as in the table scene.
            var kit = new SceneKit();
            var popups = Popups(kit);
            var menu = kit.Root<MainMenu>();
            var scroll = kit.Root<PaginatedScrollRect>("GameModesScroll");
            // Reuses a ScrollRect already on the scroll object, or adds one otherwise.
            var scrollRect = scroll.GetComponent<ScrollRect>() ?? scroll.gameObject.AddComponent<ScrollRect>();
            // Adding a GridLayoutGroup gives the object a RectTransform, which lets the cast below
            // succeed. Parenting with worldPositionStays false keeps its local layout values.
            var content = new GameObject("Content").AddComponent<GridLayoutGroup>();
            content.transform.SetParent(scroll.transform, false);
            scrollRect.content = (RectTransform)content.transform;
            var selector = kit.Root<GameModeSelector>();
            // The same Content transform is both the scroll content and the selector's
            // modesParent, so the mode views land inside the paged area.
            SceneKit.Set(selector, "modesParent", content.transform);
            SceneKit.Set(selector, "gameModeViewPrefab", GameModeViewTemplate(kit).gameObject);
            SceneKit.Set(menu, "gameModeBG", SceneKit.Child<Image>(menu, "GameModeBG"));
            Host.ShownImages.Add("GameModeBG");
            ((UnityEvent<int>)SceneKit.Get(scroll, "m_OnPageChanged")).AddListener(menu.OnGameModeChanged);
            ((UnityEvent<int>)SceneKit.Get(scroll, "m_OnPageWillChange")).AddListener(menu.OnGameModeScroll);
            // "{0}" shows the balance unchanged.
            SceneKit.Set(kit.Root<BalanceLabel>(), "balanceTextFormat", "{0}");
            kit.Root<VersionLabel>();
            kit.Root<StoreButton>();
            kit.Root<RouletteBadge>();
            var badge = kit.Root<OfferBadge>();
            var title = SceneKit.Child<TextMeshProUGUI>(badge, "title");
            // The title gets the same WarpText treatment as the table's background labels.
            title.gameObject.AddComponent<TMPro.Examples.WarpText>();
            SceneKit.Set(badge, "title", title);
            // A new icon provider, separate from the one the store scene makes.
            SceneKit.Set(badge, "iconProvider", StoreIcons());
            kit.Root<DailyQuestButton>();
            kit.WireAll();
        }

        // A casino page: name, lock image and minimum bet.
        private static GameModeView GameModeViewTemplate(SceneKit kit)
        {
            var view = kit.Template<GameModeView>();
            SceneKit.Set(view, "titleLabel", SceneKit.Child<Text>(view, "titleLabel"));
            var locker = SceneKit.Child<GameModeLocker>(view);
            var lockImage = SceneKit.Child<Image>(locker, "Locked");
            // The lock image gets the "Locked" sprite directly, and the name is also added to
            // Host.ShownImages.
            lockImage.sprite = Resources.Load<Sprite>("Locked");
            SceneKit.Set(locker, "lockedImage", lockImage);
            Host.ShownImages.Add("Locked");
            var minBet = SceneKit.Child<GameModeParameterLabel>(view, "minBet");
            // The label reads the mode's "minBet" parameter; a value of 100 shows as "Min bet
            // 100".
            SceneKit.Set(minBet, "parameterKey", "minBet");
            SceneKit.Set(minBet, "format", "Min bet {0}");
            return view;
        }
    }
}
