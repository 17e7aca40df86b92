/*
 * Plays Las Vegas hands on a stacked shoe and checks payouts, bet limits, splits, insurance, the
 * cut card, pausing and leaving the table, the rate prompt, casino unlock, daily quests and the UI
 * skin. Enter boots with seeded quests, passes the welcome and periodic reward popups, and runs an
 * optional lobby hook. It then starts play and stacks the shoe last, so the next deals draw the
 * given cards first. Deal, Click and PlayRound build rounds from named button clicks with fixed
 * game-time waits. RoundEnd returns the round_end trigger parameters, which tests check alongside
 * the balance. StoreTests reuses Enter, Click and LongQuests.
 */
using System.Linq;
using AndroidStandIns;
using Blackjack.Game;
using Blackjack.Game.Data;
using Blackjack.Configuration;
using Blackjack.Game.UI;
using Blackjack.Menu.UI;
using Manifesto.UI.Popup;
using UnityEngine.SceneManagement;
using Blackjack.Player;
using UnityEngine;
using Xunit;
using static Blackjack.Game.Data.CardType;

namespace Blackjack.Tests
{
    public class TableTests
    {
        /// <summary>
        /// A single 50-step quest in slot 2, which one or two rounds never complete, so no quest
        /// popup interrupts play. Tests that want a completion copy it with Id 0 or 1 and preset
        /// its progress to 49.
        /// </summary>
        internal const string LongQuests = "{\"Id\":2,\"IconName\":\"quest_play_hands\",\"StepsToComplete\":50,\"CompletionMode\":\"FREE\",\"Reward\":1000}";

        // Enters Las Vegas from the lobby, the shoe stacked with the given cards: player, dealer, player, dealer, then draws.
        internal static void Enter(CardType[] cards, bool tutorialSeen = true, string quests = LongQuests, System.Action inLobby = null)
        {
            // The boot callback runs before the app starts, so these keys are what the session
            // loads.
            TestHost.Boot(data =>
            {
                PlayerPrefs.SetString("ACTIVE_DAILY_QUESTS", "{\"Items\":[" + quests + "]}");
                if (tutorialSeen)
                {
                    // With the tutorial marked seen, the table opens straight into betting.
                    PlayerPrefs.SetString("blackjack.tutorial.seen", "seen");
                }
            });
            TestHost.Tap("WelcomePopup.Close");
            TestHost.Tap("PeriodicRewardPopup.CollectReward");
            TestHost.Run(5);
            // The lobby hook runs after the startup popups and 5 s of settling, just before Play.
            inLobby?.Invoke();
            TestHost.Tap("MainMenu.OnPlayButton");
            TestHost.Run(8);
            // The cards are stacked only after the table has had 8 s to open.
            DealingShoe.Instance.SetFirstCards(cards.ToList());
        }

        /// <summary>
        /// Clicks each named button in turn, with 0.1 s between, so each click sees the effect of
        /// the one before.
        /// </summary>
        internal static void Click(params string[] names)
        {
            foreach (string name in names)
            {
                global::Player.Host.Click(name);
                TestHost.Run(0.1f);
            }
        }

        internal static void Deal()
        {
            // Chip2 is worth 50: every test sees the balance drop by 50 on Deal.
            Click("Chip2", "Deal");
            TestHost.Run(3);
        }

        internal static void PlayRound(string action = "Stand")
        {
            // Deals a 50 bet, takes one action and waits 12 s for the dealer's play and the
            // payout.
            Deal();
            Click(action);
            TestHost.Run(12);
        }

        internal static string RoundEnd()
        {
            // Tests search this text for "result", "delta_chips" and the split and double counts.
            return TestHost.Params("round_end");
        }

