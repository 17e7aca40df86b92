/*
 * Runs a riffle-style shuffle as a chain of DOTween stages, each started from the completion
 * callback of the previous stage's last tween. The cards move to two hands, fan out, interleave
 * into one deck, take in the special shuffle card, and then move to the shoe. The right-hand cards
 * are the real cards, either passed in or pulled from the shoe. The left hand gets an equal number
 * of new card graphics, which are destroyed at the end. Offsets along Vector3.forward set each
 * card's depth, and the two lists and the shuffle card stay shared across stages until
 * OnAnimationFinish is raised.
 */
using Blackjack.Game;
using Manifesto.Audio;
using System;
using System.Collections.Generic;
using Blackjack.Audio;
using DG.Tweening;
using UnityEngine;

public class DeckShuffleAnimation : MonoBehaviour
{
    /// <summary>
    ///     When animation finish the controller will be noticed through this action. 
    /// </summary>
    public Action OnAnimationFinish;

    [SerializeField] CardShoeView cardShoe = null;

    [SerializeField] Transform leftHandCardsPosition = null;
    [SerializeField] Transform leftHandCardsStartPosition = null;

    [SerializeField] Transform rightHandCardsPosition = null;

    [SerializeField] Transform shuffleCardInsertPosition = null;
    [SerializeField] Transform finalDeckPosition = null;

    [SerializeField] Transform cardShoePosition = null;


    /// <summary>
    /// Temporary graphics that mirror the right hand one for one; index k here pairs with index k
    /// of rightHandCards in every stage.
    /// </summary>
    private List<CardGraphic> leftHandCards;
    private List<CardGraphic> rightHandCards;
    private CardGraphic shuffleCard;


    private void Awake()
    {
        leftHandCards = new List<CardGraphic>();
        rightHandCards = new List<CardGraphic>();
    }


    /// <summary>
    ///     A CardShoe animation where the cards left and the right hand are combinated to put together with a special card. 
    /// </summary>
    /// <param name="shuffleCard">The special shuffle card.</param>
    /// <param name="rightHandCards">The cards for the right hand; when null, all cards are picked from the card shoe.</param>
    public void PlayShuffleAnimation(CardGraphic shuffleCard, List<CardGraphic> rightHandCards = null)
    {
        this.shuffleCard = shuffleCard;

        if (rightHandCards == null)
        {
            this.rightHandCards = cardShoe.PickAllCardsWithoutReposition();
        }
        else
        {
            this.rightHandCards = rightHandCards;
        }

        for (int i = 0; i < this.rightHandCards.Count; i++)
        {
            // Reparenting under this object makes all the localPosition targets below relative to
            // this transform.
            this.rightHandCards[i].transform.SetParent(transform);

            // Creates one new left-hand graphic per right-hand card, stacked at the start position
            // with depth i, so each later card sits one unit further along z.
            var newCard = cardShoe.CreateNewCardGraphic(null);
            newCard.transform.SetParent(transform);
            newCard.transform.localPosition = leftHandCardsStartPosition.localPosition + (Vector3.forward * i);

            leftHandCards.Add(newCard);
        }

        MoveCardsToDesk();
    }


    private void MoveCardsToDesk()
    {
        var shuffleSound = AudioManager.Instance.Play(AudioManager.Instance.Data.DeckShuffle);
        shuffleSound.loop = false;

        // Both hands move with a 0.05 s stagger per card: with 10 cards the last one starts at
        // 0.45 s and ends at 0.95 s.
        for (int i = 0; i < leftHandCards.Count; i++)
        {
            int sortingOrder = i;
            Vector3 sortingOrderVector = (Vector3.forward * sortingOrder);
            Vector3 newPosition = leftHandCardsPosition.localPosition + sortingOrderVector;

            leftHandCards[i].transform.DOLocalMove(newPosition, 0.5f).SetDelay(0.05f * i);
        }

        Tweener lastRightHandTween = null;

        for (int j = 0; j < rightHandCards.Count; j++)
        {
            int sortingOrder = j;
            Vector3 sortingOrderVector = (Vector3.forward * sortingOrder);
            Vector3 newPosition = rightHandCardsPosition.localPosition + sortingOrderVector;

            rightHandCards[j].transform.DOLocalMove(newPosition, 0.5f).SetDelay(0.05f * j);
            // Only the rotation tween of the last right-hand card is kept; it has the largest
            // delay and the same 0.5 s duration, so it ends no earlier than any other tween in
            // this stage.
            lastRightHandTween = rightHandCards[j].transform.DORotateQuaternion(rightHandCardsPosition.rotation, 0.5f).SetDelay(0.05f * j);
        }

        lastRightHandTween.OnComplete(TakeCardsOnHands);
    }

