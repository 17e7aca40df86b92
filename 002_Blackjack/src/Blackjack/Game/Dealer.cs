/*
 * Runs one blackjack round at the table, from betting through dealing, the player's choices,
 * settlement and the hand-off to the next round. Awake and Start prepare the table, either right
 * away or after a deck shuffle animation, and the bet panel's OnBet then starts the deal.
 * Insurance and split prompts follow, then the Waiting state, where Hit, Stand, DoubleDown,
 * Surrender and Split are driven from the UI. Stand leads through dealer reveal, hand comparison
 * and settlement per hand into RestartRoutine, which reshuffles, offers a newly unlocked casino,
 * or calls StartNewRound. The shared fields bet, hits, splitted, activeHand and analyzingSplit
 * carry the round's state between these coroutines, and every write to State refreshes the action
 * buttons.
 */
using System.Collections;
using System.Collections.Generic;
using Blackjack.Configuration;
using Blackjack.Game.Data;
using Blackjack.Game.Data.Tutorial;
using Blackjack.Game.Tutorial;
using Blackjack.Game.UI;
using Blackjack.Menu.UI;
using Blackjack.Player;
using Blackjack.Store;
using Manifesto.Audio;
using Manifesto.Data;
using Manifesto.GameModes;
using Manifesto.GameModes.Data;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;


namespace Blackjack.Game
{
    /// <summary>
    /// Drives a single round per game scene and exposes events that let other components follow the
    /// round's progress.
    /// </summary>
    public class Dealer : MonoBehaviour
    {
        /// <summary>
        /// Queried for the highest unlocked casino. The result picks the daily quest tier and
        /// decides whether a casino-unlock coach mark is due.
        /// </summary>
        [SerializeField]
        private GameModesConfig gameModesConfig = null;
        /// <summary>
        /// Plays the dealing animations. It takes an optional callback, which is used to chain the
        /// opening deal and to refresh scores once a card lands.
        /// </summary>
        [SerializeField]
        private DealerAnimation dealerAnimation;

        [SerializeField]
        private StoreOfferImagesDatabase storeOfferImagesDatabase = null;

        /// <summary>
        /// When true, SplitCondition accepts two cards of equal value, such as a ten and a king.
        /// Otherwise the two cards must be equal as HasEqualCards defines it.
        /// </summary>
        [SerializeField]
        private bool allowSplitWhenSameValue = false;

        [Header("Balancing")]
        [SerializeField]
        private int dealerHit = 17;
        /// <summary>
        /// When true, a hand whose Score reaches 21 is stood automatically after a hit, after the
        /// opening deal, or after losing insurance.
        /// </summary>
        [SerializeField]
        private bool autoStopOn21 = true;

        [Header("Cards")]
        [SerializeField]
        private CardContainer dealerCardContainer;
        [SerializeField]
        private CardContainer playerCardContainer;
        [SerializeField]
        private CardContainer splitCardContainer;
        /// <summary>
        /// Holds the graphic of a drawn shuffle marker card. RestartRoutine takes it back from here
        /// to play the reshuffle animation.
        /// </summary>
        [SerializeField]
        private CardContainer shuffleCardContainer;
        /// <summary>
        /// Target the main hand's container moves to after a split, so the split hand has room
        /// beside it.
        /// </summary>
        [SerializeField]
        private Transform playerPositionOnSplit;
        [SerializeField]
        private CardShoeView cardShoe;

        [Header("Animation")]
        [SerializeField]
        private DeckShuffleAnimation deckShuffleAnimation;

        [Header("MatchStartShuffleDeck")]
        [SerializeField]
        private Transform shuffleCardSpawnPosition;
        /// <summary>
        /// Start point of the shoe cards shown in the match-start shuffle animation.
        /// </summary>
        [SerializeField]
        private Transform rightHandCardsSpawnPosition;

        [Header("BlackjackResult")]
        [SerializeField]
        private BlackjackResultView blackjackResultViewPrefab;

        [Header("General UI")]
        [SerializeField]
        private GameObject hitButton;
        [SerializeField]
        private GameObject standButton;
        [SerializeField]
        private GameObject doubleDownButton;
        [SerializeField]
        private GameObject surrenderButton;

        [Header("Panels")]
        [SerializeField]
        private MessagePanel messagePanel;
        [SerializeField]
        private BetPanel betPanel;
        [SerializeField]
        private GameObject actionPanel;
        [SerializeField]
        private ScorePanel scorePanel;

        [Header("Canvas")]
        [SerializeField]
        private Transform topCanvas;

        [Header("CoachMark")]
        [SerializeField]
        private Transform coachMarkContainer;
        [SerializeField]
        private CasinoUnlockCoachMark casinoUnlockCoachMarkPrefab = null;

        [Header("Popup Control")]
        [SerializeField]
        private PopupControlBehaviour popupControlBehaviour;


        /// <summary>
        /// Backing field of State. Write through State so that the buttons follow the change.
        /// </summary>
        private GameState state;
        private Hand dealerHand;
        private Hand playerHand;
        private Hand splitHand;
        private Card shuffleCard;
        /// <summary>
        /// Total chips staked on the table. Double down and split both double it. After a split it
        /// covers both hands, and ProcessBalance counts half of it per hand.
        /// </summary>
        private int bet;
        /// <summary>
        /// Chips paid for insurance this round, stored so GiveInsuranceChips can compute the
        /// payout.
        /// </summary>
        private int insurance;
        /// <summary>
        /// Counts hits and a double down. Zero means the player is still on the first decision,
        /// which gates double down, split, surrender and a natural blackjack.
        /// </summary>
        private int hits;
        /// <summary>
        /// 0 while the main hand is being played, 1 once play has moved to the split hand. Hit and
        /// Stand read it to choose the hand.
        /// </summary>
        private int activeHand;
        private bool hasInsurance;
        private bool splitted;
        private bool surrendered;
        private bool doubledDown;
        /// <summary>
        /// True only while CompareHandsRoutine scores the split hand. EndMatch and ProcessBalance
        /// use it to report that hand and to move its bet chips.
        /// </summary>
        private bool analyzingSplit;
        private bool quitting;
        /// <summary>
        /// False when the card moved to the split hand is an Ace. The split hands then get one card
        /// each and are stood without asking the player.
        /// </summary>
        private bool allowHitting;
        /// <summary>
        /// Set by DealCard when the shuffle marker comes out of the shoe. The current round
        /// finishes first, and then RestartRoutine resets the shoe and plays the shuffle animation.
        /// </summary>
        private bool shouldShuffleDeck;
        /// <summary>
        /// Result of the last EndMatch call. After a split this is the split hand's result, which
        /// EndRound reports.
        /// </summary>
        private EndingReason roundResult;
        private DailyQuestHandler dailyQuestHandler;

        /// <summary>
        /// Quest completions waiting for their popup while another quest popup is still open. They
        /// are shown one at a time in arrival order.
        /// </summary>
        List<CompletedQuestData> completedQuestsToBeShown = new List<CompletedQuestData>();
        /// <summary>
        /// Non-null while a quest completion popup is on screen. A new completion is queued rather
        /// than shown on top of it.
        /// </summary>
        private DailyQuestCompletePopup activeDailyQuestPopupReference;