        /// <summary>
        /// Cards go player, dealer, player, dealer. Ace+King is 21 against 16 and pays 75, 3:2 on
        /// 50. 19 against 17 wins 50. 18 against 18 pushes. 17 against 19 loses 50. 16 against 17
        /// hits a King, making 26 and busting. Surrender on 16 returns half the bet, losing 25.
        /// </summary>
        [Theory]
        [InlineData(new[] { Ace, Nine, King, Seven }, "", 75, "blackjack", "BLACKJACK!")]
        [InlineData(new[] { Ten, Ten, Nine, Seven }, "Stand", 50, "win", "YOU WIN")]
        [InlineData(new[] { Ten, Ten, Eight, Eight }, "Stand", 0, "draw", "PUSH")]
        [InlineData(new[] { Ten, Ten, Seven, Nine }, "Stand", -50, "lose", "YOU LOSE")]
        [InlineData(new[] { Ten, Ten, Six, Seven, King }, "Hit", -50, "busted", "BUST")]
        [InlineData(new[] { Ten, Nine, Six, Seven }, "Surrender", -25, "surrender", "SURRENDER")]
        public void RoundPaysByTheRules(CardType[] cards, string action, int delta, string result, string label)
        {
            Enter(cards);
            int start = Wallet.Instance.Balance;
            Deal();
            // The bet leaves the wallet at Deal, before any outcome.
            Assert.Equal(start - 50, Wallet.Instance.Balance);
            Click(action);
            // Tapped for every row so an action that asks for confirmation goes on.
            TestHost.Tap("TitledConfirmationPopup.OnConfirmButton");
            ResultLabel shown = null;
            // Steps one frame at a time, up to 300 frames, and stops once the ResultLabel exists
            // so its text is read while it is on screen.
            for (int frame = 0; frame < 300 && shown == null; frame++)
            {
                TestHost.Run(EngineLoop.FrameTime);
                shown = TestHost.Find<ResultLabel>();
            }
            Assert.Equal(label, shown.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            // 20 s lets the payout and round end finish before the balance is checked.
            TestHost.Run(20);

            Assert.Equal(start + delta, Wallet.Instance.Balance);
            Assert.Contains("\"result\":\"" + result + "\"", RoundEnd());
            Assert.Contains("\"delta_chips\":\"" + delta + "\"", RoundEnd());
            // Only one round is played, so the tag reads "1".
            Assert.Equal("1", OneSignal.Tags["rounds_played"]);
        }

        [Fact]
        public void TableOpensOnANewShoeAndBetsWithinTheLimits()
        {
            Enter(new[] { Ten, Nine, Eight, Seven });
            var config = GameConfig.Instance;
            var bet = TestHost.Find<BetPanel>();
            // A new shoe holds DeckCount decks of 52 cards each, with the shuffle card at the
            // shuffle start index.
            Assert.Equal(config.DeckCount * 52, DealingShoe.Instance.CardCount);
            Assert.Equal(CardType.Shuffle, DealingShoe.Instance.GetCardFromIndex(DealingShoe.Instance.GetShuffleCardStartIndex()).Type);
            // The first five ChipsInTable values are the bet chips, in order.
            Assert.Equal(config.ChipsInTable.Take(5), bet.GetComponentsInChildren<BetChipButton>().Select(c => c.ChipValue));

            // The first Deal, with no bet, starts no round; three Chip4 and a Chip2 then leave the
            // bet at MaxBet.
            Click("Deal", "Chip4", "Chip4", "Chip4", "Chip2");
            Assert.Equal(config.MaxBet, bet.Bet);
            Click("BetChip(Clone)");
            // Clicking a chip already on the table takes ChipsInTable[4] back off the bet.
            Assert.Equal(config.MaxBet - config.ChipsInTable[4], bet.Bet);
            Click("Clear", "Deal");
            Assert.Equal(0, bet.Bet);
            // Dealing with a cleared bet is refused, and the bet constraint text plays its Blink
            // state.
            Assert.True(((Component)global::Player.SceneKit.Get(bet, "betConstraintText")).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Blink"));

            PlayRound();
            Assert.Contains("\"gameCount\":1,", PlayerPrefs.GetString("room_stats"));
            // After the round, the stats record one game and the 50 bet stays placed for the next
            // round.
            Assert.Equal(50, TestHost.Find<BetPanel>().Bet);
        }

        /// <summary>
        /// The player's Five and Six make 11 against the dealer's Ten and Seven; doubling draws a
        /// Ten for 21 and wins the doubled bet, +100. The second row takes 2420 chips first, so the
        /// wallet cannot cover a second 50 and the starter offer opens instead; only the first 50
        /// is gone.
        /// </summary>
        [Theory]
        [InlineData(0, 100, null)]
        [InlineData(2420, 0, "NotEnoughChipsStarterOfferPopupViewHandler")]
        public void DoubleDownDoublesTheBetOrOffersChips(int taken, int delta, string popup)
        {
            Enter(new[] { Five, Ten, Six, Seven, Ten });
            Wallet.Instance.Remove(taken);
            int start = Wallet.Instance.Balance;
            Deal();
            Click("Double");
            // Null when no popup is found, which matches the first row.
            Assert.Equal(popup, TestHost.Find<GenericPopup>()?.GetType().Name);
            TestHost.Run(12);
            if (popup == null)
            {
                Assert.Equal(start + delta, Wallet.Instance.Balance);
                Assert.Contains("\"double_count\":\"1\"", RoundEnd());
            }
            else
            {
                Assert.Equal(start - 50, Wallet.Instance.Balance);
            }
        }

        /// <summary>
        /// Each split hand carries its own 50, so confirming the split leaves start-100, and two
        /// winning hands end at start+100. Both rows face the dealer's Ten and Seven, 17; the split
        /// aces of the second row need no clicks.
        /// </summary>
        [Theory]
        [InlineData(new[] { Eight, Ten, Eight, Seven, Three, Ten, Ten }, new[] { "Hit", "Stand" })]
        [InlineData(new[] { Ace, Ten, Ace, Seven, Nine, King }, new string[0])]
        public void SplitPlaysTwoHandsSettledApart(CardType[] cards, string[] actions)
        {
            Enter(cards);
            int start = Wallet.Instance.Balance;
            Deal();
            // Dealing a pair asks whether to split through a TitledConfirmationPopup.
            Assert.IsType<TitledConfirmationPopup>(TestHost.Find<GenericPopup>());
            TestHost.Tap("TitledConfirmationPopup.OnConfirmButton");
            Assert.Equal(start - 100, Wallet.Instance.Balance);
            TestHost.Run(3);
            foreach (string action in actions)
            {
                Click(action);
                TestHost.Run(1.5f);
            }
            TestHost.Run(15);
            Assert.Equal(start + 100, Wallet.Instance.Balance);
            Assert.Contains("\"split_count\":\"1\"", RoundEnd());
        }

        /// <summary>
        /// The player's Ten and Nine make 19 against the dealer's Ace, and insurance costs half the
        /// bet, so 75 is out. With King the dealer has blackjack: the hand loses 50 and insurance
        /// pays 2:1 on 25, net 0. With Seven the dealer's 18 loses: +50 for the hand, -25 for
        /// insurance, net +25.
        /// </summary>
        [Theory]
        [InlineData(King, 0)]
        [InlineData(Seven, 25)]
        public void InsuranceIsPaidOnlyOnDealerBlackjack(CardType hole, int delta)
        {
            Enter(new[] { Ten, Ace, Nine, hole });
            int start = Wallet.Instance.Balance;
            Deal();
            TestHost.Tap("InsurancePopup.OnConfirmButton");
            Assert.Equal(start - 75, Wallet.Instance.Balance);
            TestHost.Run(4);
            Click("Stand");
            TestHost.Run(12);
            Assert.Equal(start + delta, Wallet.Instance.Balance);
        }

        [Fact]
        public void CutCardRebuildsTheShoeBeforeTheNextRound()
        {
            // The shuffle card is stacked first, so it is drawn in the first deal.
            Enter(new[] { CardType.Shuffle, Ten, Nine, Eight, Seven });
            Deal();
            Click("Stand");
            TestHost.Run(8);
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "shuffling_start");
            // round_end waits while the shoe is rebuilt.
            Assert.DoesNotContain(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "round_end");
            TestHost.Run(10);
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "shuffling_end");
            // The deferred round_end fires once, after shuffling_end.
            Assert.Single(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "round_end");
            Assert.Equal(DealingShoe.Instance.DeckCount * 52, DealingShoe.Instance.CardCount);
        }

