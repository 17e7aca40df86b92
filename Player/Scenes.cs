// The Player's builds of the game's scenes (Unity scene files are not part of the source): each registers with SceneManager.
using System;
using System.Linq;
using Blackjack.Configuration;
using Blackjack.Menu;
using Blackjack.Menu.UI;
using Manifesto.GameModes;
using Manifesto.UI;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class Scenes
    {
        public const string Intro = "Intro";

        public static string[] Names
        {
            get { return new[] { Intro }.Concat(Enum.GetNames(typeof(NavigationManager.Scenes))).ToArray(); }
        }

        public static void Register()
        {
            Assets.Paths[typeof(GameModesConfig)] = "Config/gameModesConfig";
            SceneKit.PrefabComponents["PageCounter.pageCounterItemPrefab"] = typeof(Toggle);
            SceneKit.PrefabComponents["GameModeSelector.gameModeViewPrefab"] = typeof(GameModeView);
            SceneKit.PrefabComponents["BetPanel.chipPrefab"] = typeof(Blackjack.Game.UI.ChipGraphic);
            SceneManager.RegisterBuilder(Intro, scene => BuildIntro());
            SceneManager.RegisterBuilder("Menu", scene => BuildMenu());
        }

        private static void BuildIntro()
        {
            var kit = new SceneKit();
            kit.Root<GameIntroEvents>("GameIntro");
            kit.WireAll();
        }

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

        // The scene's popup control, holding a prefab of every popup the game has.
        private static PopupControlBehaviour Popups(SceneKit kit)
        {
            var control = kit.Root<PopupControlBehaviour>("Popups");
            var prefabs = typeof(MainMenu).Assembly.GetTypes()
                .Where(t => typeof(GenericPopup).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (GenericPopup)kit.Template(t))
                .ToList();
            SceneKit.Set(control, "popupPrefabs", prefabs);
            return control;
        }
    }
}
