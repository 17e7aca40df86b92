/*
 * Holds an ordered list of cards used as a draw pile. Build fills it with one card for each real
 * suit and type, Shuffle reorders it, InsertCard places a card at a position, and PickFirstCard
 * draws from the front.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Blackjack.Game.Data
{
    public class Deck
    {
        private List<Card> cards;

        public Deck()
        {
            Build();
        }

        public List<Card> Cards {
            get {
                return cards;
            }
        }

        public void Build()
        {
            cards = new List<Card>();

            foreach (Suit suit in Enum.GetValues(typeof(Suit)))
            {
                if (suit == Suit.None)
                    continue;

                foreach (CardType type in Enum.GetValues(typeof(CardType)))
                {
                    // None and Shuffle are not real cards, so neither goes into a built deck.
                    if (type == CardType.None || type == CardType.Shuffle)
                        continue;

                    Card card = new Card(type, suit);
                    cards.Add(card);
                }
            }
        }

        public void Shuffle()
        {
            // Delegates to a Shuffle extension method on the list.
            cards.Shuffle();
        }

        public void InsertCard(Card shuffleCard, int index)
        {
            cards.Insert(index, shuffleCard);
        }

        public Card PickFirstCard()
        {
            Card card = cards[0];
            // An empty deck throws at the index; Remove then finds this same object by reference.
            cards.Remove(card);

            return card;
        }

        public void AddCardsFrom(Deck otherDeck)
        {
            // Appends the other deck's Card objects without removing them there, so both decks
            // then hold the same instances.
            cards.AddRange(otherDeck.cards);
        }
    }
}
