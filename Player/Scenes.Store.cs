// The Player's build of the store scene (Store), over the lobby or additive over the table.
using System.Linq;
using Blackjack.Menu.UI;
using Blackjack.Store;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static void BuildStore()
        {
            var kit = new SceneKit();
            Popups(kit);
            var store = kit.Root<StorePopup>("Store");
            Button(store, "Close", store.Close);

            // All store product templates share this one icon provider.
            var icons = StoreIcons();

            var offers = kit.Root<StoreSectionOffers>("Offers");
            // The offers title text sits inside a "title" object.
            SceneKit.Set(offers, "titleText", SceneKit.Child<TextMeshProUGUI>(SceneKit.Child<RectTransform>(offers, "title"), "offersTitle"));
            // Reads back the text set just above, so its parent is that same "title" object; this
            // line must stay after that one.
            SceneKit.Set(offers, "title", ((Component)SceneKit.Get(offers, "titleText")).transform.parent.gameObject);
            var offer = kit.Template<OfferStoreItemView>("OfferItem");
            // Offer cards use a "BuyOffer" button and the flag "SALE".
            StoreItem(offer, icons, "BuyOffer", "SALE");
            SceneKit.Set(offer, "remainingTimeText", SceneKit.Child<TextMeshProUGUI>(offer, "offerTime"));
            SceneKit.Set(offers, "offerStoreItemViewPrefab", offer);
            // The offers section starts hidden.
            offers.gameObject.SetActive(false);

            var packages = kit.Root<StoreSectionPackages>("Packages");
            SceneKit.Set(packages, "title", SceneKit.Child<RectTransform>(packages, "title").gameObject);
            SceneKit.Set(packages, "grid", SceneKit.Child<GridLayoutGroup>(packages, "grid"));
            // The two package templates differ only in object name and flag text: "MOST POPULAR"
            // on the highlighted one and "BEST VALUE" on the plain one.
            SceneKit.Set(packages, "highlightStoreItemViewPrefab", StoreItem(kit.Template<StoreItemView>("HighlightItem"), icons, "Buy", "MOST POPULAR"));
            SceneKit.Set(packages, "storeItemViewPrefab", StoreItem(kit.Template<StoreItemView>("Item"), icons, "Buy", "BEST VALUE"));

            var rewards = kit.Root<StoreSectionRewards>("Rewards");
            SceneKit.Set(rewards, "title", SceneKit.Child<RectTransform>(rewards, "title").gameObject);
            var roulette = kit.Template<RouletteStoreItemView>("RouletteItem");
            // The call is attached through PersistentCall, so each clone of the roulette item
            // resolves OnClickCollect on Awake.
            SceneKit.Set(roulette, "collectButton", Child<Button>(roulette, "CollectBonus", roulette, "OnClickCollect"));
            SceneKit.Set(roulette, "collectButtonText", SceneKit.Child<TextMeshProUGUI>(roulette, "collectBonus"));
            SceneKit.Set(rewards, "rouletteStoreItemViewPrefab", roulette);

            // The watch-an-ad item stays in the scene, apart from the sections the store clears.
            var video = kit.Root<RewardedVideoStoreItemView>("VideoItem");
            SceneKit.Set(video, "watchButton", Button(video, "WatchAd", video.ShowRewarded));
            SceneKit.Set(video, "content", SceneKit.Child<TextMeshProUGUI>(video, "videoReward"));
            // The loading view starts hidden.
            kit.Root<LoadingView>("Loading").gameObject.SetActive(false);

            // The reminder that slides in while the roulette is ready: its button scrolls down to the roulette item.
            var reminder = kit.Root<StoreBonusReminder>("BonusReminder");
            // The reminder's button calls the store's OnClickBonusReminder.
            SceneKit.Set(reminder, "focusRouletteBonusButton", Button(reminder, "FocusRouletteBonus", store.OnClickBonusReminder));
            kit.WireAll();
        }

        // Every product icon, named as the products' IconID.
        private static StoreItemIconProvider StoreIcons()
        {
            var icons = ScriptableObject.CreateInstance<StoreItemIconProvider>();
            // One sprite per product, in the order of the products_definition JSON array, loaded
            // by its Payload.IconID. A name with no sprite leaves null at that index, so positions
            // still match the product order.
            SceneKit.Set(icons, "icons", JArray.Parse(Resources.Load<TextAsset>("products_definition").text)
                .Select(item => Resources.Load<Sprite>((string)item["Payload"]["IconID"])).ToList());
            return icons;
        }

        // The "double your blackjack" view the table holds a prefab of: the blackjack's two cards, their places and the video button.
        internal static BlackjackResultView BlackjackResultTemplate(SceneKit kit)
        {
            // Each of the three arrays gets length 2, one entry per blackjack card, under keys
            // such as "BlackjackResultAnimation.cardGraphics".
            foreach (string cards in new[] { "cardGraphics", "bigBlackjackCardPositions", "smallBlackjackCardPositions" })
            {
                SceneKit.ArrayLengths["BlackjackResultAnimation." + cards] = 2;
            }
            CardArt("CardGraphicUI");
            var view = kit.Template<BlackjackResultView>("BlackjackResult");
            SceneKit.Set(view, "rewardedVideoButton", Child<Button>(view, "DoubleBlackjack", view, "OnDuplicateRewardButtonClick"));
            return view;
        }

        // A product card: icon, chips, price on its buy button, discount ribbon, flag, and the restore button shown while its purchase is pending.
        private static T StoreItem<T>(T item, StoreItemIconProvider icons, string buy, string flag) where T : Component
        {
            SceneKit.Set(item, "iconProvider", icons);
            SceneKit.Set(item, "chipsCount", SceneKit.Child<TextMeshProUGUI>(item, "chips"));
            // The purchaseButton field holds the "price" text under the buy button, not the
            // button; the button's click calls OnClickPurchase on the item.
            SceneKit.Set(item, "purchaseButton", SceneKit.Child<TextMeshProUGUI>(Child<Button>(item, buy, item, "OnClickPurchase"), "price"));
            SceneKit.Set(item, "ribbonText", SceneKit.Child<TextMeshProUGUI>(SceneKit.Child<RectTransform>(item, "Ribbon"), "discount"));
            // The parent of the ribbon text is the "Ribbon" object, so this must run after
            // ribbonText is set.
            SceneKit.Set(item, "ribbon", ((Component)SceneKit.Get(item, "ribbonText")).transform.parent.gameObject);
            var flagObject = SceneKit.Child<RectTransform>(item, "Flag");
            // The flag text is written into the template itself, so every clone shows it.
            SceneKit.Child<TextMeshProUGUI>(flagObject, "flag").text = flag;
            SceneKit.Set(item, "flag", flagObject.gameObject);
            var restore = SceneKit.Child<RectTransform>(item, "Pending");
            Child<Button>(restore, "Restore", item, "OnClickRestore");
            // The Pending container with its Restore button starts hidden.
            restore.gameObject.SetActive(false);
            SceneKit.Set(item, "restoreContainer", restore.gameObject);
            return item;
        }
    }
}