    private void TakeCardsOnHands()
    {
        Tweener lastTween = null;
        int totalRightHandCards = rightHandCards.Count - 1;

        // Walks from the top card down using indices shared by both hands, so leftHandCards needs
        // at least as many entries as rightHandCards.
        for (int k = totalRightHandCards; k >= 0; k--)
        {
            // Left hand
            Transform currentLeftHandCard = leftHandCards[k].transform;
            // Left cards take odd depths 2k+1 and right cards even depths 2k, so the hands
            // interleave in z. For k = 2 the left card gets z 5 and x +6, while the right card
            // gets z 4 and x -6, which fans the hands apart.
            int leftHandSortingOrder = k * 2 + 1;
            Vector3 sortingOrderVector = (Vector3.forward * leftHandSortingOrder);
            Vector3 xOffset = Vector3.right * k * 3.0f;
            Vector3 newPosition = leftHandCardsPosition.localPosition + xOffset + sortingOrderVector;

            currentLeftHandCard.DOLocalMove(newPosition, 0.3f);
            // Tilts the left fan +10 degrees and the right fan -10 degrees and narrows each card's
            // x scale to 80; ShuffleCardsToCenter later rotates them back to 0 and restores x
            // scale 100.
            currentLeftHandCard.DORotate(new Vector3(0, 0, 10.0f), 0.3f);
            currentLeftHandCard.DOScaleX(80, 0.3f);

            // Right hand
            Transform currentRightHandCard = rightHandCards[k].transform;
            int rightHandSortingOrder = k * 2;
            Vector3 rightSortingOrderVector = (Vector3.forward * rightHandSortingOrder);
            Vector3 rightXOffSet = Vector3.right * k * 3.0f;
            Vector3 rightNewPosition = rightHandCardsPosition.localPosition - rightXOffSet + rightSortingOrderVector;

            currentRightHandCard.DOLocalMove(rightNewPosition, 0.3f);
            currentRightHandCard.DORotate(new Vector3(0, 0, -10.0f), 0.3f);
            lastTween = currentRightHandCard.DOScaleX(80, 0.3f);
        }

        // Every tween here lasts 0.3 s with no delay, so the last one created, the right card at k
        // = 0, ends together with the rest.
        lastTween.OnComplete(ShuffleCardsToCenter);
    }

    void ShuffleCardsToCenter()
    {
        var shuffleSound = AudioManager.Instance.Play(AudioManager.Instance.Data.DeckShuffle);
        shuffleSound.loop = false;

        Tweener lastTween = null;
        int totalRightHandCards = rightHandCards.Count - 1;

        for (int k = totalRightHandCards; k >= 0; k--)
        {
            // Left hand
            Transform currentLeftHandCard = leftHandCards[k].transform;
            int leftHandSortingOrder = k * 2 + 1;
            // Cards drop onto the deck from the top down, alternating left then right every 0.03
            // s. With 3 cards (T = 2), the delays for k = 2 are 0 for the left card and 0.03 for
            // the right, then 0.06 and 0.09 for k = 1, then 0.12 and 0.15 for k = 0.
            float leftHandAnimationDuration = (totalRightHandCards - k) * 2 * 0.03f;
            Vector3 sortingOrderVector = (Vector3.forward * leftHandSortingOrder);
            Vector3 newPosition = finalDeckPosition.localPosition + sortingOrderVector;


            currentLeftHandCard.DOLocalMove(newPosition, 0.2f).SetDelay(leftHandAnimationDuration);
            currentLeftHandCard.DORotate(new Vector3(0, 0, 0), 0.2f).SetDelay(leftHandAnimationDuration);
            currentLeftHandCard.DOScaleX(100, 0.2f).SetDelay(leftHandAnimationDuration);

            // Right hand
            Transform currentRightHandCard = rightHandCards[k].transform;
            int rightHandSortingOrder = k * 2;
            float rightHandAnimationDuration = ((totalRightHandCards - k) * 2 + 1) * 0.03f;
            Vector3 rightSortingOrderVector = (Vector3.forward * rightHandSortingOrder);
            Vector3 rightNewPosition = finalDeckPosition.localPosition + rightSortingOrderVector;

            currentRightHandCard.DOLocalMove(rightNewPosition, 0.2f).SetDelay(rightHandAnimationDuration);
            currentRightHandCard.DORotate(new Vector3(0, 0, 0), 0.2f).SetDelay(rightHandAnimationDuration);
            lastTween = currentRightHandCard.DOScaleX(100, 0.2f).SetDelay(rightHandAnimationDuration);
        }

        // The right card at k = 0 has the largest delay, so its scale tween is the last to end in
        // this stage.
        lastTween.OnComplete(InsertShuffleCard);
    }