        [Fact]
        public void EnteringBelowTheMinBetRequiresAPurchaseAndClosingLeaves()
        {
            Enter(new CardType[0], inLobby: () =>
            {
                // Leaves 5 chips in the wallet.
                Wallet.Instance.Remove(Wallet.Instance.Balance - 5);
                // The last offer was bought today: no offer until its cooldown ends.
                PlayerPrefs.SetString("store_offer_type", "StoreOfferStarter");
                PlayerPrefs.SetString("store_offer_duration", "48");
                PlayerPrefs.SetString("store_offer_start_date", System.DateTime.Now.ToString());
                PlayerPrefs.SetString("store_offer_purchase", System.DateTime.Now.ToString());
                PlayerPrefs.SetInt("store_offer_purchase_cooldown", 5);
            });
            // The popup opens requiring a purchase, and closing it returns to Menu.
            Assert.True(TestHost.Find<InsufficientCoinsPopup>().PurchaseRequired);
            TestHost.Tap("InsufficientCoinsPopup.Close");
            TestHost.Run(1);
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void RatePromptAfterTheConfiguredWinsOpensTheStorePage()
        {
            // With raterequesttime at 1, the first win asks for a rating.
            Enter(new[] { Ten, Ten, Nine, Seven }, inLobby: () => PlayerPrefs.SetInt("blackjack.raterequesttime", 1));
            PlayRound();
            TestHost.Run(1);
            Assert.IsType<RatePopup>(TestHost.Find<GenericPopup>());
            TestHost.Tap("RatePopup.OnConfirmButton");
            Assert.Equal(GameConfig.Instance.AppConfig.AndroidRateURL, Assert.Single(Application.openedUrls));
            Assert.Equal(1, PlayerPrefs.GetInt("blackjack.hasrated"));
            // After the prompt, hasrated is set and the request count is saved as 6.
            Assert.Equal(6, PlayerPrefs.GetInt("blackjack.raterequesttime"));
        }

        [Fact]
        public void UnlockingACasinoAtTheTableMovesTheMatchThere()
        {
            // The added chips together with the won round reach the AtlanticCity unlock.
            Enter(new[] { Ten, Ten, Nine, Seven }, inLobby: () => Wallet.Instance.Add(2960));
            PlayRound();
            TestHost.Tap("CasinoUnlockCoachMark.OnConfirmButtonClick");
            TestHost.Run(1);
            Assert.Equal("AtlanticCity", GameConfig.Instance.SelectedMode.Name);
            // The round ends once and is counted in the stats; the match then ends and a new one
            // starts in AtlanticCity, still in the Game scene.
            Assert.Single(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "round_end");
            Assert.Contains("\"gameCount\":1,", PlayerPrefs.GetString("room_stats"));
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "match_end");
            Assert.Contains("AtlanticCity", TestHost.Params("match_start"));
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void MenuAndStorePauseTheTableAndExitConfirmsTheQuit()
        {
            Enter(new[] { Ten, Ten, Nine, Seven });
            Click("Menu");
            Assert.NotNull(TestHost.Find<OverallMenu>());
            // The side menu stops time; the back key closes it.
            Assert.Equal(0, Time.timeScale);
            TestHost.Key();
            Click("Store");
            Assert.True(TestHost.Loaded("Store"));
            Assert.Equal(0, Time.timeScale);
            NavigationManager.UnloadStore();
            TestHost.Run(0.5f);
            // The store overlay also pauses the table, and unloading it brings timeScale back to
            // 1.
            Assert.Equal(1, Time.timeScale);

            Deal();
            // Mid-round the back key asks to quit; confirming fires match_quit and returns to
            // Menu.
            TestHost.Key();
            TestHost.Tap("ConfirmationPopup.OnConfirmButton");
            TestHost.Run(1);
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "match_quit");
            Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void QuestsOpenedFromTheTableMenuLeaveTheReloadedTableActive()
        {
            Enter(new[] { Ten, Ten, Nine, Seven });
            Deal();
            Click("Stand", "Menu");
            TestHost.Tap("OverallMenu.OnDailyMissionButton");
            TestHost.Tap("OverallMenu.Close");
            // 20 s lets the table reload and finish the round while DailyQuests stays loaded.
            TestHost.Run(20);
            Assert.True(TestHost.Loaded("DailyQuests"));
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "round_end");
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.True(NavigationManager.IsInGame());
        }

