/*
 * Scene controller for the blackjack table. On Awake it makes sure a game mode is selected, then
 * it handles the Escape key and the exit flow. Exiting shows a confirmation popup, which is the
 * tutorial variant while the tutorial is active, and on confirm it sends tracking events before
 * returning to the lobby. Opening the menu or the store pauses the game through Time.timeScale.
 * Unloading the Store scene, or exiting, sets it back to 1.
 */
using System;
using Blackjack.Configuration;
using Blackjack.Game.UI;
using Blackjack.Menu.UI;
using Blackjack.Player;
using Blackjack.Game.Tutorial;
using Manifesto.Data;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Blackjack.Game
{
    public class GameController : MonoBehaviour
    {
        public static int latestBet = 0;

        public static bool shouldStartMatchShuffleDeck;

        [SerializeField]
        Dealer dealer;

        [SerializeField]
        PopupControlBehaviour popupControlBehaviour;

        RoundStatsManager roundStatsManager;

        /// <summary>
        /// True while an exit popup is pending. Both popup callbacks clear it. During the tutorial
        /// it stops repeated Escape presses from opening more exit popups.
        /// </summary>
        private bool tryingToExit;

        void Awake()
        {
            // Falls back to the first configured mode, so later reads of SelectedMode, such as the
            // NameKey in the tracking events, have a mode.
            if(GameConfig.Instance.SelectedMode == null)
            {
                GameConfig.Instance.SetGameMode(GameConfig.Instance.ModesConfig.GameModes[0]);
            }
            // SceneManager.sceneUnloaded is a static event, so it is removed again in OnDestroy to
            // avoid calling into a destroyed controller.
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        void OnDestroy() {
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        void Start() {
            StatisticsManager.Instance.OnGameSceneLoad(dealer);
        }

        void Update() {
            // Ignored unless this object's scene is the active one.
            if(Input.GetKeyDown(KeyCode.Escape) && NavigationManager.IsOnActiveScene(gameObject))
            {
                // Outside the tutorial, Escape first closes the topmost popup. With no popup and
                // only one scene loaded (no overlay such as Store), it asks to exit. During the
                // tutorial it goes straight to the exit popup unless one is already pending.
                if(!TutorialController.Instance.TutorialActive)
                {
                    if(popupControlBehaviour.IsShowingPopup)
                    {
                        GenericPopup popup = popupControlBehaviour.TopmostPopup;
                        popup.Close();
                    }
                    else if(SceneManager.sceneCount == 1)
                    {
                        TryExitGame();
                    }
                }
                else if(!tryingToExit)
                {
                    TryExitGame();
                }
            }
        }

        void OnSceneUnloaded(Scene scene)
        {
            // PurchaseChips pauses before loading Store, so closing that scene is where time
            // resumes.
            if(scene.name == "Store")
            {
                UnpauseGame();
            }
        }

        public void TryExitGame() {
            tryingToExit = true;
            // A dealt round that has not finished counts as running. This picks the quit event
            // over the end event and, outside the tutorial, the warning text.
            bool isRoundRunning = dealer.GameStarted && !dealer.GameFinished;
            if(TutorialController.Instance.TutorialActive)
            {
                DisplayTutorialExitPopup(isRoundRunning);
            }
            else
            {
                DisplayExitPopup(isRoundRunning);
            }
        }

        void DisplayTutorialExitPopup(bool isRoundRunning = false) {
            string title = "popup.exit.title".Localize();
            string text = "popup.exittutorial.text".Localize();

            Action confirmCallback = delegate
            {
                tryingToExit = false;
                // Marks the tutorial as seen, so quitting it does not start it again next time.
                TutorialController.SeeTutorial();

                TrackingManager.SendUserEvent("click_quit_confirm", "game");

                TrackingManager.SendSmartAdsEvent("sm_click_quit_confirm");

                TrackingManager.SendTutorialEvent("tutorial_quit", "tutorial", Wallet.Instance.Balance, AppDataTracker.Instance.LastTutorialStep);
                if(isRoundRunning)
                {
                    SendMatchQuitEvent();
                }
                else
                {
                    SendMatchEndEvent();
                }
                ExitGame();
            };

            Action cancelCallback = delegate
            {
                tryingToExit = false;
                TrackingManager.SendUserEvent("click_quit_cancel", "game");
            };

            DisplayConfirmationPopup(title, text, confirmCallback, cancelCallback);
        }

        void DisplayExitPopup(bool isRoundRunning = false) {
            string title = "popup.exit.title".Localize();
            string text = isRoundRunning ? "popup.exit.text".Localize() : "popup.exitgame.text".Localize();

            Action confirmCallback = delegate
            {
                tryingToExit = false;
                if(isRoundRunning)
                {
                    SendMatchQuitEvent();
                }
                else
                {
                    SendMatchEndEvent();
                }
                TrackingManager.SendUserEvent("click_quit_confirm", "game");
                TrackingManager.SendSmartAdsEvent("sm_click_quit_confirm");
                ExitGame();
            };

            Action cancelCallback = delegate
            {
                tryingToExit = false;
                TrackingManager.SendUserEvent("click_quit_cancel", "game");
            };

            DisplayConfirmationPopup(title, text, confirmCallback, cancelCallback);
        }

        void DisplayConfirmationPopup(string title, string text, Action confirmCallback, Action cancelCallback)
        {
            ConfirmationPopup popup = popupControlBehaviour.ShowPopup<ConfirmationPopup>();
            popup.SetData(title, text, confirmCallback);
            popup.SetCancelCallback(cancelCallback);
        }

        /// <summary>
        /// Closes the match in the statistics first, so the stats read back include it. It differs
        /// from SendMatchQuitEvent only in the event name.
        /// </summary>
        void SendMatchEndEvent()
        {
            StatisticsManager.Instance.OnMatchEnd();
            MatchStats stats = StatisticsManager.Instance.GetMatchStats();
            string gameMode = GameConfig.Instance.SelectedMode.NameKey;
            float matchTime = stats.matchTime;
            int rounds = stats.rounds;
            int deltaChips = stats.matchDeltaChips;
            TrackingManager.SendMatchEvent("match_end", "game", gameMode, Wallet.Instance.Balance, matchTime, rounds, deltaChips.ToString());
        }

        void SendMatchQuitEvent()
        {
            StatisticsManager.Instance.OnMatchEnd();
            MatchStats stats = StatisticsManager.Instance.GetMatchStats();
            string gameMode = GameConfig.Instance.SelectedMode.NameKey;
            float matchTime = stats.matchTime;
            int rounds = stats.rounds;
            int deltaChips = stats.matchDeltaChips;
            TrackingManager.SendMatchEvent("match_quit", "game", gameMode, Wallet.Instance.Balance, matchTime, rounds, deltaChips.ToString());
        }

        public void PauseGame()
        {
            // Stops everything driven by scaled time, while Update and input keep running, so
            // Escape still works.
            Time.timeScale = 0f;
        }

        public void UnpauseGame()
        {
            Time.timeScale = 1f;
        }

        public void ExitGame()
        {
            // timeScale is global, so it is set back to 1 before leaving; otherwise the lobby
            // would start paused.
            UnpauseGame();
            NavigationManager.LoadLobby();
        }

        public void OnMenuButton()
        {
            OverallMenu popup = popupControlBehaviour.ShowPopup<OverallMenu>();

            popup.SetPopupControl(popupControlBehaviour);
            // The menu's exit option goes through the same confirmation flow as Escape.
            popup.SetExitCallback(TryExitGame);
            TrackingManager.SendUserEvent("click_menu", "game");
            PauseGame();
        }

        public void PurchaseChips()
        {
            TrackingManager.SendUserEvent("click_store", "game");
            NavigationManager.LoadStore();
            PauseGame();
        }
    }
}
