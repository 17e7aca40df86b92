/*
 * Sliding menu popup that adapts its buttons to where it is opened, closes on a tap outside its
 * region, and dispatches each menu action, mostly alongside a tracking event. Start hides either
 * the gameplay-only items or the non-gameplay items, depending on NavigationManager.IsInGame.
 * Close plays the Animator's Hide trigger and calls the base popup Close only after that state
 * finishes, also restoring Time.timeScale when in game. A hosting screen supplies the popup
 * controller through SetPopupControl and the exit action through SetExitCallback before those
 * buttons are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Blackjack.Configuration;
using Blackjack.Game.UI;
using Blackjack.Store;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Blackjack.Menu.UI
{
    public class OverallMenu : GenericPopup
    {
        [SerializeField] private List<GameObject> nonGameplayItems;
        [SerializeField] private List<GameObject> gameplayOnlyItems;

        [SerializeField] private RectTransform menuRegion;
        [SerializeField] private GameObject restorePurchaseButton;

        private Animator slideAnimator;
        private Action exitCallback;
        private PopupControlBehaviour popupControlBehaviour;

        void Start()
        {
            slideAnimator = GetComponent<Animator>();

            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android the restore-purchase button is hidden, so OnRestorePurchasesButton
                // can be reached only on other platforms.
                restorePurchaseButton.SetActive(false);
            }

            if (NavigationManager.IsInGame())
            {
                foreach (GameObject item in nonGameplayItems)
                {
                    item.SetActive(false);
                }
            }
            else
            {
                foreach (GameObject item in gameplayOnlyItems)
                {
                    item.SetActive(false);
                }
            }

            TrackingManager.SendScreenTrackingEvent("menu_screen_opened");
        }

        private void Update()
        {
            // Only the topmost popup reacts, so a tap meant for a popup opened above the menu does
            // not close the menu.
            if(!IsTopmostPopup)
            {
                return;
            }
            var detectedTouch = false;
            // Only the frame in which a first touch begins counts; mouse clicks are not checked
            // here.
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            {
                detectedTouch = true;
            }
            if(!detectedTouch)
            {
                return;
            }
            // The point is read from Input.mousePosition, which Unity fills from touches while
            // touch-to-mouse simulation is on. The two-argument containment test uses no camera,
            // which matches a Screen Space - Overlay canvas.
            var position = Input.mousePosition;
            var touchOutsideBounds = !RectTransformUtility.RectangleContainsScreenPoint(menuRegion, position);
            if (touchOutsideBounds)
            {
                Close();
            }
        }

        public void SetPopupControl(PopupControlBehaviour popupControlBehaviour)
        {
            this.popupControlBehaviour = popupControlBehaviour;
        }

        public void SetExitCallback(Action callback)
        {
            exitCallback = callback;
        }

        public override void Close()
        {
            slideAnimator.SetTrigger("Hide");
            StartCoroutine(ExitRoutine());
        }

        private IEnumerator ExitRoutine()
        {
            // The Animator needs a layer-0 state named Hide. The wait ends only once that state
            // has played to normalizedTime 1, so the menu stays visible through the whole
            // slide-out.
            yield return new WaitUntil(() =>
                    slideAnimator.GetCurrentAnimatorStateInfo(0).IsName("Hide") &&
                    slideAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f);

            base.Close();

            if (NavigationManager.IsInGame())
            {
                // When in game, closing always leaves Time.timeScale at 1, whatever it was while
                // the menu was open.
                Time.timeScale = 1f;
            }
        }

        public void OnExitButton()
        {
            TrackingManager.SendUserEvent("click_lobby", "game", null);
            // Without a callback, the button only sends its tracking event.
            if (exitCallback != null)
            {
                exitCallback();
            }
        }

        public void OnContactButton()
        {
            TrackingManager.SendUserEvent("click_contact", "menu", null);

            var options = new InAppBrowser.DisplayOptions();
            options.pageTitle = "popup.contact.title".Localize();
            options.backButtonText = "webview.back".Localize();

            InAppBrowser.OpenURL(GameConfig.Instance.AppConfig.ContactURL, options);
            TrackingManager.SendScreenTrackingEvent("contact_screen_opened");
        }

        public void OnRulesButton()
        {
            TrackingManager.SendUserEvent("click_rules", "menu", null);

            var options = new InAppBrowser.DisplayOptions();
            options.pageTitle = "popup.rules.title".Localize();
            options.backButtonText = "webview.back".Localize();

            // With a connection, the rules open from the configured URL; otherwise a local copy
            // opens with the same display options.
            if (InternetUtils.HasInternetConnection())
            {
                InAppBrowser.OpenURL(GameConfig.Instance.AppConfig.RulesURL, options);
            }
            else
            {
                InAppBrowser.OpenLocalFile(GameConfig.Instance.AppConfig.GetLocalRulesURL(), options);
            }

            TrackingManager.SendScreenTrackingEvent("rules_screen_opened");
        }

        public void OnRestorePurchasesButton()
        {
            Debug.Log("RESTORE PURCHASE");

            // When the store is not Ready, the press does nothing. Otherwise both result handlers
            // are subscribed before the restore starts so neither outcome is missed, and each
            // handler removes both so that a later restore does not run them twice.
            if (Store.Store.Instance.Ready)
            {
                var store = Store.Store.Instance;
                store.onRestorePurchaseSuccessCallback += OnRestorePurchasesSuccess;
                store.onRestorePurchaseFailedCallback += OnRestorePurchasesFailed;
                Store.Store.Instance.RestorePurchase();
            }
        }

        private void OnRestorePurchasesSuccess()
        {
            // SetPopupControl must have been called first, because the success message is shown
            // through popupControlBehaviour.
            ConfirmationPopup popup = popupControlBehaviour.ShowPopup<ConfirmationPopup>();
            popup.SetData("popup.restore.purchase.success.title".Localize(), "popup.restore.purchase.success.message".Localize(), null);
            popup.SetButtons(ConfirmationPopup.PopupButtons.OK);

            Store.Store.Instance.onRestorePurchaseSuccessCallback -= OnRestorePurchasesSuccess;
            Store.Store.Instance.onRestorePurchaseFailedCallback -= OnRestorePurchasesFailed;
        }

        private void OnRestorePurchasesFailed()
        {
            Store.Store.Instance.onRestorePurchaseSuccessCallback -= OnRestorePurchasesSuccess;
            Store.Store.Instance.onRestorePurchaseFailedCallback -= OnRestorePurchasesFailed;
        }

        public void OnStoreButton()
        {
            TrackingManager.SendUserEvent("click_store", "menu", null);
            string scene = SceneManager.GetActiveScene().name;
            // In the Game scene, the menu starts its own slide-out close before the store loads.
            if (scene == "Game")
            {
                Close();
            }
            NavigationManager.LoadStore();
        }

        public void Rate()
        {
            TrackingManager.SendUserEvent("click_rate_us", "menu", null);
            GameConfig.Instance.AppConfig.Rate();
        }

        public void OnMoreGamesButton()
        {
            GameConfig.Instance.AppConfig.MoreGames();
            TrackingManager.SendUserEvent("click_more_games", "menu", null);
        }

        public void OnDailyMissionButton()
        {
            NavigationManager.LoadDailyQuests("menu");
            TrackingManager.SendUserEvent("click_daily_missions", null, GameConfig.Instance.SelectedMode?.NameKey);
        }
    }
}