        [Fact]
        public void QuestsCompletedByARoundQueueTheirPopupsAndPayTheBonus()
        {
            // Two copies of LongQuests in slots 0 and 1, each one step short of its 50.
            string quests = LongQuests.Replace("\"Id\":2", "\"Id\":0") + "," + LongQuests.Replace("\"Id\":2", "\"Id\":1");
            Enter(new[] { Ten, Ten, Nine, Seven }, quests: quests, inLobby: () =>
            {
                PlayerPrefs.SetInt("QUEST_PROGRESS_0", 49);
                PlayerPrefs.SetInt("QUEST_PROGRESS_1", 49);
            });
            PlayRound();
            int start = Wallet.Instance.Balance;
            TestHost.Tap("DailyQuestCompletePopup.OnCollectRewardButtonClick");
            // Hiding the first popup brings up the queued second one.
            TestHost.Tap("DailyQuestCompletePopup.OnHide");
            Assert.NotNull(TestHost.Find<DailyQuestCompletePopup>());
            TestHost.Tap("DailyQuestCompletePopup.OnCollectRewardButtonClick");
            // The last completion also offers the all-quests bonus.
            TestHost.Tap("DailyQuestCompletePopup.OnCollectExtraBonusButtonClick");
            TestHost.Tap("DailyQuestCompletePopup.OnHide");
            Assert.Null(TestHost.Find<DailyQuestCompletePopup>());
            // 1000 for each quest plus 2500 for completing them all, 4500 in total.
            Assert.Equal(start + 1000 + 1000 + 2500, Wallet.Instance.Balance);
            Assert.Equal(1, PlayerPrefs.GetInt("HAS_ALL_QUESTS_COMPLETION_REWARD_COLLECTED"));
        }

