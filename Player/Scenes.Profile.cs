// The Player's build of the statistics scene (Profile): the global panel, cloned by the popup for each casino.
using Blackjack.Menu.UI;
using Blackjack.Profile;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static void BuildProfile()
        {
            var kit = new SceneKit();
            Popups(kit);
            kit.Root<ProfileController>();
            var popup = kit.Root<ProfilePopup>();
            var panel = SceneKit.Child<ProfileStatsPanel>(SceneKit.Child<ScrollRect>(popup, "Pages"), "GlobalStats");
            panel.gameObject.AddComponent<LayoutElement>();
            SceneKit.Child<ScrollRect>(panel, "Scroll");
            SceneKit.Set(popup, "globalStatsPanel", panel);
            SceneKit.ArrayLengths["ProfileStatsPanel.iconPositions"] = 3;
            kit.WireAll();
            // Each value label under the name of its statistic.
            foreach (ProfileStatItem item in panel.GetComponentsInChildren<ProfileStatItem>(true))
            {
                ((Text)SceneKit.Get(item, "statValue")).gameObject.name = item.gameObject.name;
            }
        }
    }
}
