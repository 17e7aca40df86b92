/*
 * Shows the front of the dealing shoe as a row of card graphics, each built from the shoe's card
 * at the same index. It keeps at most NumberOfShowingCards of them. Taking the first card shifts
 * the rest along and tops the row up from the shoe. Whole lists of graphics can also be handed in
 * or taken out. Each position comes from the card's index in the list, and tweens are stopped
 * before every move.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Blackjack.Game;
using Blackjack.Game.Data;

public class CardShoeView : MonoBehaviour
{
    [SerializeField] private int distanceBetweenCards;

    [SerializeField] private int numberOfShowingCards;
    public int NumberOfShowingCards { get { return numberOfShowingCards; } }

    [SerializeField] private Transform cardsContainer = null;

    [SerializeField] private CardGraphic cardGraphicPrefab = null;

    private List<CardGraphic> cards;

    private void Awake()
    {
        cards = new List<CardGraphic>();
    }

    /// <summary>
    /// Adds enough graphics to reach the smaller of NumberOfShowingCards and the shoe's card count.
    /// Example: with 5 showing, 3 cards in the shoe and 1 graphic present, it adds 2, reading shoe
    /// indexes 1 and 2.
    /// </summary>
    public void AddMissingCards(bool useAnimation = true)
    {
        int numberOfNewCards;

        if (NumberOfShowingCards < DealingShoe.Instance.CardCount)
        {
            numberOfNewCards = NumberOfShowingCards - cards.Count;
        }
        else
        {
            numberOfNewCards = DealingShoe.Instance.CardCount - cards.Count;
        }

        if (numberOfNewCards > 0 && DealingShoe.Instance.CardCount > cards.Count)
        {
            for (int i = 0; i < numberOfNewCards; i++)
            {
                CardGraphic newCard = null;
                Card cardModel = DealingShoe.Instance.GetCardFromIndex(cards.Count);

                newCard = CreateNewCardGraphic(cardModel);

                newCard.transform.SetParent(cardsContainer);
                newCard.transform.position = GetCardRelativePosition(cards.Count);
                newCard.transform.rotation = cardsContainer.rotation;
                cards.Add(newCard);
            }

            UpdateCardsPosition(useAnimation);
        }
    }

    private void UpdateCardsPosition(bool useAnimation = true)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            // Stops earlier tweens so that repeated repositioning does not stack moves.
            cards[i].transform.DOKill();

            var pos = GetCardRelativePosition(i);

            if (useAnimation)
            {
                cards[i].transform.DOLocalMove(pos, 0.3f).SetDelay(0.5f);
                cards[i].transform.DORotateQuaternion(cardsContainer.rotation, 0.5f);
            }
            else
            {
                cards[i].transform.localPosition = pos;
                cards[i].transform.rotation = cardsContainer.rotation;
            }
        }
    }

    /// <summary>
    /// Spreads cards along x by distanceBetweenCards and raises z by one per index. For example,
    /// index 3 with a spacing of 10 gives (30, 0, 3).
    /// </summary>
    private Vector3 GetCardRelativePosition(int index)
    {
        var horizontalPos = index * distanceBetweenCards;
        var verticalPos = index;
        return new Vector3(horizontalPos, 0, verticalPos);
    }

    public void AddCards(List<CardGraphic> newCards)
    {
        for (int i = 0; i < newCards.Count; i++)
        {
            newCards[i].transform.SetParent(cardsContainer);
            cards.Add(newCards[i]);
        }

        UpdateCardsPosition();
    }

    /// <summary>
    /// Expects at least one graphic. It removes the front card and stops its tweens so the caller
    /// can move it, then repositions the row and refills it.
    /// </summary>
    public CardGraphic PickFirstCard()
    {
        CardGraphic card = cards[0];
        card.transform.DOKill();
        cards.Remove(card);

        UpdateCardsPosition();
        AddMissingCards();

        return card;
    }

    /// <summary>
    /// Gives the caller the current list itself and starts an empty one, without moving any card.
    /// </summary>
    public List<CardGraphic> PickAllCardsWithoutReposition()
    {
        List<CardGraphic> allCards = cards;
        cards = new List<CardGraphic>();

        return allCards;
    }

    public CardGraphic CreateNewCardGraphic(Card card)
    {
        CardGraphic newCard = Instantiate(cardGraphicPrefab);

        // A null card leaves the prefab's default face.
        if (card != null)
        {
            newCard.Card = card;
        }

        return newCard;
    }
}
