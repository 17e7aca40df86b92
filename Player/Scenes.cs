// The Player's builds of the game's scenes (Unity scene files are not part of the source): each registers with SceneManager.
using System;
using System.Linq;
using System.Reflection;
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
    public static partial class Scenes
    {
        /// <summary>
        /// A scene outside NavigationManager.Scenes, so Register gives it its own builder.
        /// </summary>
        public const string Intro = "Intro";

        public static string[] Names
        {
            // A new array on every read: Intro first, then each NavigationManager.Scenes name in
            // the order Enum.GetNames gives, which is the enum's value order.
            get { return new[] { Intro }.Concat(Enum.GetNames(typeof(NavigationManager.Scenes))).ToArray(); }
        }

        /// <summary>
        /// Fills in the Assets path and the prefab component types, then registers a builder for
        /// Intro and for each NavigationManager.Scenes name.
        /// </summary>
        public static void Register()
        {
            Assets.Paths[typeof(GameModesConfig)] = "Config/gameModesConfig";
            SceneKit.PrefabComponents["PageCounter.pageCounterItemPrefab"] = typeof(Toggle);
            SceneKit.PrefabComponents["GameModeSelector.gameModeViewPrefab"] = typeof(GameModeView);
            SceneKit.PrefabComponents["BetPanel.chipPrefab"] = typeof(Blackjack.Game.UI.ChipGraphic);
            SceneManager.RegisterBuilder(Intro, scene => BuildIntro());
            foreach (string name in Enum.GetNames(typeof(NavigationManager.Scenes)))
            {
                // Each enum name needs a parameterless private static method named Build plus that
                // name in this partial class. A name without one is noticed only when that scene
                // is built, because build is then null.
                MethodInfo build = typeof(Scenes).GetMethod("Build" + name, BindingFlags.Static | BindingFlags.NonPublic);
                // The method is static and takes no arguments, so it is invoked with a null target
                // and null arguments; build is declared inside the loop, so each lambda keeps its
                // own method.
                SceneManager.RegisterBuilder(name, scene => build.Invoke(null, null));
            }
        }

        private static void BuildIntro()
        {
            var kit = new SceneKit();
            kit.Root<GameIntroEvents>("GameIntro");
            kit.WireAll();
        }

        // The scene's popup control, holding a prefab of every popup the game has.
        internal static PopupControlBehaviour Popups(SceneKit kit)
        {
            var control = kit.Root<PopupControlBehaviour>("Popups");
            // Every non-abstract GenericPopup type in MainMenu's assembly gets a template. The
            // list follows the order GetTypes returns.
            var prefabs = typeof(MainMenu).Assembly.GetTypes()
                .Where(t => typeof(GenericPopup).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (GenericPopup)kit.Template(t))
                .ToList();
            SceneKit.Set(control, "popupPrefabs", prefabs);
            PopupPrefabs(kit, prefabs);
            return control;
        }

        // Editor-made objects the builders share.
        private static Button Button(Component parent, string name, UnityAction action)
        {
            var button = SceneKit.Child<Button>(parent, name);
            // With a null action the button gets no listener, and its clicks do nothing.
            if (action != null)
            {
                button.onClick.AddListener(action);
            }
            return button;
        }

        private static Text Label(Component parent, string name, string text)
        {
            var label = SceneKit.Child<Text>(parent, name);
            // Replaces whatever text the child had.
            label.text = text;
            return label;
        }
    }
}
