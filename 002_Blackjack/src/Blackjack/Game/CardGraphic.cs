/*
 * Renders one playing card in Unity: a back sprite, and a front made of a sprite plus a canvas
 * holding texts, suit icons and a center image. Assigning Card fills the front from the card's
 * type and suit. Hide and Show switch between back and front, and Show plays a squash-and-flip
 * tween that swaps them at its midpoint. A private hidden flag makes each of Hide and Show do
 * nothing when the card is already in that state, and the data card's IsVisible is kept in step
 * with it. Awake starts every instance face-down and undimmed, with the card back of the selected
 * game mode.
 */
using System;
using Blackjack.Configuration;
using UnityEngine;
using Blackjack.Game.Data;
using Manifesto.Data;
using Manifesto.GameModes.Data;
using UnityEngine.UI;
using DG.Tweening;

namespace Blackjack.Game
{
    public class CardGraphic : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer back;

        [SerializeField]
        private SpriteRenderer front;

        [SerializeField]
        private Canvas canvas;

        [SerializeField]
        private Text[] typeTexts;

        [SerializeField]
        private Image[] suitIcons;

        [SerializeField]
        private Image centerDrawing;

        [SerializeField]
        private Image darkOverlay;

        /// <summary>
        /// Text colour for spades and clubs; every other suit gets redFont.
        /// </summary>
        [SerializeField]
        private Color blackFont;

        [SerializeField]
        private Color redFont;

        [Header("Temp")]
        [SerializeField]
        private Sprite sprShuffleCard;

        /// <summary>
        /// Both suit arrays are indexed by the integer value of Suit, so their order must follow
        /// that enum.
        /// </summary>
        [SerializeField]
        private Sprite[] sprSuits;

        [SerializeField]
        private Sprite[] sprSuitsBig;

        /// <summary>
        /// Indexed by a card type's offset from Jack, so entry 0 is the Jack drawing; this set is
        /// used for spades and clubs, redDrawings for the rest.
        /// </summary>
        [SerializeField]
        private Sprite[] blackDrawings;

        [SerializeField]
        private Sprite[] redDrawings;

        private Card card;
        /// <summary>
        /// True while the back is shown; it starts false, so the Hide call in Awake runs fully.
        /// </summary>
        private bool hidden;

        public Card Card {
            get {
                return card;
            }

            set {
                card = value;
                if (card == null) {
                    return;
                }

                // Marks the data card as not visible but leaves the graphic's hidden flag and
                // shown faces as they are; Show sets it to true again.
                card.IsVisible = false;

                if (card.Type != CardType.Shuffle) {
                    foreach (Text text in typeTexts) {
                        text.text = card.Text;
                        text.color = (card.Suit == Suit.Spades || card.Suit == Suit.Clubs) ? blackFont : redFont;
                    }

                    foreach (Image suitIcon in suitIcons) {
                        suitIcon.sprite = sprSuits[(int)card.Suit];
                    }

                    // Types from Jack upward get a face drawing, e.g. the type one above Jack uses
                    // drawings[1]; lower types show the large suit sprite.
                    if ((int)card.Type >= (int)CardType.Jack) {
                        Sprite[] drawings = (card.Suit == Suit.Spades || card.Suit == Suit.Clubs) ? blackDrawings : redDrawings;
                        centerDrawing.sprite = drawings[((int)card.Type)-(int)CardType.Jack];
                    } else {
                        centerDrawing.sprite = sprSuitsBig[(int)card.Suit];
                    }

                    // Resizes the image to the sprite just chosen, because face drawings and suit
                    // sprites can differ in size.
                    centerDrawing.SetNativeSize();
                } else {
                    // A shuffle card only swaps the back sprite; the texts, icons and center image
                    // keep what they held before.
                    back.sprite = sprShuffleCard;
                }
            }
        }

        public void Awake()
        {
            Hide();
            SetActive();

            GameModeAssetDatabase assetDatabase = DataManager.Instance.Get<GameModeAssetDatabase>();
            GameModeAssetData assetData = assetDatabase.GetData(GameConfig.Instance.SelectedMode.Name);

            back.sprite = assetData.CardBack;
        }

        public void Hide()
        {
            if (hidden)
                return;

            hidden = true;
            if (card != null)
                card.IsVisible = false;

            ToggleVisibility(false);
        }

        public void Show()
        {
            if (!hidden)
                return;

            hidden = false;
            if (card != null) {
                card.IsVisible = true;
            }

            transform.localScale = Vector3.one;

            // Timeline: a 0.3 s delay that PrependInterval puts first, then 0.15 s to zero width
            // while the back tints gray, then the face swap, then 0.1 s back to full scale, 0.55 s
            // in all.
            Sequence seq = DOTween.Sequence();
            seq.Append(transform.DOScale(new Vector3(0, 0.9f, 0), 0.15f).SetEase(Ease.InCubic))
                .Join(back.GetComponent<SpriteRenderer>().DOColor(Color.gray, 0.15f))
                .AppendCallback(() => {
                    ToggleVisibility(true);
                })
                .Append(transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.InCubic))
                .PrependInterval(0.3f);

            // Scales the whole sequence, e.g. an AnimationSpeed of 2 plays the 0.55 s flip in
            // 0.275 s.
            seq.timeScale = GameConfig.Instance.AnimationSpeed;
        }

        public void SetInactive()
        {
            darkOverlay.enabled = true;
        }

        public void SetActive()
        {
            darkOverlay.enabled = false;
        }

        /// <summary>
        /// Gives both sprites and the canvas one order, so a card's texts and icons stay layered
        /// with it when cards overlap.
        /// </summary>
        public void SetSortingOrder(int sortingOrder)
        {
            front.sortingOrder = sortingOrder;
            back.sortingOrder = sortingOrder;
            canvas.sortingOrder = sortingOrder;
        }

        private void ToggleVisibility(bool visible)
        {
            // The back is active exactly when the front is not; every front element follows
            // visible.
            back.gameObject.SetActive(!visible);
            front.gameObject.SetActive(visible);

            foreach (Text text in typeTexts)
                text.gameObject.SetActive(visible);

            foreach (Image suitIcon in suitIcons)
                suitIcon.gameObject.SetActive(visible);

            centerDrawing.gameObject.SetActive(visible);
        }
    }
}