        [Fact]
        public void BackKeyOnAQuestPopupLetsTheTableGoOn()
        {
            Enter(new[] { Ten, Ten, Nine, Seven }, quests: LongQuests.Replace("\"Id\":2", "\"Id\":0"), inLobby: () => PlayerPrefs.SetInt("QUEST_PROGRESS_0", 49));
            PlayRound();
            Assert.NotNull(TestHost.Find<DailyQuestCompletePopup>());
            // The back key dismisses the quest popup, and the round still ends.
            TestHost.Key();
            TestHost.Run(12);
            Assert.Null(TestHost.Find<DailyQuestCompletePopup>());
            Assert.Contains(NativeAppEngineAPI.ExecutedTriggers, t => t.Name == "round_end");
        }

        [Fact]
        public void SkinAppliesAtStartAndSwapsOnReload()
        {
            Enter(new CardType[0]);
            var menu = (RectTransform)TestHost.Find<Blackjack.Game.UI.Skin.LoadSkinSprite>().transform;
            // The menu button's sprite and anchors come from the classic skin.
            Assert.Equal("classic_MenuButton", menu.GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal(new Vector2(0, 1), menu.anchorMax);
            // Swapping reloads the elements with the alternate sprite, anchored at (1,1) instead
            // of (0,1).
            TestHost.Tap("SkinController.SwapSkin");
            menu = (RectTransform)TestHost.Find<Blackjack.Game.UI.Skin.LoadSkinSprite>().transform;
            Assert.Equal("alternate_MenuButton", menu.GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal(new Vector2(1, 1), menu.anchorMax);
            // A second swap returns to classic.
            TestHost.Tap("SkinController.SwapSkin");
            Assert.Equal("classic_MenuButton", TestHost.Find<Blackjack.Game.UI.Skin.LoadSkinSprite>().GetComponent<UnityEngine.UI.Image>().sprite.name);
        }

        [Fact]
        public void SkinSavesBothAnchorsAndAClearedFontReadsAsNone()
        {
            Enter(new CardType[0]);
            var skins = TestHost.Find<Blackjack.Game.UI.Skin.SkinController>();
            // SaveToSkin copies both anchors of the element into its skin item: min (-0.1,0.9) and
            // max (0,1).
            TestHost.Find<Blackjack.Game.UI.Skin.LoadSkinPosition>().SaveToSkin(skins);
            var item = skins.UiSkin.GetSkinItem(Blackjack.Game.UI.Skin.BlackjackUISkin.ElementType.MenuButton);
            Assert.Equal(new Vector2(-0.1f, 0.9f), item.AnchorMin);
            Assert.Equal(new Vector2(0, 1), item.AnchorMax);

            skins.UiSkin.SetFont(Blackjack.Game.UI.Skin.BlackjackUISkin.ElementType.MenuButton, null);
            // A font cleared with null reads back as null.
            Assert.Null(skins.UiSkin.GetFont(Blackjack.Game.UI.Skin.BlackjackUISkin.ElementType.MenuButton));
        }
    }
}
