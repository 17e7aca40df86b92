// The Player's build of the ranking scene: a list of ranking rows made from a row prefab.
using Blackjack.Player.Ranking;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static void BuildRanking()
        {
            var kit = new SceneKit();
            Popups(kit);
            var controller = kit.Root<RankingController>();
            SceneKit.Set(controller, "itemsParent", kit.Root<VerticalLayoutGroup>("Items").transform);
            var row = kit.Template<RankingItemView>("RankingRow");
            SceneKit.Set(controller, "itemPrefab", row);
            kit.WireAll();
            ((Text)SceneKit.Get(row, "rankingLabel")).text = "#{0}";
            ((Text)SceneKit.Get(row, "chipsLabel")).text = "{0:#,0}";
        }
    }
}