        public System.Action OnTableIsReady;
        public System.Action<int> OnRoundStart;
        public System.Action<int> OnSplit;
        public System.Action OnStand;
        public System.Action OnRoundEnd;
        public System.Action OnHit;
        public System.Action OnDouble;
        /// <summary>
        /// Raised once per settled hand, so twice in a split round.
        /// </summary>
        public System.Action<EndingReason> OnHandResult;
        /// <summary>
        /// Arguments are the net reward of the hand (payout minus that hand's stake) and the wallet
        /// balance after the payout.
        /// </summary>
        public System.Action<int, int> OnProcessBalance;


        /// <summary>
        /// Every assignment calls SetButtonVisibility. A state change therefore also shows or hides
        /// the action buttons, and no separate refresh is needed.
        /// </summary>
        private GameState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
                SetButtonVisibility();
            }
        }

        /// <summary>
        /// When true, SurrenderCondition fails, so the surrender button stays hidden and Surrender
        /// does nothing.
        /// </summary>
        public bool DisableSurrender
        {
            get;
            set;
        }

        /// <summary>
        /// Becomes true once ApplyBet has taken a bet.
        /// </summary>
        public bool GameStarted
        {
            get;
            private set;
        }

        /// <summary>
        /// Set at the end of EndMatch. It is true after an unsplit hand or after the split hand's
        /// settlement, and false after only the first of two split hands is settled.
        /// </summary>
        public bool GameFinished
        {
            get;
            private set;
        }

        /// <summary>
        /// Double down is allowed only as the first action, only once, and never after a split.
        /// </summary>
        private bool DoubleDownCondition
        {
            get
            {
                return hits == 0 && !doubledDown && !splitted;
            }
        }

        /// <summary>
        /// Split needs no hits yet, a wallet that can cover a second stake equal to the current
        /// bet, no earlier split, and a matching pair. targetHandCondition is always true, so the
        /// last test just requires isTargetHand.
        /// </summary>
        private bool SplitCondition
        {
            get
            {
                bool targetHandCondition = true;
                bool isTargetHand = playerHand.HasEqualCards;
                if (allowSplitWhenSameValue)
                {
                    isTargetHand = playerHand.HasEqualValueCards;
                }
                return hits == 0 && Wallet.Instance.Balance >= bet && !splitted && isTargetHand == targetHandCondition;
            }
        }

        /// <summary>
        /// Surrender is offered only as the first decision on an unsplit hand, and only while
        /// DisableSurrender is false.
        /// </summary>
        private bool SurrenderCondition
        {
            get
            {
                return hits == 0 && !splitted && !DisableSurrender;
            }
        }

        /// <summary>
        /// Evaluated in StartRoundCoroutine, when dealerHand already holds both cards, the
        /// face-down one included. Example: with a bet of 10 the cost is GetInsuranceValue(10), the
        /// chip value nearest 5, and the wallet must hold at least that.
        /// </summary>
        private bool InsuranceCondition
        {
            get
            {
                return dealerHand.HasAce && bet > 5 && !(Wallet.Instance.Balance < GetInsuranceValue(bet));
            }
        }

        /// <summary>
        /// Read right after a card is added to playerHand, since DealCard updates the hand before
        /// the animation plays.
        /// </summary>
        private bool ShouldAutoStopPlayerHand
        {
            get
            {
                return autoStopOn21 && playerHand.Score == 21;
            }
        }

        private bool ShouldAutoStopSplitHand
        {
            get
            {
                return autoStopOn21 && splitHand.Score == 21;
            }
        }

        /// <summary>
        /// Builds the quest handler for the highest unlocked casino, or tier 0 if none is unlocked,
        /// and hooks up its completion popups. It sets the Initializing state, then either prompts
        /// for chips when the wallet is below the minimum bet or pre-places the last bet. It ends
        /// with a possible rate request.
        /// </summary>
        public void Awake()
        {
            GameMode highestUnlockedCasino = gameModesConfig.GetHighestUnlockedCasino();
            dailyQuestHandler = new DailyQuestHandler(highestUnlockedCasino == null ? 0 : highestUnlockedCasino.Id);

            // Captures the quest counts at the moment of completion, so a queued popup later shows
            // the progress from when its quest completed.
            dailyQuestHandler.QuestCompleteListener = (Quest quest) =>
            {
                CompletedQuestData completedQuestData = new CompletedQuestData()
                {
                    Quest = quest,
                    TotalQuests = dailyQuestHandler.ActiveQuests.Length,
                    TotalCompletedQuests = dailyQuestHandler.GetTotalCompletedQuests()
                };

                // Only one quest popup is open at a time. Later completions wait in
                // completedQuestsToBeShown until OnHideListener of the current popup shows them.
                if (activeDailyQuestPopupReference == null)
                {
                    ShowCompletedDailyQuestPopup(completedQuestData);
                }
                else
                {
                    completedQuestsToBeShown.Add(completedQuestData);
                }
            };

            // Initializing hides all action buttons until InitializeGameTable moves to Dealing.
            State = GameState.Initializing;
            hits = 0;

            //Insufficient chips
            if (Wallet.Instance.Balance < GameConfig.Instance.MinBet)
            {
                // The store offer popup is used only when an active offer exists and its store
                // item is loaded. Otherwise the plain out-of-chips popup is shown, marked as
                // requiring a purchase.
                bool hasOffer = false;
                StoreOfferManager.Instance.TriggerNotEnoughChips(GameConfig.Instance.MinBet - Wallet.Instance.Balance);
                if (StoreOfferManager.Instance.HasActiveOffer())
                {
                    System.DateTime endDate;
                    StoreOffer activeOffer = StoreOfferManager.Instance.GetActiveOffer(out endDate);
                    hasOffer = activeOffer.StoreItem.isLoaded;
                }
                if (hasOffer)
                {
                    StoreOfferPopupHandler handler = new StoreOfferPopupHandler(popupControlBehaviour, storeOfferImagesDatabase, "game", GameConfig.Instance.SelectedMode.NameKey);
                    handler.ShowNotEnoughChipsOfferPopup();
                }
                else
                {
                    InsufficientCoinsPopup insufficientCoinsPopup = popupControlBehaviour.ShowPopup<InsufficientCoinsPopup>();
                    insufficientCoinsPopup.SetData("popup.outofcoins.title".Localize(), "popup.outofcoins.remaintable.message".Localize(), null);
                    insufficientCoinsPopup.SetPurchaseRequired();
                }
            }
            //Pre-bet
            else if (GameController.latestBet > 0 && Wallet.Instance.Balance >= GameController.latestBet)
            {
                betPanel.AddChipBetByValue(Mathf.Min(GameConfig.Instance.MaxBet, GameController.latestBet));
            }

            /*
            * Rate box popup
            */
            if (!GameConfig.Instance.AppConfig.HasRated())
            {
                RoomStats stats = StatisticsManager.Instance.GetCurrentRoomStats();
                int wins = stats.winCount;
                // The rate request appears only when this room's win count equals the configured
                // threshold exactly. RefreshNextRateRequest then moves that threshold.
                if (wins == GameConfig.Instance.AppConfig.ShowRateRequestAt())
                {
                    TrackingManager.SendRateBoxEvent("rate_box_show", GameConfig.Instance.AppConfig.GetRatePopupShowCount());
                    RatePopup popup = popupControlBehaviour.ShowPopup<RatePopup>();
                    popup.SetData("popup.rate.title".Localize(), "popup.rate.message".Localize(), null);
                    GameConfig.Instance.AppConfig.RefreshNextRateRequest();
                }
            }
        }

        /// <summary>
        /// Opens a quest completion popup whose buttons add the quest reward, or the all-quests
        /// completion reward, to the wallet. When it hides, it drops its own entry from the queue
        /// if one is there, clears the active reference and opens the next queued completion.
        /// </summary>
        private void ShowCompletedDailyQuestPopup(CompletedQuestData completedQuestData)
        {
            DailyQuestCompletePopup popup = popupControlBehaviour.ShowPopup<DailyQuestCompletePopup>();
            popup.SetCurrentScreenName("game");
            popup.SetGameRoom(GameConfig.Instance.SelectedMode.NameKey);
            popup.SetQuest(completedQuestData.Quest);
            popup.SetQuestsProgress(completedQuestData.TotalQuests, completedQuestData.TotalCompletedQuests);
            popup.CollectRewardListener = () =>
            {
                Wallet.Instance.Add(completedQuestData.Quest.CollectReward());
            };
            popup.CollectExtraBonusRewardListener = () =>
            {
                Wallet.Instance.Add(dailyQuestHandler.CollectQuestsCompletionReward());
            };
            popup.OnHideListener = () =>
            {
                // A popup opened straight from the quest listener was never queued, so this check
                // lets one handler serve both queued and direct popups.
                if (completedQuestsToBeShown.Contains(completedQuestData))
                {
                    completedQuestsToBeShown.Remove(completedQuestData);
                }

                activeDailyQuestPopupReference = null;
                int completedCount = completedQuestsToBeShown.Count;
                if (completedCount > 0)
                {
                    // Shown from index 0 without removal here, because that popup's own
                    // OnHideListener removes it, which keeps the queue in arrival order.
                    CompletedQuestData nextQuestComplete = completedQuestsToBeShown[0];
                    ShowCompletedDailyQuestPopup(nextQuestComplete);
                }
            };
            activeDailyQuestPopupReference = popup;
        }

        private void OnApplicationQuit()
        {
            quitting = true;
        }

        /// <summary>
        /// Start subscribes to the static sceneUnloaded event, so the subscription must be removed
        /// here, or this destroyed Dealer would still be called after the scene reloads.
        /// </summary>
        private void OnDestroy()
        {
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        #region StartGameReveal

        /// <summary>
        /// The hands exist before any dealing can start. If the previous scene asked for a
        /// match-start shuffle, betting stays locked until the shuffle animation finishes and
        /// InitializeGameTable runs. Otherwise the table opens at once.
        /// </summary>
        public void Start()
        {
            dealerHand = new Hand();
            playerHand = new Hand();

            TrackingManager.SendScreenTrackingEvent("betting_screen_appear");

            /*
            *  If we are starting a new match when we left a previous match with a shuffle call, we will play match start shuffle deck here
            */
            if (GameController.shouldStartMatchShuffleDeck)
            {
                betPanel.DealLocked = true; //do not let player to bet anything now, will UnlockDealing after mach start deck shuffle animation
                StartCoroutine(DelayedMatchStartShuffleDeck());
            }
            else
            {
                //update miss card count before starting displaying some of newest cards
                cardShoe.AddMissingCards(false);
                InitializeGameTable();
            }

            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        /// <summary>
        /// Offers the coach mark for the highest unlocked casino when it has not been shown yet.
        /// Declining does nothing, since no deny action is passed.
        /// </summary>
        private void OnSceneUnloaded(Scene scene)
        {
            GameMode unlockedCasino = gameModesConfig.GetHighestUnlockedCasino();
            if (unlockedCasino != null && !casinoUnlockCoachMarkPrefab.HasCoachMarkShown(unlockedCasino.Id))
            {
                StartCoroutine(ShowCasinoUnlockCoachMark(unlockedCasino, null));
            }
        }

        /*
        *  Start Match Deck Shuffle
        */
        IEnumerator DelayedMatchStartShuffleDeck()
        {
            // Clears the flag right after the delay so the next scene load does not play the
            // match-start shuffle again.
            yield return new WaitForSeconds(0.5f);
            GameController.shouldStartMatchShuffleDeck = false;

            //update DealingShoe
            DealingShoe.Instance.Reset();

            //add good looking CardGraphic and play its nice animation
            CardGraphic shuffleCardGraphic = cardShoe.CreateNewCardGraphic(new Card(CardType.Shuffle, Suit.Clubs));
            // The shuffle marker graphic and the first NumberOfShowingCards shoe cards are created
            // for the animation only and are not dealt into any hand.
            shuffleCardGraphic.transform.position = shuffleCardSpawnPosition.position;

            List<CardGraphic> cardGraphics = new List<CardGraphic>();

            for (int i = 0; i < cardShoe.NumberOfShowingCards; i++)
            {
                Card card = DealingShoe.Instance.GetCardFromIndex(i);

                CardGraphic cardGraphic = cardShoe.CreateNewCardGraphic(card);
                cardGraphic.transform.position = rightHandCardsSpawnPosition.position;
                cardGraphics.Add(cardGraphic);
            }

            // Subscribed before playing so the finish event cannot be missed. The handler
            // unsubscribes itself.
            deckShuffleAnimation.OnAnimationFinish += OnStartMatchDeckShuffleAnimationFinish;
            deckShuffleAnimation.PlayShuffleAnimation(shuffleCardGraphic, cardGraphics);
        }

        ///<summary>
        /// New match deck shuffle animation ending event consumer
        ///</summary>
        private void OnStartMatchDeckShuffleAnimationFinish()
        {
            // Unsubscribing keeps a later reshuffle animation from RestartRoutine from opening the
            // table a second time.
            deckShuffleAnimation.OnAnimationFinish -= OnStartMatchDeckShuffleAnimationFinish;
            InitializeGameTable();
        }

        /// <summary>
        /// Dealing keeps the action buttons hidden while the player picks a bet. ApplyBet starts
        /// the round when the bet panel reports one.
        /// </summary>
        private void InitializeGameTable()
        {
            State = GameState.Dealing;
            betPanel.gameObject.SetActive(true);
            actionPanel.SetActive(false);
            scorePanel.gameObject.SetActive(false);
            betPanel.DealLocked = false;
            betPanel.OnBet += ApplyBet;

            // Notify Listeners.
            if (OnTableIsReady != null)
            {
                OnTableIsReady();
            }
        }

        /// <summary>
        /// Takes the stake from the wallet and stores it in latestBet, which the next scene's Awake
        /// uses for the pre-bet. It then shows the action and score panels and starts the opening
        /// deal.
        /// </summary>
        private void ApplyBet(int amount)
        {
            GameStarted = true;
            bet = amount;
            GameController.latestBet = bet;

            TrackingManager.SendChipsSinkEvent("game", "game", "bet", "chips", amount);
            Wallet.Instance.Remove(amount);
            actionPanel.SetActive(true);
            scorePanel.gameObject.SetActive(true);

            // Notify Listeners.
            if (OnRoundStart != null)
            {
                OnRoundStart(amount);
            }

            DealCardsRoutine();
        }

        /// <summary>
        /// Pass visible false for the dealer's hole card. It stays hidden until
        /// ShowDealerCardRoutine calls dealerCardContainer.ShowAll.
        /// </summary>
        private void DealDealerCard(bool visible, System.Action onDone = null)
        {
            Card card = DealCard(dealerHand);
            dealerAnimation.DealDealerCard(card, visible, onDone);
        }

        /// <summary>
        /// The card joins playerHand immediately, so callers can test the score at once. The score
        /// panel and buttons update only when the animation reports it is done. A soft hand passes
        /// RawScore together with its soft flag.
        /// </summary>
        private void DealPlayerCard()
        {
            Card card = DealCard(playerHand);

            dealerAnimation.DealPlayerCard(card, () =>
            {
                scorePanel.SetPlayerScore(playerHand.HasSoftScore ? playerHand.RawScore : playerHand.Score, playerHand.HasSoftScore);
                SetButtonVisibility();
            });
        }

        /// <summary>
        /// Same as DealPlayerCard but for splitHand, which exists only after Split.
        /// </summary>
        private void DealSplitCard()
        {
            Card card = DealCard(splitHand);

            dealerAnimation.DealSplitCard(card, () =>
            {
                scorePanel.SetSplitScore(splitHand.HasSoftScore ? splitHand.RawScore : splitHand.Score, splitHand.HasSoftScore);
                SetButtonVisibility();
            });
        }
        #endregion
        #region Actions
        /// <summary>
        /// Only Waiting shows actions. Hit and stand are always visible there, while double down
        /// and surrender follow their conditions. Every other listed state hides all four buttons.
        /// The split choice is offered through a popup instead of a button.
        /// </summary>
        private void SetButtonVisibility()
        {
            switch (State)
            {
                case GameState.Initializing:
                case GameState.Dealing:
                case GameState.Splitting:
                case GameState.Checking:
                case GameState.Ended:
                    hitButton.SetActive(false);
                    standButton.SetActive(false);
                    doubleDownButton.SetActive(false);
                    surrenderButton.SetActive(false);
                    break;
                case GameState.Waiting:
                    hitButton.SetActive(true);
                    standButton.SetActive(true);
                    doubleDownButton.SetActive(DoubleDownCondition);
                    surrenderButton.SetActive(SurrenderCondition);
                    break;
            }
        }

        /// <summary>
        /// Ignored unless the state is Waiting. HitRoutine leaves Waiting at once, so a quick
        /// second tap cannot deal twice.
        /// </summary>
        public void Hit()
        {
            if (State != GameState.Waiting)
            {
                return;
            }

            // Notify Listeners.
            if (OnHit != null)
            {
                OnHit();
            }

            StartCoroutine(HitRoutine());
        }

        /// <summary>
        /// hits is raised before the buttons come back, so double down and surrender stay hidden
        /// after the first hit. A card goes to the hand being played, and reaching 21 (when auto
        /// stop is on) or busting stands that hand at once.
        /// </summary>
        private IEnumerator HitRoutine()
        {
            State = GameState.Dealing;
            SetButtonVisibility();

            hits++;
            yield return new WaitForEndOfFrame();

            State = GameState.Waiting;

            TutorialController.Instance.TutorialActionHappened(TutorialStep.TutorialAction.Hit);

            if (activeHand == 0)
            {
                DealPlayerCard();

                if (ShouldAutoStopPlayerHand || playerHand.IsBusted)
                {
                    Stand();
                }
            }
            else
            {
                DealSplitCard();

                if (ShouldAutoStopSplitHand || splitHand.IsBusted)
                {
                    Stand();
                }
            }
        }

        /// <summary>
        /// Entry point for the stand button. Internal flows call Stand directly and skip the sound,
        /// the OnStand event and the tutorial notice.
        /// </summary>
        public void StandAction()
        {
            AudioManager.Instance.Play(AudioManager.Instance.Data.Standing);

            // Notify Listeners.
            if (OnStand != null)
            {
                OnStand();
            }

            TutorialController.Instance.TutorialActionHappened(TutorialStep.TutorialAction.Stand);

            Stand();
        }

        /// <summary>
        /// Without a split, the round moves on to dealer play. After a split, the first call moves
        /// play to the split hand, and the second starts dealer play. Example: split Aces have
        /// allowHitting false, so the first call recurses at once into the second.
        /// </summary>
        public void Stand()
        {
            if (!splitted)
            {
                StartCoroutine(StandRoutine());
            }
            else if (activeHand == 0)
            {
                activeHand = 1;
                playerCardContainer.SetInactive();
                splitCardContainer.SetActive();
                if (!allowHitting)
                {
                    Stand();
                }
            }
            else
            {
                playerCardContainer.SetActive();
                StartCoroutine(StandRoutine());
            }
        }

        /// <summary>
        /// Works only as the first decision. The round ends only after the player confirms, and
        /// then the hand is settled as a surrender without revealing the dealer's cards.
        /// </summary>
        public void Surrender()
        {
            if (!SurrenderCondition)
            {
                return;
            }

            Blackjack.Game.UI.TitledConfirmationPopup popup = popupControlBehaviour.ShowPopup<Blackjack.Game.UI.TitledConfirmationPopup>();
            popup.SetData("popup.surrender".Localize(), () =>
            {
                State = GameState.Ended;
                SetButtonVisibility();
                StartCoroutine(SurrenderRoutine());
            });
        }

        /// <summary>
        /// Doubling costs one more bet. When the wallet is short, it offers a store deal only if
        /// the offer is loaded and its chips cover the shortfall, and otherwise shows the
        /// out-of-chips popup. Example: bet 100 and balance 30 need 70, so an offer of 50 chips
        /// leads to the plain popup.
        /// </summary>
        public void DoubleDown()
        {
            if (!DoubleDownCondition)
            {
                return;
            }
            if (Wallet.Instance.Balance < bet)
            {
                int valueToOffer = bet - Wallet.Instance.Balance;
                StoreOfferManager.Instance.TriggerNotEnoughChips(valueToOffer);

                bool validActiveOffer = false;
                if (StoreOfferManager.Instance.HasActiveOffer())
                {
                    System.DateTime endDate;
                    StoreOffer activeOffer = StoreOfferManager.Instance.GetActiveOffer(out endDate);
                    if (activeOffer.StoreItem.isLoaded)
                    {
                        int offeredChips = activeOffer.StoreItem.Payload.Chips;
                        validActiveOffer = offeredChips >= valueToOffer;
                    }
                    if (validActiveOffer)
                    {
                        StoreOfferPopupHandler handler = new StoreOfferPopupHandler(popupControlBehaviour, storeOfferImagesDatabase, "game", GameConfig.Instance.SelectedMode.NameKey);
                        OfferPopupViewHandler offerpopup = handler.ShowNotEnoughChipsOfferPopup();
                        if (offerpopup != null)
                        {
                            offerpopup.SetMessage("popup.outofcoins.double.sale.message".Localize());
                        }
                        return;

                    }
                }

                {
                    //Not enough money, no offer for you
                    InsufficientCoinsPopup insufficientCoinsPopup = popupControlBehaviour.ShowPopup<InsufficientCoinsPopup>();
                    insufficientCoinsPopup.SetData("popup.outofcoins.title".Localize(), "popup.outofcoins.double.message".Localize(), null);
                }


                return;
            }

            // Notify Listeners.
            if (OnDouble != null)
            {
                OnDouble();
            }

            // Raising hits and setting doubledDown rule out a natural blackjack payout in
            // CompareHandsRoutine.
            hits++;
            doubledDown = true;

            TrackingManager.SendChipsSinkEvent("game", "game", "double", "chips", bet);
            Wallet.Instance.Remove(bet);

            betPanel.AddBet(bet, false);
            betPanel.DoubleBetChips(false);

            // Example: a bet of 50 becomes 100, and the whole 100 is settled on this one hand.
            bet *= 2;

            // Exactly one card is dealt, and the hand then stands without a further decision.
            DealPlayerCard();

            TutorialController.Instance.TutorialActionHappened(TutorialStep.TutorialAction.Double);

            Stand();
        }

        /// <summary>
        /// Takes a second stake equal to the bet and moves the last card into a new split hand. The
        /// main hand's container moves aside. SplitRoutine then deals one more card to each hand.
        /// If the moved card is an Ace, both hands are stood without further play.
        /// </summary>
        public void Split()
        {
            if (!SplitCondition)
            {
                return;
            }

            dailyQuestHandler.OnHandSplit();

            TutorialController.Instance.TutorialActionHappened(TutorialStep.TutorialAction.Split);

            AudioManager.Instance.Play(AudioManager.Instance.Data.Splitting);

            splitted = true;
            State = GameState.Splitting;

            // Notify Listeners.
            if (OnSplit != null)
            {
                OnSplit(bet);
            }

            TrackingManager.SendChipsSinkEvent("game", "game", "split", "chips", bet);
            Wallet.Instance.Remove(bet);

            betPanel.AddBet(bet, true);
            betPanel.DoubleBetChips(true);

            // Example: 50 becomes 100. ProcessBalance later settles each hand on half of this, 50.
            bet *= 2;

            splitHand = new Hand();

            Card card = playerHand.RemoveLast();
            splitHand.Add(card);

            allowHitting = (card.Type != CardType.Ace);

            CardGraphic cardGraphic = playerCardContainer.Remove(card);
            splitCardContainer.Add(cardGraphic);

            scorePanel.ShowSplitScore();
            scorePanel.SetPlayerScore(playerHand.HasSoftScore ? playerHand.RawScore : playerHand.Score, playerHand.HasSoftScore);
            scorePanel.SetSplitScore(splitHand.HasSoftScore ? splitHand.RawScore : splitHand.Score, splitHand.HasSoftScore);
            playerCardContainer.MoveTo(playerPositionOnSplit);

            SetButtonVisibility();

            StartCoroutine(SplitRoutine());
        }

        /// <summary>
        /// Used after an insurance bet is lost, to offer the split the player would otherwise have
        /// been asked about in StartRoundCoroutine. Declining sends the round-start event, which
        /// was held back while a split was possible.
        /// </summary>
        private void CheckSplitCondition()
        {
            if (SplitCondition)
            {
                TitledConfirmationPopup popup = popupControlBehaviour.ShowPopup<TitledConfirmationPopup>();
                popup.SetData("popup.split".Localize(), Split);
                popup.SetCancelCallback(() =>
                {
                    TutorialController.Instance.TutorialActionHappened(TutorialStep.TutorialAction.Split);
                    StartRoundEvent();
                });
                TutorialController.Instance.SplitPopupShown();
            }
        } 

        /// <summary>
        /// Callback of the insurance popup's accept button.
        /// </summary>
        public void TakeInsurance()
        {
            StartCoroutine(InsuranceRoutine());
        }

        /// <summary>
        /// Pays for insurance, then reveals the dealer's cards. The 1.5 second wait covers the
        /// whole ShowDealerCardRoutine. On a dealer blackjack, insurance pays out and Stand settles
        /// the hand. Otherwise insurance is lost and play resumes in Waiting.
        /// </summary>
        private IEnumerator InsuranceRoutine()
        {
            // Set before the first yield, so by the time StartRoundCoroutine resumes after the
            // popup closes it sees this flag and leaves the rest of the flow to this routine.
            hasInsurance = true;

            TakeInsuranceChips();
            yield return new WaitForSeconds(1f);

            StartCoroutine(ShowDealerCardRoutine());
            yield return new WaitForSeconds(1.5f);

            if (dealerHand.IsBlackjack)
            {
                betPanel.RemoveInsurance();
                betPanel.RetrieveInsuranceChips();

                GiveInsuranceChips();
                yield return new WaitForSeconds(0.5f);

                Stand();
            }
            else
            {
                betPanel.RemoveInsurance();
                betPanel.GiveawayInsuranceChips();

                yield return new WaitForSeconds(0.5f);
                State = GameState.Waiting;
                if (ShouldAutoStopPlayerHand)
                {
                    Stand();
                }
                else
                {
                    CheckSplitCondition();
                }
            }
        }

        /// <summary>
        /// The insurance cost is the bet panel's chip value nearest half the bet, and it goes
        /// straight from the wallet.
        /// </summary>
        private void TakeInsuranceChips()
        {
            int insuranceValue = GetInsuranceValue(bet);
            Wallet.Instance.Remove(insuranceValue);

            insurance = insuranceValue;
            betPanel.TakeInsurance(insurance);

            betPanel.AddChipsToInsurance(insurance);

            dailyQuestHandler.OnPayInsurance();
            TrackingManager.SendChipsSinkEvent("game", "game", "insurance", "chips", insuranceValue);
        }

        /// <summary>
        /// Returns the insurance stake plus winnings. Example: insurance 50 with an
        /// InsuranceMultiplier of 2 gives 50 × 3 = 150. The cast to int drops any fraction.
        /// </summary>
        private void GiveInsuranceChips()
        {
            int amount = (int)(insurance * (GameConfig.Instance.RulesConfig.InsuranceMultiplier + 1));
            Debug.Log("Earning from insurance: " + amount);
            if (amount > 0)
            {
                AudioManager.Instance.Play(AudioManager.Instance.Data.MoneyIncrease);
            }

            TrackingManager.SendChipsSourceEvent("game", "game", "insurance", "chips", amount);
            Wallet.Instance.Add(amount);
        }

        /// <summary>
        /// Draws the next shoe card into the given hand. A shuffle marker is set aside for the
        /// end-of-round reshuffle and replaced by the card after it, so hands never hold the
        /// marker.
        /// </summary>
        private Card DealCard(Hand targetHand)
        {
            Card card = DealingShoe.Instance.PickFirstCard();

            if (card.Type == CardType.Shuffle)
            {
                shuffleCard = card;
                dealerAnimation.DealShuffleCard(card, null);
                shouldShuffleDeck = true;
                card = DealingShoe.Instance.PickFirstCard();
            }


            targetHand.Add(card);

            return card;
        }

        /// <summary>
        /// Settles one hand. It pays out through ProcessBalance by result, reports quest data for
        /// the hand being analysed, moves the bet chips, and plays the result sound and message.
        /// Blackjack then shows the reward view. The result is stored for EndRound.
        /// </summary>
        private IEnumerator EndMatch(EndingReason reason)
        {
            string endingText = string.Empty;
            int earnings = 0;

            switch (reason)
            {
                case EndingReason.Blackjack:
                    earnings = ProcessBalance(GameConfig.Instance.RulesConfig.BlackjackMultiplier);
                    endingText = "labels.blackjack";
                    TrackingManager.SendChipsSourceEvent("game", "game", "blackjack", "chips", earnings);
                    break;
                case EndingReason.Draw:
                    earnings = ProcessBalance(0f);
                    endingText = "labels.draw";
                    TrackingManager.SendChipsSourceEvent("game", "game", "draw", "chips", earnings);
                    break;
                case EndingReason.Lose:
                    // Loss and bust pay 0, so the stake already taken at bet time is simply kept.
                    // These results, like surrender, send no chips source event.
                    earnings = ProcessBalance(-1);
                    endingText = "labels.lose";
                    break;
                case EndingReason.Busted:
                    earnings = ProcessBalance(-1);
                    endingText = "labels.busted";
                    break;
                case EndingReason.Win:
                    earnings = ProcessBalance(1);
                    endingText = "labels.win";
                    TrackingManager.SendChipsSourceEvent("game", "game", "win", "chips", earnings);
                    break;
                case EndingReason.Surrender:
                    // Example: bet 100 returns 50.
                    earnings = ProcessBalance(-0.5f);
                    endingText = "labels.surrender";
                    break;
            }

            // Built before ShowBlackjackResult empties playerHand, so the score and last card are
            // still available here.
            RoundResultQuestData roundResultQuestData = new RoundResultQuestData
            {
                CasinoId = GameConfig.Instance.SelectedMode.Id,
                EndingReason = reason,
                Score = (analyzingSplit ? splitHand : playerHand).Score,
                LastCardScore = (analyzingSplit ? splitHand : playerHand).GetLastCard().Value,
                ChipsReceived = earnings,
                Bet = bet,
                BetDoubled = doubledDown,
                HandSplitted = splitted
            };

            // Notify Listeners.
            if (OnHandResult != null)
            {
                OnHandResult(reason);
            }

            //Retrieve chips if won, give them away otherwise
            if (reason != EndingReason.Lose && reason != EndingReason.Surrender && reason != EndingReason.Busted)
            {
                betPanel.RetrieveBetChips(analyzingSplit);
            }
            else
            {
                betPanel.GiveawayBetChips(analyzingSplit);
            }

            bool didWin = reason == EndingReason.Win || reason == EndingReason.Blackjack;
            if (didWin)
            {
                AudioManager.Instance.Play(AudioManager.Instance.Data.VictoryTheme);
                if (reason == EndingReason.Blackjack)
                {
                    AudioManager.Instance.Play(AudioManager.Instance.Data.BlackJackTheme);
                }
            }
            else
            {
                AudioManager.Instance.Play(AudioManager.Instance.Data.DefeatTheme);
            }

            messagePanel.ShowMessage(endingText, reason);
            yield return new WaitForSeconds(2f);
            if (reason == EndingReason.Blackjack)
            {
                // Passes net winnings. Example: bet 100 with a BlackjackMultiplier of 1.5 gives
                // earnings of 250 and a reward of 150.
                yield return StartCoroutine(ShowBlackjackResult(earnings - bet));
            }

            dailyQuestHandler.OnRoundEnd(roundResultQuestData);
            GameFinished = !splitted || analyzingSplit;
            roundResult = reason;
        }

        /// <summary>
        /// Moves every player card out of the hand and its container into the result view, then
        /// waits frame by frame until the view closes and destroys it. playerHand is empty
        /// afterwards.
        /// </summary>
        private IEnumerator ShowBlackjackResult(int rewardValue)
        {
            List<CardGraphic> playerCards = new List<CardGraphic>();
            while (playerHand.Size > 0)
            {
                Card card = playerHand.Remove(0);
                CardGraphic cardGraphic = playerCardContainer.Remove(card);
                playerCards.Add(cardGraphic);
            }

            BlackjackResultView blackjackResultView = Instantiate(blackjackResultViewPrefab, topCanvas);
            blackjackResultView.gameObject.SetActive(true);

            blackjackResultView.Show(playerCards, rewardValue, OnBlackjackResultViewClose);
            while (blackjackResultView.IsOpened)
            {
                yield return null;
            }
            Destroy(blackjackResultView.gameObject);
        }

        private void OnBlackjackResultViewClose()
        {
            Debug.Log("OnBlackjackResultViewClose");
        }

        /// <summary>
        /// revenueStatus is the winnings per unit staked (-1 loss, 0 draw, 1 win). After a split
        /// each hand is settled on half the total bet. Example: split bet 100 with a win gives
        /// RoundToInt(100 × 0.5 × 2) = 100 paid and a reward of 50. A loss pays 0, so the reward is
        /// -50.
        /// </summary>
        private int ProcessBalance(float revenueStatus)
        {
            float multiplier = (splitted ? 0.5f : 1f);
            int earnings = Mathf.RoundToInt(bet * multiplier * (revenueStatus + 1));
            if (earnings > 0)
            {
                AudioManager.Instance.Play(AudioManager.Instance.Data.MoneyIncrease);
            }
            Wallet.Instance.Add(earnings);

            // Notify Listeners.
            if (OnProcessBalance != null)
            {
                int paidValue = (int)(bet * multiplier);
                int rewardValue = earnings - paidValue;

                OnProcessBalance(rewardValue, Wallet.Instance.Balance);
            }

            betPanel.ShowEarningAnimation(earnings, analyzingSplit);
            return earnings;
        }
        #endregion
        #region Match Start
        /// <summary>
        /// Deals player, dealer face up, player, dealer face down. The second pair starts from the
        /// first dealer card's callback, and StartRound runs only after the hole card's animation
        /// finishes.
        /// </summary>
        private void DealCardsRoutine()
        {
            TrackingManager.SendScreenTrackingEvent("game_screen_appear");

            DealPlayerCard();
            DealDealerCard(true, () =>
            {//dealer face up card
                scorePanel.SetDealerScore(dealerHand.HasSoftScore ? dealerHand.RawScore : dealerHand.Score, dealerHand.HasSoftScore);
                DealPlayerCard();
                DealDealerCard(false, StartRound); // dealer face down second card
            });
        }

        private void StartRound()
        {
            StartCoroutine(StartRoundCoroutine());
        }

        /// <summary>
        /// Offers insurance first and waits until the popup is gone. The round-start event is sent
        /// now only if no split is possible. Without insurance, a hand that stops right away is
        /// stood, and otherwise play opens in Waiting, with a split prompt where allowed.
        /// </summary>
        private IEnumerator StartRoundCoroutine()
        {
            TutorialController.Instance.NewGameStarted();

            if (InsuranceCondition)
            {
                yield return new WaitForSeconds(0.3f);

                InsurancePopup insurancePopup = popupControlBehaviour.ShowPopup<InsurancePopup>();

                insurancePopup.SetData("popup.insurance.title".Localize(), string.Format("popup.insurance.text".Localize(), GetInsuranceValue(bet)), TakeInsurance);

                // A destroyed Unity object compares as false, so this resumes once the insurance
                // popup has been closed and destroyed.
                yield return new WaitUntil(() => !insurancePopup);
            }

            if (!SplitCondition)
            {
                /* ANALYTICS */
                StartRoundEvent();
            }

            if (!hasInsurance)
            {
                if (ShouldAutoStopPlayerHand || playerHand.IsBusted)
                {
                    Stand();
                }
                else
                {
                    State = GameState.Waiting;
                    if (SplitCondition)
                    {
                        TitledConfirmationPopup popup = popupControlBehaviour.ShowPopup<TitledConfirmationPopup>();
                        popup.SetData("popup.split".Localize(), Split);
                        popup.SetCancelCallback(() =>
                        {
                            TutorialController.Instance.TutorialActionHappened(TutorialStep.TutorialAction.Split);
                            StartRoundEvent();
                        });
                        TutorialController.Instance.SplitPopupShown();
                    }
                }
            }
        }

        /// <summary>
        /// Deals the second card of each hand at half-second steps and then sends the round-start
        /// event. Split Aces are stood through both hands at once. Otherwise the split hand is
        /// dimmed and the player starts on the main hand in Waiting.
        /// </summary>
        private IEnumerator SplitRoutine()
        {
            yield return new WaitForSeconds(0.5f);
            DealPlayerCard();

            yield return new WaitForSeconds(0.5f);
            scorePanel.SetPlayerScore(playerHand.HasSoftScore ? playerHand.RawScore : playerHand.Score, playerHand.HasSoftScore);

            DealSplitCard();

            yield return new WaitForSeconds(0.5f);
            scorePanel.SetSplitScore(splitHand.HasSoftScore ? splitHand.RawScore : splitHand.Score, splitHand.HasSoftScore);

            yield return new WaitForSeconds(0.5f);
            StartRoundEvent();

            if (!allowHitting)
            {
                Stand();
            }

            splitCardContainer.SetInactive();

            if (allowHitting)
            {
                State = GameState.Waiting;
            }
        }
        #endregion
        #region Match End
        /// <summary>
        /// Settles the surrender without revealing or drawing dealer cards, then goes to the next
        /// round.
        /// </summary>
        private IEnumerator SurrenderRoutine()
        {
            yield return StartCoroutine(EndMatch(EndingReason.Surrender));
            yield return StartCoroutine(RestartRoutine());
        }

        /// <summary>
        /// Runs in order: reveal dealer cards, settle hands, then clean up and move to the next
        /// round. Each step finishes before the next starts.
        /// </summary>
        private IEnumerator StandRoutine()
        {
            yield return StartCoroutine(ShowDealerCardRoutine());
            yield return StartCoroutine(CompareHandsRoutine());
            yield return StartCoroutine(RestartRoutine());
        }

        /// <summary>
        /// Checking hides all actions. Hidden cards flip after 0.25 seconds and the dealer score
        /// shows after another 0.75, for 1.5 seconds in total.
        /// </summary>
        private IEnumerator ShowDealerCardRoutine()
        {
            State = GameState.Checking;

            yield return new WaitForSeconds(0.25f);
            dealerCardContainer.ShowAll();

            yield return new WaitForSeconds(0.75f);
            scorePanel.SetDealerScore(dealerHand.HasSoftScore ? dealerHand.RawScore : dealerHand.Score, dealerHand.HasSoftScore);

            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// A natural 21 pays blackjack only on an unsplit, undoubled hand with no hits, and only
        /// against a dealer below 21. An unsplit bust loses without the dealer drawing. Otherwise
        /// the dealer draws to dealerHit and each hand is compared in turn, the split hand last
        /// with analyzingSplit set. Example: player natural 21 against a dealer's 21 falls through,
        /// the dealer does not draw, and the hand is a draw.
        /// </summary>
        private IEnumerator CompareHandsRoutine()
        {
            if (!splitted && !doubledDown && hits == 0 && playerHand.Score == 21 && dealerHand.Score < 21)
            {
                yield return StartCoroutine(EndMatch(EndingReason.Blackjack));
            }
            else if (!splitted && playerHand.IsBusted)
            {
                yield return StartCoroutine(EndMatch(EndingReason.Busted));
            }
            else
            {
                int targetScore = playerHand.Score;
                if (splitted && splitHand.Score > playerHand.Score)
                {
                    targetScore = splitHand.Score;
                }

                // One card per second. The score panel is updated right after the card is added to
                // the hand, before its animation finishes.
                while (dealerHand.Score < dealerHit)
                {
                    DealDealerCard(true);
                    scorePanel.SetDealerScore(dealerHand.HasSoftScore ? dealerHand.RawScore : dealerHand.Score, dealerHand.HasSoftScore);
                    yield return new WaitForSeconds(1f);
                }

                if (!splitted)
                {
                    yield return CompareScore(playerHand.Score);
                }
                else
                {
                    splitCardContainer.SetInactive();
                    yield return new WaitForSeconds(1f);
                    yield return CompareScore(playerHand.Score);
                    yield return new WaitForSeconds(1f);

                    splitCardContainer.SetActive();
                    playerCardContainer.SetInactive();

                    analyzingSplit = true;

                    {
                        yield return CompareScore(splitHand.Score);
                        yield return new WaitForSeconds(1f);
                    }

                    splitCardContainer.SetActive();
                    playerCardContainer.SetActive();

                    analyzingSplit = false;
                }
            }
        }

        /// <summary>
        /// The order of checks matters. A busted dealer pays only hands at 21 or less, so a player
        /// bust still loses when the dealer busts too. Example: dealer 24 and player 25 give
        /// Busted, while dealer 24 and player 18 give Win.
        /// </summary>
        private IEnumerator CompareScore(float targetScore)
        {
            if (dealerHand.IsBusted && targetScore <= 21)
            {
                yield return StartCoroutine(EndMatch(EndingReason.Win));
            }
            else if (targetScore > 21)
            {
                yield return StartCoroutine(EndMatch(EndingReason.Busted));
            }
            else if (dealerHand.Score < targetScore)
            {
                yield return StartCoroutine(EndMatch(EndingReason.Win));
            }
            else if (dealerHand.Score == targetScore)
            {
                yield return StartCoroutine(EndMatch(EndingReason.Draw));
            }
            else
            {
                yield return StartCoroutine(EndMatch(EndingReason.Lose));
            }

            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Clears the table and waits 1.5 seconds. A pending reshuffle comes first and starts the
        /// next round when its animation ends. Otherwise a new casino coach mark may be shown, with
        /// declining it leading to the next round. In all other cases the next round starts right
        /// away.
        /// </summary>
        private IEnumerator RestartRoutine()
        {
            CleanupTable();

            yield return new WaitForSeconds(1.5f);

            GameMode unlockedCasino = gameModesConfig.GetHighestUnlockedCasino();
            if (shouldShuffleDeck)
            {
                // Cleared before resetting the shoe so the reshuffle runs only once for the drawn
                // marker.
                shouldShuffleDeck = false;

                //We update DealingShoe through DealingShoe.Instance.Reset()
                DealingShoe.Instance.Reset();
                CardGraphic cardGraphic = shuffleCardContainer.Remove(shuffleCard);

                deckShuffleAnimation.OnAnimationFinish += OnDeckShuffleAnimationFinish;
                deckShuffleAnimation.PlayShuffleAnimation(cardGraphic, null);

                TrackingManager.SendAnalyticsEvent("shuffling_start", new Dictionary<string, string>());
            }
            else if (unlockedCasino != null && !casinoUnlockCoachMarkPrefab.HasCoachMarkShown(unlockedCasino.Id))
            {
                StartCoroutine(ShowCasinoUnlockCoachMark(unlockedCasino, StartNewRound));
            }
            else
            {
                StartNewRound();
            }
        }

        /// <summary>
        /// Unsubscribes first so this handler runs only once, then waits a second before the next
        /// round.
        /// </summary>
        private void OnDeckShuffleAnimationFinish()
        {
            TrackingManager.SendAnalyticsEvent("shuffling_end", new Dictionary<string, string>());

            deckShuffleAnimation.OnAnimationFinish -= OnDeckShuffleAnimationFinish;
            StartCoroutine(DelayedStartNewRound());
        }

        IEnumerator DelayedStartNewRound()
        {
            yield return new WaitForSeconds(1f);
            StartNewRound();
        }
        #endregion
        #region UI
        /// <summary>
        /// The round is reported before the game scene reloads. This class resets none of its round
        /// fields itself, so the next round relies on the reload.
        /// </summary>
        private void StartNewRound()
        {
            EndRound();
            NavigationManager.ReloadGameScene();
        }

        /// <summary>
        /// Reports the finished round with its last result and hands. The round_end tracking is
        /// sent only when OnRoundEnd has subscribers. Smart ads fire when no tutorial step is
        /// active. When the tracker's last tutorial step is 7, it records the tutorial end, sets
        /// the step to -1 and marks the tutorial as seen.
        /// </summary>
        private void EndRound()
        {
            RoundEvent roundEvent = new RoundEvent();
            roundEvent.modeName = GameConfig.Instance.SelectedMode.NameKey;
            roundEvent.result = roundResult;
            roundEvent.roundNumber = StatisticsManager.Instance.GetMatchStats().rounds;
            roundEvent.playerHand = playerHand;
            roundEvent.dealerHand = dealerHand;
            roundEvent.splitHand = splitHand;

            // Notify Listeners.
            if (OnRoundEnd != null)
            {
                OnRoundEnd.Invoke();
                TrackingManager.SendRoundEndEvent("round_end", "game", roundEvent, Wallet.Instance.Balance, StatisticsManager.Instance.GetRoundStats());
            }

            if (!TutorialController.IsTutorialRunning || TutorialController.Instance.CurrentStep == null)
            {
                TrackingManager.SendSmartAdsEvent("sm_round_end");
            }

            if (AppDataTracker.Instance.LastTutorialStep == 7)
            {
                TrackingManager.SendTutorialEvent("tutorial_end", "tutorial", Wallet.Instance.Balance, -1);
                AppDataTracker.Instance.OnNewTutorialStep(-1);
                TutorialController.SeeTutorial();
            }
        }

        /// <summary>
        /// Sent once per round, from whichever path settles the split choice: no split possible, a
        /// split declined, or after SplitRoutine deals the split cards.
        /// </summary>
        void StartRoundEvent()
        {
            RoundEvent roundEvent = new RoundEvent();
            roundEvent.modeName = GameConfig.Instance.SelectedMode.NameKey;
            roundEvent.roundNumber = StatisticsManager.Instance.GetMatchStats().rounds;
            roundEvent.playerHand = playerHand;
            roundEvent.dealerHand = dealerHand;
            roundEvent.splitHand = splitHand;
            TrackingManager.SendRoundStartEvent("round_start", "game", roundEvent, Wallet.Instance.Balance, betPanel.Bet, splitted);
        }

        /// <summary>
        /// Half the bet with integer division, then snapped by the bet panel to its nearest chip
        /// value. Example: a bet of 25 gives 12 before snapping.
        /// </summary>
        private int GetInsuranceValue(int bet)
        {
            return betPanel.GetNearestValueInChips(bet / 2);
        }

        /// <summary>
        /// Zeroes all three scores, sends every card container off the table and saves that the
        /// player has played.
        /// </summary>
        private void CleanupTable()
        {
            scorePanel.PlayerScore = 0;
            scorePanel.DealerScore = 0;
            scorePanel.SplitScore = 0;

            dealerCardContainer.LeaveThroughTopLeft();
            playerCardContainer.LeaveThroughTopLeft();
            splitCardContainer.LeaveThroughTopLeft();

            PlayerModel model = PlayerModel.Get();
            model.HasPlayed = true;
            model.Save();
        }

        /// <summary>
        /// Closes the match in the statistics before reading its time, rounds and chip change for
        /// the match_end event.
        /// </summary>
        private void SendMatchEndEvent()
        {
            StatisticsManager.Instance.OnMatchEnd();

            MatchStats stats = StatisticsManager.Instance.GetMatchStats();
            string casinoName = GameConfig.Instance.SelectedMode.NameKey;
            float matchTime = stats.matchTime;
            int rounds = stats.rounds;

            TrackingManager.SendMatchEvent("match_end", "game", casinoName, Wallet.Instance.Balance, matchTime, rounds, stats.matchDeltaChips.ToString());
        }

        /// <summary>
        /// Waits a frame, then shows the unlock coach mark. Confirming ends the current round and
        /// match, starts a match in the new casino, plays its theme, switches the game mode and
        /// loads the game with a match-start shuffle. Declining runs the given action, which may be
        /// null.
        /// </summary>
        private IEnumerator ShowCasinoUnlockCoachMark(GameMode unlockedCasino, System.Action denyButtonClickAction = null)
        {
            yield return new WaitForEndOfFrame();

            System.Action confirmButtonAction = () =>
            {
                EndRound();
                SendMatchEndEvent();
                TrackingManager.SendMatchEvent("match_start", "game", unlockedCasino.Name, Wallet.Instance.Balance, -1f, -1, null);
                StatisticsManager.Instance.OnMatchStart(unlockedCasino.Name);
                GameModeAssetDatabase database = DataManager.Instance.Get<GameModeAssetDatabase>();
                GameModeAssetData data = database.GetData(unlockedCasino.Name);

                AudioManager.Instance.Play(data.GameTheme);
                GameConfig.Instance.SetGameMode(unlockedCasino);
                // The next scene's Start sees this flag and plays the match-start shuffle before
                // opening the table.
                GameController.shouldStartMatchShuffleDeck = true;
                NavigationManager.LoadGame();
            };

            UnlockedCasinoData unlockedCasinoData = new UnlockedCasinoData()
            {
                UnlockedCasinoIndex = unlockedCasino.Id,
                UnlockedCasinoName = unlockedCasino.DisplayName,
                DenyButtonClickAction = denyButtonClickAction,
                ConfirmButtonClickAction = confirmButtonAction
            };

            CasinoUnlockCoachMark coachMark = Instantiate(casinoUnlockCoachMarkPrefab);
            coachMark.ShowCoachMark(coachMarkContainer, unlockedCasinoData);
        }
        #endregion
    }
}
