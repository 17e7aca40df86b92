/*
 * Runs the step-by-step tutorial. Once the dealer reports the table is ready, the steps from
 * TutorialConfig are indexed and grouped into queues by their trigger event. Game code then
 * reports events (TriggerEvent, NewGameStarted, BetStarted, SplitPopupShown) and player actions
 * (TutorialActionHappened). Showing a step locks the UI and sets a wait condition, which Update
 * polls. When the condition holds, Update runs the matching end action, cleans up, and checks the
 * last event's queue for the next step. Progress is stored in PlayerPrefs, and static fields carry
 * a running tutorial across scene reloads.
 */
using System.Collections.Generic;
using Blackjack.Configuration;
using Blackjack.Game.Data.Tutorial;
using Blackjack.Game.UI;
using Manifesto.Data;
using Manifesto.UI.Popup;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Blackjack.Game.Tutorial
{
    public class TutorialController : MonoBehaviour
    {
        /// <summary>
        /// A key counts as seen whenever it holds any non-empty string.
        /// </summary>
        const string tutorialSaveKey = "blackjack.tutorial.seen";
        const string tutorialSplitKey = "blackjack.tutorial.split";

        [SerializeField]
        Dealer dealer;

        [SerializeField]
        BetPanel betPanel;

        [SerializeField]
        GameObject actionPanel;

        [SerializeField]
        GameObject tapToContinue;

        [SerializeField]
        Transform tutorialParent;

        [SerializeField]
        TutorialDialog tutorialDialogPrefab;

        [SerializeField]
        float splitPopupY;

        [SerializeField]
        List<TutorialHighlight> highlights;

        [Header("Popup Control")]
        [SerializeField]
        PopupControlBehaviour popupControlBehaviour;

        /// <summary>
        /// Null until PreprocessSteps runs, which happens on the dealer's table-ready callback.
        /// </summary>
        Dictionary<TutorialStep.TutorialEvent, TutorialMessageQueue> messageQueues;

        Dictionary<TutorialStep.HighlightType, TutorialHighlight> highlightListeners;

        TutorialStep currentMessage;

        /// <summary>
        /// The trigger of the last step shown that was not AfterPrevious. Update goes back to this
        /// queue after a wait ends, which is how AfterPrevious steps follow their predecessor.
        /// </summary>
        TutorialStep.TutorialEvent lastEvent;

        /// <summary>
        /// Set as a pair by the PrepareFor methods. waitFunction is polled each frame, and
        /// endFunction restores the UI once it returns true.
        /// </summary>
        Func<bool> waitFunction;

        Action endFunction;

        TutorialDialog currentDialog;

        /// <summary>
        /// The action the current step waits for. TutorialActionHappened clears it when that action
        /// arrives.
        /// </summary>
        TutorialStep.TutorialAction? waitingAction;

        /// <summary>
        /// The last step put in any queue. Showing it ends the tutorial.
        /// </summary>
        TutorialStep concludingStep;

        // static control fields
        static int nextGameIndex = 0;
        /// <summary>
        /// Static so it survives the scene reload between games in one tutorial run.
        /// </summary>
        static bool isTutorialRunning;
        /// <summary>
        /// Assigned in Awake, so TutorialHighlight.Start can register through it.
        /// </summary>
        static TutorialController instance;

        [Header("Buttons")]
        [SerializeField]
        Button dealButton;
        [SerializeField]
        Button clearBetButton;
        [SerializeField]
        Button storeButton;
        [SerializeField]
        Button surrenderButton;
        [SerializeField]
        Button menuButton;
        [SerializeField]
        Button hitButton;
        [SerializeField]
        Button standButton;
        [SerializeField]
        Button doubleButton;
        [SerializeField]
        GameObject inGameTopPanel;

        public static TutorialController Instance
        {
            get { return instance; }
        }

        public static bool IsTutorialRunning {
            get { return isTutorialRunning; }
        }

        public bool TutorialActive { get; set; } = false;

        public TutorialStep CurrentStep
        {
            get { return currentMessage; }
        }

        void Awake()
        {
            instance = this;
            highlightListeners = new Dictionary<TutorialStep.HighlightType, TutorialHighlight>();

            dealer.OnTableIsReady += UpdateTutorialState;
        }

        /// <summary>
        /// Hides the top panel, store and deal button early, before the table is ready, on a first
        /// visit.
        /// </summary>
        void Start()
        {
            // check first tutorial message
            if (!HasSeenTutorial() && !isTutorialRunning)
            {
                StartupTutorial();
            }
        }

        /// <summary>
        /// There are three cases. If the tutorial has not been seen, the first game shows the start
        /// dialog, while a later game in the same run advances nextGameIndex and fires BetStarted.
        /// If the tutorial is seen but the split step is not, the steps are still loaded so the
        /// split popup step can fire. Otherwise the component disables itself, which turns
        /// TriggerEvent into a no-op and stops the Update polling.
        /// </summary>
        void UpdateTutorialState()
        {
            TutorialConfig config = DataManager.Instance.Get<TutorialConfig>();
            if (!HasSeenTutorial())
            {
                foreach(TutorialHighlight listener in highlights)
                {
                    listener.RegisterSelf();
                }

                PreprocessSteps(config.Steps);

                if (!isTutorialRunning)
                {
                    StartupTutorial();
                    ShowStartupTutorialDialog();
                }
                else
                {
                    nextGameIndex++;
                    TutorialInitialization();
                    BetStarted();
                }
            }
            else if(!HasSeenSplit())
            {
                foreach (TutorialHighlight listener in highlights)
                {
                    listener.RegisterSelf();
                }
                PreprocessSteps(config.Steps);
            }
            else
            {
                enabled = false;
            }
        }

        public void StartupTutorial()
        {
            SetTopPanelEnabled(false);
            SetStoreButtonEnabled(false);
            dealButton.gameObject.SetActive(false);

            TutorialActive = true;
        }

        void ShowStartupTutorialDialog()
        {
            TutorialDialog dialog = Instantiate(tutorialDialogPrefab);
            dialog.transform.SetParent(tutorialParent, false);

            // On confirm, the TutorialStarted event fires before the UI is locked. The scripted
            // deck order is applied last, so the next cards dealt follow TutorialDeck. On cancel,
            // the tutorial is marked seen and the component is disabled.
            dialog.SetupAsConfirmation("tutorial.start",
            delegate
            {
                dealButton.gameObject.SetActive(true);
                TrackingManager.SendUserEvent("click_tutorial_confirm", "tutorial");

                TriggerEvent(TutorialStep.TutorialEvent.TutorialStarted);

                TutorialInitialization();

                DealingShoe.Instance.SetFirstCards(DataManager.Instance.Get<TutorialConfig>().TutorialDeck);
            },
            delegate
            {
                TutorialActive = false;

                TrackingManager.SendUserEvent("click_tutorial_cancel", "tutorial");
                dealButton.gameObject.SetActive(true);
                SetTopPanelEnabled(true);
                SetStoreButtonEnabled(true);
                SeeTutorial();
                enabled = false;
            });
        }

        public static bool HasSeenTutorial()
        {
            return !string.IsNullOrEmpty(PlayerPrefs.GetString(tutorialSaveKey, string.Empty));
        }

        public static bool HasSeenSplit()
        {
            return !string.IsNullOrEmpty(PlayerPrefs.GetString(tutorialSplitKey, string.Empty));
        }

        public static void SeeSplit()
        {
            PlayerPrefs.SetString(tutorialSplitKey, "true");
        }

        /// <summary>
        /// Gives each step its position in the config as Index. A step marked AfterPrevious is
        /// queued under the trigger of the nearest earlier step that is not AfterPrevious. Leading
        /// AfterPrevious steps are dropped, although they still use up an index. For example,
        /// [GameStarted A, AfterPrevious B, BetStarted C] gives GameStarted → [A, B] and BetStarted
        /// → [C], with C as the concluding step.
        /// </summary>
        void PreprocessSteps(List<TutorialStep> steps)
        {
            messageQueues = new Dictionary<TutorialStep.TutorialEvent, TutorialMessageQueue>();

            TutorialStep lastStep = null;

            int index = 0;
            foreach (TutorialStep step in steps)
            {
                step.Index = index;
                index++;
                TutorialStep.TutorialEvent triggerEventToQueue = step.TriggerEvent;
                if (step.TriggerEvent == TutorialStep.TutorialEvent.AfterPrevious)
                {
                    if (lastStep == null)
                    {
                        continue;
                    }

                    triggerEventToQueue = lastStep.TriggerEvent;
                }
                else
                {
                    lastStep = step;
                }
                AddMessageToQueue(triggerEventToQueue, step);
                concludingStep = step;
            }
        }

        void AddMessageToQueue(TutorialStep.TutorialEvent trigger, TutorialStep step)
        {
            if(!messageQueues.ContainsKey(trigger))
            {
                messageQueues[trigger] = new TutorialMessageQueue();
            }

            messageQueues[trigger].Messages.Add(step);
        }

        void Update()
        {
            // Polled every frame. Cleanup runs only when an end action was set.
            if(waitFunction != null && waitFunction())
            {
                waitFunction = null;
                if (endFunction != null)
                {
                    endFunction();
                    endFunction = null;
                    GeneralCleanup();
                }

                TutorialMessageQueue messages = messageQueues[lastEvent];
                CheckNextMessage(messages);
            }
        }

        /// <summary>
        /// Also clears the running flag, so the next scene load does not resume the tutorial.
        /// </summary>
        public static void SeeTutorial()
        {
            isTutorialRunning = false;
            PlayerPrefs.SetString(tutorialSaveKey, "seen");
        }

        void TutorialInitialization()
        {
            TutorialActive = true;
            dealer.DisableSurrender = true;
            isTutorialRunning = true;
            SetTopPanelEnabled(false);
            SetStoreButtonEnabled(false);
        }

        public static void UnseeTutorial()
        {
            PlayerPrefs.DeleteKey(tutorialSaveKey);
        }

        public void NewGameStarted()
        {
            if (!TutorialActive)
            {
                return;
            }

            // Before TriggerEvent increments the queue's order, it is set from nextGameIndex, the
            // number of games already started in this tutorial run.
            if(messageQueues.ContainsKey(TutorialStep.TutorialEvent.GameStarted))
            {
                messageQueues[TutorialStep.TutorialEvent.GameStarted].SetOrder(nextGameIndex);
            }
            TriggerEvent(TutorialStep.TutorialEvent.GameStarted);
        }

        public void BetStarted()
        {
            if (!TutorialActive)
            {
                return;
            }

            if (messageQueues.ContainsKey(TutorialStep.TutorialEvent.BetStarted))
            {
                messageQueues[TutorialStep.TutorialEvent.BetStarted].SetOrder(nextGameIndex);
            }
            TriggerEvent(TutorialStep.TutorialEvent.BetStarted);
        }

        public void SplitPopupShown()
        {
            TriggerEvent(TutorialStep.TutorialEvent.SplitPopup);
        }

        public void TutorialActionHappened(TutorialStep.TutorialAction action)
        {
            // Any action other than the one being waited for is ignored.
            if(waitingAction.HasValue && action == waitingAction.Value)
            {
                waitingAction = null;
            }
        }

        public void TriggerEvent(TutorialStep.TutorialEvent evt)
        {
            // Does nothing while the component is disabled or when no step uses this event. Unlike
            // NewGameStarted, it does not check TutorialActive, which lets the split step fire
            // after the main tutorial.
            if (!enabled)
            {
                return;
            }

            if(!messageQueues.ContainsKey(evt))
            {
                return;
            }

            TutorialMessageQueue messages = messageQueues[evt];
            messages.IncrementOrder();

            CheckNextMessage(messages);
        }

        public void RegisterHighlightListener(TutorialStep.HighlightType highlightType, TutorialHighlight tutoHighlightListener)
        {
            highlightListeners[highlightType] = tutoHighlightListener;
        }

        void CheckNextMessage(TutorialMessageQueue messages)
        {
            TutorialStep step = messages.TryFetchNextMessage();
            if(step != null)
            {
                currentMessage = step;
                // A single dialog instance is reused across steps. Its Skip flag is reset so a tap
                // from the previous step does not end the next one at once.
                if(!currentDialog)
                {
                    currentDialog = Instantiate(tutorialDialogPrefab);
                }
                currentDialog.Skip = false;
                currentDialog.transform.SetParent(tutorialParent, false);
                TutorialStep.TutorialAction action = currentMessage.SkipOn;
                TutorialConfig config = DataManager.Instance.Get<TutorialConfig>();
                currentDialog.SetData(currentMessage);
                if (currentMessage.Highlight != TutorialStep.HighlightType.None)
                {
                    ShowTutorialArrow(currentMessage);
                }
                PrepareForAction(action);

                if (currentMessage.TriggerEvent != TutorialStep.TutorialEvent.AfterPrevious)
                {
                    lastEvent = currentMessage.TriggerEvent;
                }

                // The tutorial is marked finished and saved as soon as the concluding step is
                // shown, not when it is dismissed. The game counter also goes back to zero.
                if (concludingStep == currentMessage)
                {
                    isTutorialRunning = false;
                    TutorialActive = false;
                    nextGameIndex = 0;
                    SeeTutorial();
                }

                AppDataTracker.Instance.OnNewTutorialStep(step.Index);
            }
        }

        /// <summary>
        /// NewGame and any unlisted action set no wait condition, so Update does not advance from
        /// that step.
        /// </summary>
        void PrepareForAction(TutorialStep.TutorialAction action)
        {
            switch (action)
            {
                case TutorialStep.TutorialAction.Click:
                    PrepareForClick();
                    break;
                case TutorialStep.TutorialAction.Deal:
                    PrepareForDeal();
                    break;
                case TutorialStep.TutorialAction.Bet:
                    PrepareForBet();
                    break;
                case TutorialStep.TutorialAction.NewGame:
                    break;
                case TutorialStep.TutorialAction.Hit:
                case TutorialStep.TutorialAction.Stand:
                case TutorialStep.TutorialAction.Double:
                    PrepareForButtonAction(action);
                    break;
                case TutorialStep.TutorialAction.Split:
                    PrepareForSplit();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Locks every button and the bet, and shows the tap prompt. It waits until the dialog
        /// reports Skip.
        /// </summary>
        void PrepareForClick()
        {
            SetAllButtonsEnabled(false);
            betPanel.BetLocked = true;
            tapToContinue.SetActive(true);
            actionPanel.SetActive(false);
            waitFunction = delegate {
                return currentDialog.Skip;
            };
            endFunction = delegate
            {
                tapToContinue.SetActive(false);
                actionPanel.SetActive(true);
                SetAllButtonsEnabled(true);
                betPanel.BetLocked = false;
            };
        }

        void PrepareForBet()
        {
            SetAllButtonsEnabled(false);
            waitFunction = delegate
            {
                // Passes once the bet reaches the configured minimum.
                return betPanel.Bet >= GameConfig.Instance.MinBet;
            };
            endFunction = delegate
            {
                SetAllButtonsEnabled(true);
            };
        }

        void PrepareForDeal()
        {
            SetAllButtonsEnabled(false);
            dealButton.interactable = true;
            waitFunction = delegate {
                return dealer.GameStarted;
            };
            endFunction = delegate {
                SetAllButtonsEnabled(true);
            };

        }

        /// <summary>
        /// Moves the split popup to the configured Y position and highlights its button.
        /// GetActionButton returns null for Split, so no table button is enabled. The split is
        /// saved as seen as soon as this step is prepared.
        /// </summary>
        void PrepareForSplit()
        {
            TitledConfirmationPopup popup = popupControlBehaviour.GetPopup<TitledConfirmationPopup>();
            RectTransform popupTransform = popup.GetComponent<RectTransform>();
            popupTransform.anchoredPosition = new Vector2(popupTransform.anchoredPosition.x, splitPopupY);
            popup.GetComponentInChildren<TutorialHighlight>().ShowHighlight();

            PrepareForButtonAction(TutorialStep.TutorialAction.Split);

            SeeSplit();
        }

        void PrepareForButtonAction(TutorialStep.TutorialAction action)
        {
            SetAllButtonsEnabled(false);

            Button button = GetActionButton(action);

            // Split and any other action without a table button leave all buttons locked, and the
            // wait then depends only on the reported action.
            if(button)
            {
                button.interactable = true;
            }

            waitingAction = action;
            waitFunction = delegate
            {
                return !waitingAction.HasValue;
            };
            endFunction = delegate {
                SetAllButtonsEnabled(true);
            };
        }

        Button GetActionButton(TutorialStep.TutorialAction action)
        {
            switch(action)
            {
                case TutorialStep.TutorialAction.Deal:
                    return dealButton;
                case TutorialStep.TutorialAction.Hit:
                    return hitButton;
                case TutorialStep.TutorialAction.Stand:
                    return standButton;
                case TutorialStep.TutorialAction.Double:
                    return doubleButton;
            }

            return null;
        }

        void ShowTutorialArrow(TutorialStep currentMessage)
        {
            if(highlightListeners.ContainsKey(currentMessage.Highlight))
            {
                highlightListeners[currentMessage.Highlight].ShowHighlight();
            }
            else
            {
                Debug.Log("No listeners for " + currentMessage.Highlight);
            }
        }

        /// <summary>
        /// Store and menu buttons are not covered here; the store button is handled separately.
        /// </summary>
        void SetAllButtonsEnabled(bool enable)
        {
            dealButton.interactable = enable;
            hitButton.interactable = enable;
            standButton.interactable = enable;
            doubleButton.interactable = enable;
            surrenderButton.interactable = enable;
        }

        void SetStoreButtonEnabled(bool enable) {
            // Toggles the Button component itself, not its interactable flag.
            storeButton.enabled = enable;
        }

        void SetTopPanelEnabled(bool enable) {
            inGameTopPanel.SetActive(enable);
        }

        void GeneralCleanup()
        {
            // Hides every registered highlight, not only the one the step showed.
            foreach(KeyValuePair<TutorialStep.HighlightType, TutorialHighlight> listener in highlightListeners)
            {
                listener.Value.HideHighlight();
            }

            if(currentMessage.AutoCloseDialog)
            {
                currentDialog.Close();
            }
        }
    }
}
