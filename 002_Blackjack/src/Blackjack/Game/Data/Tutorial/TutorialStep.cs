/*
 * Serializable data for one tutorial step, edited as an element of TutorialConfig's step list.
 * Each step names the event that starts it, an order number, its text, whether the character shows
 * and whether the dialog closes by itself. It also names a control to highlight, the action that
 * moves past it, and an optional overlay given as anchor bounds. Nested enums list the allowed
 * events, actions, highlight targets and overlay kinds.
 */
using UnityEngine;

namespace Blackjack.Game.Data.Tutorial
{
    [System.Serializable]
    public class TutorialStep
    {
        [SerializeField]
        private TutorialEvent triggerEvent;

        [SerializeField]
        private int order;

        [SerializeField]
        private bool showCharacter;

        [SerializeField]
        private bool autoCloseDialog;

        [SerializeField]
        private HighlightType highlight;

        [SerializeField]
        private TutorialAction skipOn;

        /// <summary>
        /// TextArea gives this field a multi-line box in the inspector.
        /// </summary>
        [SerializeField, TextArea]
        private string text;

        [SerializeField]
        private bool hasOverlay;

        /// <summary>
        /// An auto-property with no SerializeField backing, so Unity does not save it; it starts at
        /// 0 on each load and exists only at runtime.
        /// </summary>
        public int Index { get; set; }

        public TutorialEvent TriggerEvent {
            get {
                return triggerEvent;
            }

            set {
                triggerEvent = value;
            }
        }

        public bool ShowCharacter {
            get {
                return showCharacter;
            }

            set {
                showCharacter = value;
            }
        }

        public HighlightType Highlight {
            get {
                return highlight;
            }

            set {
                highlight = value;
            }
        }

        public TutorialAction SkipOn {
            get {
                return skipOn;
            }

            set {
                skipOn = value;
            }
        }

        public string Text {
            get {
                return text;
            }

            set {
                text = value;
            }
        }

        /// <summary>
        /// Defaults of zero and one are Unity anchors that span the whole parent rect.
        /// </summary>
        [SerializeField]
        private Vector2 overlayAnchorMin = Vector2.zero;

        [SerializeField]
        private Vector2 overlayAnchorMax = Vector2.one;

        /// <summary>
        /// The overlay values have getters only, so code cannot change them; they come from the
        /// inspector or from serialized data.
        /// </summary>
        public bool HasOverlay {
            get {
                return hasOverlay;
            }
        }

        public Vector2 OverlayAnchorMin {
            get {
                return overlayAnchorMin;
            }
        }

        public Vector2 OverlayAnchorMax {
            get {
                return overlayAnchorMax;
            }
        }

        public int Order {
            get {
                return order;
            }

            set {
                order = value;
            }
        }

        public bool AutoCloseDialog {
            get {
                return autoCloseDialog;
            }

            set {
                autoCloseDialog = value;
            }
        }

        public enum TutorialEvent
        {
            TutorialStarted,
            GameStarted,
            AfterPrevious,
            SplitPopup,
            BetStarted
        }

        public enum TutorialAction
        {
            Click,
            Deal,
            Bet,
            NewGame,
            Hit,
            Stand,
            Double,
            Split
        }

        public enum HighlightType
        {
            None,
            DealButton,
            HitButton,
            StandButton,
            DoubleButton,
            SplitConfirmation
        }

        public enum OverlayType
        {
            None,
            BetChips,
            BetPanel,
        }
    }
}
