/*
 * Covers the store scene: the package list and its labels, and how closing it depends on the scene
 * under it. It also covers purchases that fail or stay pending while the receipt validator cannot
 * be reached, restore, rewarded videos, and the starter and special offers. Tests open the store
 * from the lobby with OpenStore or from the table with TableTests.Enter. They read results from
 * PlayerPrefs keys such as pendingPurchases and store_offer_type. Timers are driven by
 * TestHost.Run, and by UnbiasedTime.Offset for offer durations.
 */
using System;
using System.Linq;
using AndroidStandIns;
using Blackjack.Game.UI;
using Blackjack.Menu.UI;
using Blackjack.Player;
using Manifesto.UI.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;
using static Blackjack.Game.Data.CardType;

namespace Blackjack.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Boots fresh and opens the store from the lobby, allowing one second for the scene to
        /// load.
        /// </summary>
        private static void OpenStore()
        {
            TestHost.Boot();
            TestHost.Tap("MainMenu.OnStoreButton");
            TestHost.Run(1);
        }

        /// <summary>
        /// Polls done up to 300 times, each pass advancing 0.1 s of game time, so it gives up after
        /// 30 s of game time and at least 3 s of real sleep. Callers assert afterwards, so a
        /// timeout surfaces as a failed assertion rather than an exception.
        /// </summary>
        private static void RunUntil(Func<bool> done)
        {
            // The validator's request is real HTTP: give it real time too.
            for (int i = 0; i < 300 && !done(); i++)
            {
                TestHost.Run(0.1f);
                System.Threading.Thread.Sleep(10);
            }
        }

        private static string[] Scenes()
        {
            // Names come in load order, so an overlay scene follows the one it covers.
            return SceneManager.GetLoadedScenes().Select(s => s.name).ToArray();
        }

        private static bool FailurePopupShown()
        {
            // Both must hold: a ConfirmationPopup on top and the localized purchase-failed text on
            // screen.
            return TestHost.Top() is ConfirmationPopup && global::Player.Host.Show().Contains("popup.error.purchasefailed".Localize());
        }

        [Fact]
        public void StoreListsThePackagesAndCountsTheVisit()
        {
            OpenStore();
            var items = UnityEngine.Object.FindObjectsOfType<StoreItemView>();
            // chips_pack_2 is listed first, ahead of pack 1, and its view carries the MOST POPULAR
            // badge below.
            Assert.Equal(new[] { "chips_pack_2", "chips_pack_1", "chips_pack_3", "chips_pack_4", "chips_pack_5", "chips_pack_6" }, items.Select(i => i.StoreItem.ID));
            // Empty texts are dropped, leaving only the chip count, the price and the badge.
            var first = items[0].GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).Where(t => t != "").ToArray();
            Assert.Equal(new[] { "30,000", "US$4.99", "MOST POPULAR" }, first);
            // Only the last package carries BEST VALUE.
            Assert.Equal(new[] { false, false, false, false, false, true }, items.Select(i => i.GetComponentsInChildren<TextMeshProUGUI>().Any(t => t.text == "BEST VALUE")));
            Assert.NotNull(TestHost.Find<RouletteStoreItemView>());
            Assert.True(((Button)global::Player.SceneKit.Get(TestHost.Find<StoreBonusReminder>(), "focusRouletteBonusButton")).interactable);
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "store_screen_opened");
            // store_stats keeps a JSON count of store openings; one opening gives 1.
            Assert.Contains("\"storeScreenOpened\":1", PlayerPrefs.GetString("store_stats"));
        }

        [Fact]
        public void ClosingTheStoreUnloadsTheOverlayOrGoesBackToTheLobby()
        {
            TableTests.Enter(new[] { Ten, Nine, Eight, Seven });
            TestHost.Tap("GameController.PurchaseChips");
            TestHost.Run(1);
            // From the table the store loads over Game instead of replacing it, and the back key
            // unloads only the overlay.
            Assert.Equal(new[] { "Game", "Store" }, Scenes());
            TestHost.Key();
            TestHost.Run(1);
            Assert.Equal(new[] { "Game" }, Scenes());

            OpenStore();
            global::Player.Host.Click("Close");
            TestHost.Run(1);
            // From the lobby, Close leaves Menu as the only scene.
            Assert.Equal(new[] { "Menu" }, Scenes());
        }

        [Fact]
        public void UnpaidPurchaseFailsAndAPaidOneStaysPendingWhileTheValidatorIsUnreachable()
        {
            OpenStore();
            int balance = Wallet.Instance.Balance;
            global::Player.Host.Click("Buy");
            TestHost.Run(0.5f);
            // Without payment the purchase fails at once and nothing is recorded as pending.
            Assert.True(FailurePopupShown());
            Assert.Equal("{}", PlayerPrefs.GetString("pendingPurchases"));

            TestHost.Top().Close();
            // From here the store reports the purchase as paid, so it is recorded before
            // validation.
            StandInStore.PaidForTests = true;
            global::Player.Host.Click("Buy");
            TestHost.Run(0.2f);
            // pendingPurchases maps each product id to its count.
            Assert.Equal("{\"chips_pack_2\":1}", PlayerPrefs.GetString("pendingPurchases"));
            RunUntil(FailurePopupShown);
            Assert.True(FailurePopupShown());
            // After the validation failure the purchase stays pending, no chips are added and no
            // transaction is confirmed.
            Assert.Equal("{\"chips_pack_2\":1}", PlayerPrefs.GetString("pendingPurchases"));
            Assert.Equal(balance, Wallet.Instance.Balance);
            Assert.Empty(StandInStore.ConfirmedTransactions);
        }

        [Fact]
        public void PendingPurchaseOffersARetryAndTheSideMenuRestores()
        {
            TestHost.Boot(path => PlayerPrefs.SetString("pendingPurchases", "{\"chips_pack_1\":1}"));
            TestHost.Tap("MainMenu.OnStoreButton");
            TestHost.Run(1);
            // The seeded pending purchase makes its item the only one with a Restore button.
            var pending = UnityEngine.Object.FindObjectsOfType<StoreItemView>().Single(i => i.GetComponentsInChildren<Button>().Any(b => b.name == "Restore"));
            Assert.Equal("chips_pack_1", pending.StoreItem.ID);
            global::Player.Host.Click("Restore");
            TestHost.Run(0.5f);
            // The retry meets the same unreachable validator, so it fails and the entry is kept.
            Assert.True(FailurePopupShown());
            Assert.Equal("{\"chips_pack_1\":1}", PlayerPrefs.GetString("pendingPurchases"));

            global::Player.Host.Click("Close");
            TestHost.Run(1);
            TestHost.Tap("MainMenu.OnMenuButton");
            TestHost.Tap("OverallMenu.OnRestorePurchasesButton");
            // The side menu's restore shows its success message.
            Assert.Contains("popup.restore.purchase.success.message".Localize(), global::Player.Host.Show());
        }

        [Fact]
        public void WatchingAnAdInTheStoreCreditsTheVideoReward()
        {
            OpenStore();
            // Opening the store checks whether a rewarded video is available.
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "CheckRewardedVideoAvailable");
            int balance = Wallet.Instance.Balance;
            global::Player.Host.Click("WatchAd");
            TestHost.Run(0.5f);
            // The video adds Rewards.VideoReward to the balance.
            Assert.Equal(balance + Wallet.Instance.Rewards.VideoReward, Wallet.Instance.Balance);
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "sm_click_watch_ad_store");
        }

        [Fact]
        public void BlackjackVideoPaysTheBlackjackAgainAndTheRoundEndAdIsOnlyPrinted()
        {
            // The player's Ace and King make a blackjack against the dealer's Nine and Seven.
            TableTests.Enter(new[] { Ace, Nine, King, Seven });
            int start = Wallet.Instance.Balance;
            TableTests.Click("Chip2", "Deal");
            RunUntil(() => TestHost.Find<BlackjackResultView>() != null);
            // A blackjack on a 50 bet pays 75.
            Assert.Equal(start + 75, Wallet.Instance.Balance);
            TestHost.Run(4);
            global::Player.Host.Click("DoubleBlackjack");
            TestHost.Run(0.5f);
            // The DoubleBlackjack video pays the same 75 again, 150 in all.
            Assert.Equal(start + 150, Wallet.Instance.Balance);

            RunUntil(() => NativeAppEngineAPI.ExecutedTriggers.Any(t => t.Name == "sm_round_end"));
            // The round-end ad trigger runs with no parameters.
            Assert.Null(TestHost.Params("sm_round_end"));
        }

        [Fact]
        public void SecondSessionStartsTheStarterOfferAndAShortfallLaterASpecialOne()
        {
            // A counter of 1 with the timeout flag makes this boot the second session, which
            // starts the starter offer.
            TestHost.Boot(path =>
            {
                PlayerPrefs.SetInt("store_offer_manager_session_counter", 1);
                PlayerPrefs.SetString("store_offer_timeout", "True");
            });
            TestHost.Tap("WelcomePopup.Close");
            TestHost.Tap("PeriodicRewardPopup.Close");
            Assert.IsType<StarterOfferPopupViewHandler>(TestHost.Top());
            Assert.Contains("totalChipsText: 25,000", global::Player.Host.Show());
            Assert.Equal("StoreOfferStarter", PlayerPrefs.GetString("store_offer_type"));
            // The starter offer's 48-hour duration is saved as text.
            Assert.Equal("48", PlayerPrefs.GetString("store_offer_duration"));
            Assert.Contains(NPBinding.NotificationService.ScheduledNotifications, n => n.AndroidProperties.Tag.StartsWith("starter_offer_"));

            TestHost.Tap("StarterOfferPopupViewHandler.OnCloseButtonClick");
            UnbiasedTime.Offset = TimeSpan.FromHours(1);
            TestHost.Run(0.5f);
            // One hour of the 48 gone leaves 47:00:00, and the seconds already run show it as
            // 46:59:xx.
            Assert.StartsWith("46:59:", TestHost.Find<OfferBadge>().GetComponentsInChildren<TextMeshProUGUI>().Last().text);
            TestHost.Tap("OfferBadge.OnClickBadge");
            TestHost.Run(1);
            // The offer popup opened from the badge shows the same remaining time.
            Assert.Contains("offerTime: Expires in 46:59:", global::Player.Host.Show());

            // The starter offer ran out days ago: missing chips for Macau pick the special offer that covers them.
            UnbiasedTime.Offset = TimeSpan.FromDays(6);
            global::Player.Host.Click("Close");
            TestHost.Run(1);
            TestHost.Tap("PaginatedScrollRect.MoveToPage 2");
            TestHost.Run(2);
            TestHost.Tap("MainMenu.OnPlayButton");
            // Pressing Play without the chips for the chosen casino picks the special offer
            // instead of the expired starter.
            Assert.Equal("StoreOfferSpecial", PlayerPrefs.GetString("store_offer_type"));
            Assert.Equal("offer_special_1", PlayerPrefs.GetString("store_offer_id"));
            Assert.IsType<NotEnoughChipsSpecialOfferPopupViewHandler>(TestHost.Top());
            // The expired starter's notifications are cancelled and the special offer schedules
            // its own.
            Assert.DoesNotContain(NPBinding.NotificationService.ScheduledNotifications, n => n.AndroidProperties.Tag.StartsWith("starter_offer_"));
            Assert.Contains(NPBinding.NotificationService.ScheduledNotifications, n => n.AndroidProperties.Tag.StartsWith("special_offer_"));
        }
    }
}