    void InsertShuffleCard()
    {
        var sound = AudioManager.Instance.Play(AudioManager.Instance.Data.ShuffleCardMovement);
        sound.loop = false;

        Transform shuffleCardTransform = shuffleCard.transform;
        shuffleCardTransform.SetParent(transform);

        // Depth Count places the shuffle card partway through the interleaved stack, whose depths
        // run from 0 to 2·Count-1; with 10 cards it sits at z 10 among depths 0 to 19.
        int sortingOrder = rightHandCards.Count;
        Vector3 sortingOrderVector = (Vector3.forward * sortingOrder);
        Vector3 newPosition = shuffleCardInsertPosition.localPosition + sortingOrderVector;

        shuffleCardTransform.DOLocalMove(newPosition, 0.5f);
        // The return leg starts only after the card reaches the insert pose; it then slides to the
        // deck position at the same depth.
        shuffleCardTransform.DORotate(shuffleCardInsertPosition.eulerAngles, 0.5f).OnComplete(() =>
        {
            Vector3 returnPosition = finalDeckPosition.localPosition + sortingOrderVector;
            shuffleCardTransform.DOLocalMove(returnPosition, 0.3f);
            var tween = shuffleCardTransform.DORotate(finalDeckPosition.eulerAngles, 0.3f);

            tween.OnComplete(MoveCardsToCardShoe);
        });


    }

    void MoveCardsToCardShoe()
    {
        int totalRightHandCards = rightHandCards.Count - 1;

        // Each card keeps its interleaved depth while moving to the shoe, so the stack order
        // survives the move.
        for (int k = totalRightHandCards; k >= 0; k--)
        {
            // Left hand
            Transform currentLeftHandCard = leftHandCards[k].transform;
            int leftHandSortingOrder = k * 2 + 1;
            Vector3 sortingOrderVector = (Vector3.forward * leftHandSortingOrder);
            Vector3 newPosition = cardShoePosition.localPosition + sortingOrderVector;

            currentLeftHandCard.DOLocalMove(newPosition, 0.5f);
            currentLeftHandCard.DORotate(cardShoePosition.eulerAngles, 0.5f);

            // Right hand
            Transform currentRightHandCard = rightHandCards[k].transform;
            int rightHandSortingOrder = k * 2;
            Vector3 rightSortingOrderVector = (Vector3.forward * rightHandSortingOrder);
            Vector3 rightNewPosition = cardShoePosition.localPosition + rightSortingOrderVector;

            currentRightHandCard.DOLocalMove(rightNewPosition, 0.5f);
            currentRightHandCard.DORotate(cardShoePosition.eulerAngles, 0.5f);
        }

        Transform shuffleCardTransform = shuffleCard.transform;

        int sortingOrder = rightHandCards.Count;
        Vector3 shuffleCardSortingOrderVector = (Vector3.forward * sortingOrder);
        Vector3 shuffleCardNewPosition = cardShoePosition.localPosition + shuffleCardSortingOrderVector;

        shuffleCardTransform.DOLocalMove(shuffleCardNewPosition, 0.5f);
        var tweener = shuffleCardTransform.DORotate(cardShoePosition.eulerAngles, 0.5f);

        // All tweens in this stage last 0.5 s and start in the same call, so when the shuffle
        // card's rotation completes, the whole stack has arrived.
        tweener.OnComplete(AddCardsToCardShoe);
    }

    void AddCardsToCardShoe()
    {
        // Only the real cards go back to the shoe; the field then gets a new list, so the next run
        // starts empty rather than reusing the list handed over.
        cardShoe.AddCards(rightHandCards);

        this.rightHandCards = new List<CardGraphic>();

        // The left-hand graphics existed only for the animation and are destroyed, along with the
        // shuffle card.
        for (int i = 0; i < leftHandCards.Count; i++)
        {
            var currentLeftHandCard = leftHandCards[i];
            Destroy(currentLeftHandCard.gameObject);
        }
        this.leftHandCards = new List<CardGraphic>();

        Destroy(shuffleCard.gameObject);
        shuffleCard = null;


        // Raised last, after every list and the shuffle card field have been reset.
        if (OnAnimationFinish != null)
        {
            OnAnimationFinish();
        }
    }
}
