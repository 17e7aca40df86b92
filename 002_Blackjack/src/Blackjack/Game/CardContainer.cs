/*
 * Lays out one hand's cards as a fan under this object and animates each change with DOTween. Add
 * shifts the held cards along +X, brings the new one to the local origin and sorts it above the
 * earlier ones. Remove takes a card's graphic out of the list without moving the rest. The other
 * methods move, scale, reveal or fling the whole hand, and most tweens take AnimationSpeed as
 * their time scale.
 */
using Blackjack.Configuration;
using DG.Tweening;
using System.Collections.Generic;
using Blackjack.Game.Data;
using UnityEngine;

namespace Blackjack.Game
{
    public class CardContainer : MonoBehaviour
    {
        /// <summary>
        /// Cards in the order added: index 0 is the oldest and ends farthest along +X. The list
        /// exists only after Awake.
        /// </summary>
        private List<CardGraphic> cardGraphics;
        private float pointer;
        private int addedCards;

        [SerializeField]
        private float cardSpacement = 1.75f;

        [SerializeField]
        private float cardAngle = 10;

        [SerializeField]
        private int cardDepthOffset = 2;

        public void Awake()
        {
            cardGraphics = new List<CardGraphic>();
        }

        public void Add(CardGraphic cardGraphic)
        {
            addedCards++;

            List<Tweener> tweeners = new List<Tweener>();

            // Center of the cards before the new one. With two cards it is 1, so card 0 turns to
            // +cardAngle and card 1 to 0.
            float center = cardGraphics.Count / 2f;

            for (int i = 0; i < cardGraphics.Count; i++)
            {
                CardGraphic cardGraphicAux = cardGraphics[i];

                // With two cards at the default spacing, card 0 goes to 3.5 and card 1 to 1.75,
                // leaving 0 for the new card.
                tweeners.Add(cardGraphicAux.transform.DOLocalMoveX(cardSpacement * (cardGraphics.Count - i), 0.2f).SetDelay(0.2f));

                float offsetFromCenter = i - center;

                tweeners.Add(cardGraphicAux.transform.DORotate(new Vector3(0, 0, -cardAngle * offsetFromCenter), 0.2f).SetDelay(0.2f));
            }

            cardGraphics.Add(cardGraphic);

            cardGraphic.transform.SetParent(transform);
            cardGraphic.transform.localScale = Vector3.one;

            Tweener tweenerNormalizedMove = cardGraphic.transform.DOLocalMove(new Vector3(0, 0, 0), 0.4f);

            // Each add goes cardDepthOffset higher, so newer cards draw on top. The third card
            // gets 1 + 2 × 2 = 5.
            int sortingOrder = 1 + (cardDepthOffset * (addedCards - 1));
            cardGraphic.SetSortingOrder(sortingOrder);

            tweeners.Add(tweenerNormalizedMove);

            // The new card takes the next fan slot: with three cards that is 3 − 1 − 1 = 1, so
            // −cardAngle. The undelayed tween to zero below runs first over 0.4 s, then this one
            // turns the card to its fan angle.
            tweeners.Add(cardGraphic.transform.DORotate(new Vector3(0, 0, -cardAngle * (cardGraphics.Count - 1 - center)), 0.2f).SetDelay(0.4f));

            Tweener tweenerNormalizedRotate = cardGraphic.transform.DORotate(Vector3.zero, 0.4f).SetEase(Ease.InQuad);

            tweeners.Add(tweenerNormalizedRotate);

            pointer += cardSpacement;

            foreach (Tweener tweener in tweeners)
            {
                tweener.timeScale = GameConfig.Instance.AnimationSpeed;
            }
        }

        public CardGraphic Remove(Card card)
        {
            addedCards--;
            pointer -= cardSpacement;

            CardGraphic cardGraphic = null;

            foreach (CardGraphic cardGraphicAux in cardGraphics)
            {
                // Compared by reference, so only that exact Card instance matches.
                if (cardGraphicAux.Card == card)
                {
                    cardGraphic = cardGraphicAux;
                    break;
                }
            }

            if (cardGraphic != null)
            {
                cardGraphics.Remove(cardGraphic);

                // Order 0 sits below every held card, whose orders start at 1.
                cardGraphic.SetSortingOrder(0);
            }

            return cardGraphic;
        }

        public void MoveTo(Transform reference)
        {
            var tweener = transform.DOMove(reference.position, 0.2f);
            tweener.timeScale = GameConfig.Instance.AnimationSpeed;
        }

        public void ShowAll()
        {
            foreach (CardGraphic cardGraphic in cardGraphics) {
                cardGraphic.Show ();
            }
        }

        public void SetInactive()
        {
            // Shrinks the hand to 90 percent; SetActive scales it back to full size.
            var tweener = transform.DOScale(Vector3.one * 0.9f, 0.5f);
            tweener.timeScale = GameConfig.Instance.AnimationSpeed;

            foreach (CardGraphic cardGraphic in cardGraphics)
            {
                cardGraphic.SetInactive();
            }
        }

        public void SetActive()
        {
            var tweener = transform.DOScale(Vector3.one, 0.5f);
            tweener.timeScale = GameConfig.Instance.AnimationSpeed;

            foreach (CardGraphic cardGraphic in cardGraphics) {
                cardGraphic.SetActive ();
            }
        }

        public void LeaveThroughTopLeft()
        {
            int screenReduction = 100;

            // World point 100 pixels past the left and top screen edges. These tweens keep the
            // default time scale, and the cards stay in the list afterwards.
            Vector3 screenLimit = Camera.main.ScreenToWorldPoint(new Vector3(-screenReduction, Screen.height + screenReduction));

            foreach (CardGraphic cardGraphic in cardGraphics)
            {
                cardGraphic.transform.DOMove(screenLimit, 1.5f).SetEase(Ease.OutCubic);
            }
        }
    }
}
