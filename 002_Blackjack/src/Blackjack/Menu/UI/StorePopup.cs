/*
 * Runs the store screen: Awake hides the content, points the shared Store singleton's events at
 * this popup and builds a daily-quest handler whose completion popup pays into the Wallet. Start
 * logs the visit, fills the offers, packages and rewards sections from their managers, and starts
 * Store initialization if the store is not ready yet. A purchase shows a blocking loading view and
 * either buys at once or waits for a late initialization. Each store callback hides that view
 * again, and most of them reload offers and packages. OnDestroy removes every subscription that
 * Awake or a pending purchase added, because the Store instance outlives this popup.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using Blackjack.Configuration;
using Blackjack.Game.UI;
using Blackjack.Player;
using Blackjack.Store;
using DG.Tweening;
using Manifesto.Audio;
using Manifesto.GameModes;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.UI;

namespace Blackjack.Menu.UI {

  public class StorePopup : GenericPopup {

    /// <summary>
    /// Set by other screens, such as the roulette badge, just before they open the store. It is
    /// read once when the rewards section loads and is cleared there, so only the next store
    /// opening scrolls to the roulette bonus.
    /// </summary>
    public static bool AutoFocusRouletteBonus;

    [SerializeField]
    private GameObject contentPanel;
    [SerializeField]
    private ScrollRect contentScroll;
    [SerializeField]
    private StoreSectionOffers sectionOffers;
    [SerializeField]
    private StoreSectionPackages sectionPackages;
    [SerializeField]
    private StoreSectionRewards sectionRewards;
    [SerializeField]
    private LoadingView loadingView;
    [SerializeField]
    private Transform coachMarkContainer;
    [SerializeField]
    private BonusRouletteCoachMark rouletteCoachMarkPrefab;
    [SerializeField]
    private GameObject rouletteCoachMarkMarginPrefab;
    [SerializeField]
    private PopupControlBehaviour popupControlBehaviour;
    [SerializeField]
    private GameModesConfig gameModesConfig;
    /// <summary>
    /// Not read by any code in this class; the loading view's timeout is handled through
    /// OnLoadingViewTimeout.
    /// </summary>
    private const float LATE_STORE_INITIALIZATION_TIMEOUT = 10f;
    /// <summary>
    /// Holds the pending purchase that should run when a late initialization succeeds. It is
    /// combined with += and cleared to null by RemoveLateStoreInitializationCallbacks.
    /// </summary>
    private Action onLateStoreInitialitionSucess;
    private DailyQuestHandler dailyQuestHandler;
    private GameObject bonusRouletteCoachMarkMargin;

    private void Awake() {
      // The content stays hidden until LoadStore runs in Start.
      this.contentPanel.SetActive(false);

      // Every handler added here must have a matching -= in OnDestroy, or the singleton would keep
      // calling a destroyed popup.
      Store.Store.Instance.SetCurrentScreen("store");
      Store.Store.Instance.onInitializedCallback += this.OnStoreInitialized;
      Store.Store.Instance.onInitializeFailedCallback += this.OnStoreInitializeFailed;
      Store.Store.Instance.onFetchDataSuccessCallback += this.OnFetchDataSuccess;
      Store.Store.Instance.onPurchaseSuccessCallback += this.OnPurchaseSuccessful;
      Store.Store.Instance.onPurchaseDuplicatedCallback += this.OnPurchaseDuplicated;
      Store.Store.Instance.onPurchaseFailedCallback += this.OnPurchaseFailed;
      Store.Store.Instance.onPurchaseCancelledCallback += this.OnPurchaseCancelled;

      GameMode highestUnlocked = this.gameModesConfig.GetHighestUnlockedCasino();
      // When no casino is unlocked, the quest handler is given id 0.
      this.dailyQuestHandler = new DailyQuestHandler(highestUnlocked == null ? 0 : highestUnlocked.Id);
      this.dailyQuestHandler.QuestCompleteListener = delegate (Quest quest) {
        DailyQuestCompletePopup popup = this.popupControlBehaviour.ShowPopup<DailyQuestCompletePopup>();
        popup.SetCurrentScreenName("store");
        popup.SetQuest(quest);
        // Shows progress as the number of active quests against the number completed so far.
        popup.SetQuestsProgress(this.dailyQuestHandler.ActiveQuests.Length, this.dailyQuestHandler.GetTotalCompletedQuests());

        popup.CollectRewardListener = () => {
          Player.Wallet.Instance.Add(quest.CollectReward());
        };

        popup.CollectExtraBonusRewardListener = () => {
          Player.Wallet.Instance.Add(this.dailyQuestHandler.CollectQuestsCompletionReward());
        };
      };

      // This is a static assignment, so it replaces any listener set earlier. After the roulette
      // screen unloads, the quest handler is told that the roulette bonus was collected.
      NavigationManager.RouletteScreenUnloadListener = () => {
        this.dailyQuestHandler.OnRouletteBonusCollect();
      };
    }

    private void OnDestroy() {
      Store.Store.Instance.onInitializedCallback -= this.OnStoreInitialized;
      Store.Store.Instance.onInitializeFailedCallback -= this.OnStoreInitializeFailed;
      Store.Store.Instance.onFetchDataSuccessCallback -= this.OnFetchDataSuccess;
      Store.Store.Instance.onPurchaseSuccessCallback -= this.OnPurchaseSuccessful;
      Store.Store.Instance.onPurchaseDuplicatedCallback -= this.OnPurchaseDuplicated;
      Store.Store.Instance.onPurchaseFailedCallback -= this.OnPurchaseFailed;
      Store.Store.Instance.onPurchaseCancelledCallback -= this.OnPurchaseCancelled;
      // Also drops any purchase that was still waiting for a late initialization.
      this.RemoveLateStoreInitializationCallbacks();
    }

    private void Start() {
      TrackingManager.SendScreenTrackingEvent("store_screen_opened");
      StatisticsManager.Instance.OnStoreOpened();
      StoreStats storeStats = StatisticsManager.Instance.GetStoreStats();
      OneSignal.SendTag("cart_open", storeStats.storeScreenOpened.ToString());

      // The sections are filled from locally held data before the store is ready.
      // OnStoreInitialized and OnFetchDataSuccess refill offers and packages once fresher data
      // arrives.
      this.LoadStore();

      if(!Store.Store.Instance.Ready) {
        Store.Store.Instance.Initialize();
      }
    }

    private void Update() {
      // Escape, which is also the Android back button, closes the store only while this scene is
      // the active one and no child popup is open, so back first dismisses the popup.
      if(Input.GetKeyDown(KeyCode.Escape) && NavigationManager.IsOnActiveScene(this.gameObject) && !this.popupControlBehaviour.IsShowingPopup) {
        this.Close();
      }
    }

    public override void Close() {
      // When the store was opened as an overlay it is only unloaded. Otherwise the app navigates
      // to the lobby.
      if(Store.Store.Instance.OpenAsOverlay) {
        NavigationManager.UnloadStore();
      } else {
        NavigationManager.LoadLobby();
      }
    }

    public void OnClickBonusReminder() {
      this.StartCoroutine(this.ScrollToBottom());
    }

    private void OnLoadingViewTimeout() {
      ConfirmationPopup popup = this.popupControlBehaviour.ShowPopup<ConfirmationPopup>();
      popup.SetData("popup.error.title".Localize(), "popup.error.storetimeout".Localize(), null);
      popup.SetButtons(ConfirmationPopup.PopupButtons.OK);
    }

    private void LoadStore() {
      this.contentPanel.SetActive(true);

      this.LoadStoreOffers();
      this.LoadStorePackages();
      this.LoadStoreRewards();
    }

    private void LoadStoreOffers() {
      // When no offer is active, this method leaves the section exactly as it was.
      if(StoreOfferManager.Instance.HasActiveOffer()) {
        DateTime expirationDate;
        StoreOffer offer = StoreOfferManager.Instance.GetActiveOffer(out expirationDate);
        this.sectionOffers.gameObject.SetActive(true);
        this.sectionOffers.ClearContent();
        this.sectionOffers.LoadOffer(offer, expirationDate, this.PurchaseStoreItem, this.RestorePurchase);
      }
    }

    private void LoadStorePackages() {
      this.sectionPackages.ClearContent();
      List<StorePackage> storePackages = StorePackagesManager.Instance.GetStorePackages();
      this.sectionPackages.LoadPackages(storePackages, this.PurchaseStoreItem, this.RestorePurchase);
    }

    private void LoadStoreRewards() {
      this.sectionRewards.ClearContent();

      // The view scrolls to the bottom, where the rewards sit, when the roulette is collectable
      // and another screen asked for focus, or when the coach mark must be shown. The flag is
      // reset so the auto-focus happens once.
      bool shouldDisplayRouletteStoreItem = Player.Wallet.Instance.Rewards.RouletteRewards.IsRouletteAvailable();
      bool shouldDisplayRouletteCoachMark = BonusRouletteCoachMark.ShouldDisplayCoachMark();
      if((shouldDisplayRouletteStoreItem && StorePopup.AutoFocusRouletteBonus) || shouldDisplayRouletteCoachMark) {
        StorePopup.AutoFocusRouletteBonus = false;
        this.StartCoroutine(this.ScrollToBottom());
      }

      if(shouldDisplayRouletteCoachMark) {
        // With a callback the section can hand back the roulette item view so the coach mark can
        // be attached to it. Passing null loads the plain item.
        this.sectionRewards.LoadRouletteStoreItem(this.ShowRouletteCoachMark);
      } else {
        this.sectionRewards.LoadRouletteStoreItem(null);
      }
    }

    private void PurchaseStoreItem(StoreItem item) {
      Debug.LogFormat("[StorePopup] PurchaseStoreItem - Purchasing: {0}", item.ID);

      // The purchase is wrapped so the same action can run now or after initialization. The false
      // argument is passed through unchanged.
      Action OnInitializationSucess = () => {
        Store.Store.Instance.Purchase(item, false);
      };

      if(Store.Store.Instance.Ready) {
        Debug.LogFormat("[StorePopup] PurchaseStoreItem - Purchasing: Store is ready.");
        // The loading view blocks input until one of the purchase callbacks disables it.
        this.loadingView.Enable(shouldBlockUi: true);
        OnInitializationSucess();
      } else {
        Debug.LogFormat("[StorePopup] PurchaseStoreItem - Purchasing: Store is NOT ready.");
        this.loadingView.Enable(shouldBlockUi: true);
        // The deferred purchase is registered before Initialize is called, so an initialization
        // that finishes at once still triggers it. OnStoreInitialized also runs on that success,
        // because both handlers sit on the same event.
        AddLateStoreInitializationCallbacks(OnInitializationSucess);
        Store.Store.Instance.Initialize();
      }
    }

    private void RestorePurchase(StoreItem item) {
      this.loadingView.Enable(shouldBlockUi: true);
      // Restoring reuses the same blocking view. The result arrives through the purchase
      // callbacks.
      Store.Store.Instance.ValidatePurchase(item);
    }

    private void OnStoreInitialized() {
      Debug.Log("[StorePopup] OnStoreInitialized");
      this.LoadStoreOffers();
      this.LoadStorePackages();
    }

    private void OnStoreInitializeFailed(String error) {
      Debug.Log("[StorePopup] OnStoreInitializeFailed");
    }

    private void OnLateStoreInitializationSuccess() {
      Debug.LogFormat("[StorePopup] OnLateStoreInitializationSuccess");
      this.loadingView.Disable();
      // The pending purchase runs first, and the one-shot subscriptions are removed afterwards, so
      // later initializations do not buy again.
      onLateStoreInitialitionSucess();
      RemoveLateStoreInitializationCallbacks();
    }

    private void OnLateStoreInitializationFailed(string error) {
      Debug.LogFormat("[StorePopup] OnLateStoreInitializationFailed");
      this.loadingView.Disable();
      RemoveLateStoreInitializationCallbacks();

      ConfirmationPopup popup = popupControlBehaviour.ShowPopup<ConfirmationPopup>();
      popup.SetData("popup.no.internet.title".Localize(), "popup.no.internet.messsage".Localize(), null);
      popup.SetButtons(ConfirmationPopup.PopupButtons.OK);
    }

    private void OnFetchDataSuccess() {
      this.loadingView.Disable();
      this.LoadStoreOffers();
      this.LoadStorePackages();
    }

    private void OnPurchaseSuccessful(String productID) {
      this.loadingView.Disable();

      AudioManager.Instance.Play(AudioManager.Instance.Data.MoneyIncrease);
    }

    private void OnPurchaseDuplicated() {
      // A duplicated purchase is treated exactly like a failed one: it reloads offers and packages
      // and shows the error popup.
      this.OnPurchaseFailed();
    }

    private void OnPurchaseFailed() {
      this.loadingView.Disable();
      // Offers and packages are reloaded so the sections reflect the state after the failure.
      this.LoadStoreOffers();
      this.LoadStorePackages();

      ConfirmationPopup popup = this.popupControlBehaviour.ShowPopup<ConfirmationPopup>();
      popup.SetData("popup.error.title".Localize(), "popup.error.purchasefailed".Localize(), null);
      popup.SetButtons(ConfirmationPopup.PopupButtons.OK);
    }

    private void OnPurchaseCancelled() {
      this.loadingView.Disable();
    }

    private void AddLateStoreInitializationCallbacks(Action onInitializationSucess) {
      Debug.LogFormat("[RegisterLateStoreInitializationCallbacks] RegisterLateStoreInitializationCallbacks");
      this.onLateStoreInitialitionSucess += onInitializationSucess;
      Store.Store.Instance.onInitializedCallback += this.OnLateStoreInitializationSuccess;
      Store.Store.Instance.onInitializeFailedCallback += this.OnLateStoreInitializationFailed;
    }

    private void RemoveLateStoreInitializationCallbacks() {
      Debug.LogFormat("[UnregisterLateStoreInitializationCallbacks] UnregisterLateStoreInitializationCallbacks");
      // Clearing the delegate discards every queued purchase, not just the latest one.
      this.onLateStoreInitialitionSucess = null;
      Store.Store.Instance.onInitializedCallback -= this.OnLateStoreInitializationSuccess;
      Store.Store.Instance.onInitializeFailedCallback -= this.OnLateStoreInitializationFailed;
    }

    private void ShowRouletteCoachMark(RouletteStoreItemView rouletteStoreItemView) {
      this.InstantiateRouletteCoachMarkMargin();
      this.InstantiateRouletteCoachMark(rouletteStoreItemView);
    }

    private IEnumerator ScrollToBottom() {
      // Waiting for the end of the frame lets the layout settle before the current position is
      // read.
      yield return new WaitForEndOfFrame();
      float scrollPosition = this.contentScroll.verticalNormalizedPosition;
      // Tweens the normalized position from its current value to 0, which is the bottom of a
      // vertical ScrollRect, over 0.5 seconds with an exponential ease-out. Each tween step writes
      // the value back to the scroll rect.
      DOTween.To(() => scrollPosition, x => scrollPosition = x, 0, 0.5f).SetEase(Ease.OutExpo).OnUpdate(() => {
        this.contentScroll.verticalNormalizedPosition = scrollPosition;
      });
    }

    private IEnumerator ScrollToBottomSmoothly(float duration) {
      yield return new WaitForEndOfFrame();
      // A constant speed makes the scroll reach 0 in about `duration` seconds. For example, a
      // start of 0.8 with a duration of 2 gives 0.4 per second of unscaled time.
      float speed = contentScroll.verticalNormalizedPosition / duration;
      float lastVerticalNormalizedPosition = float.MaxValue;
      while(this.contentScroll.verticalNormalizedPosition > 0.0f) {
        yield return new WaitForEndOfFrame();
        float verticalNormalizedPosition = this.contentScroll.verticalNormalizedPosition - (speed * Time.unscaledDeltaTime);
        this.contentScroll.verticalNormalizedPosition = verticalNormalizedPosition >= 0 ? verticalNormalizedPosition : 0;

        // Stops early when the position did not change since the last frame, for example because
        // the ScrollRect is clamping it.
        if (Mathf.Abs(lastVerticalNormalizedPosition - this.contentScroll.verticalNormalizedPosition) < Mathf.Epsilon) {
          break;
        }

        lastVerticalNormalizedPosition = this.contentScroll.verticalNormalizedPosition;
      }
    }

    private void InstantiateRouletteCoachMarkMargin() {
      this.bonusRouletteCoachMarkMargin = Instantiate(this.rouletteCoachMarkMarginPrefab);
      // The margin is added as a child of the content panel, with its scale reset so it is not
      // distorted by the parent's scale.
      this.bonusRouletteCoachMarkMargin.transform.SetParent(this.contentPanel.transform);
      this.bonusRouletteCoachMarkMargin.transform.localScale = Vector3.one;
    }

    private void InstantiateRouletteCoachMark(RouletteStoreItemView rouletteStoreItemView) {
      BonusRouletteCoachMark bonusRouletteCoachMark = Instantiate(this.rouletteCoachMarkPrefab);
      bonusRouletteCoachMark.ShowCoachMarkOnStoreScreen(this.coachMarkContainer, rouletteStoreItemView.transform as RectTransform);

      // The item's collect button is replaced for the coach-mark flow. A click hides the margin
      // and advances the coach mark. When that step finishes, the roulette loads and the button
      // gets its default action back through the call with no arguments.
      rouletteStoreItemView.SetCollectButtonClickAction(() => {
        this.bonusRouletteCoachMarkMargin.SetActive(false);
        bonusRouletteCoachMark.ExecuteNextCoachMarkStep(() => {
          rouletteStoreItemView.LoadRoulette();
          rouletteStoreItemView.SetCollectButtonClickAction();
        });
      });
    }
  }

}
