/*
 * A single shared shoe that builds one combined deck from the configured deck count, shuffles it,
 * and puts a shuffle marker card three quarters of the way in. Cards are dealt from the front, and
 * each deal lowers the remaining-card count. Reset rebuilds the shoe and then raises DeckReset for
 * subscribers. SetFirstCards can reorder the shuffled cards so that chosen card types come out
 * first.
 */
using System.Collections.Generic;
using Blackjack.Game.Data;
using Blackjack.Configuration;

namespace Blackjack.Game
{
    public class DealingShoe
    {
        public delegate void DeckEventHandler();
        /// <summary>
        /// Raised only by Reset, after the new shoe has been built. Init does not raise it.
        /// </summary>
        public event DeckEventHandler DeckReset;

        static DealingShoe instance;

        /// <summary>
        /// Created lazily on first access, and the constructor builds the first shoe at that point,
        /// so GameConfig must already hold a deck count.
        /// </summary>
        public static DealingShoe Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DealingShoe();
                }
                return instance;
            }
        }

        int totalNumCards;
        /// <summary>
        /// Set to the full count before the shuffle card is inserted, so the marker is not included
        /// in it.
        /// </summary>
        int numCards;
        int numDecks;
        Deck multiDeck;

        public int DeckCount
        {
            get { return numDecks; }
        }

        public int CardCount
        {
            get { return numCards; }
        }

        private DealingShoe()
        {
            Init();
        }

        public void Init()
        {
            BuildShuffledMultiDeck();
        }

        public void Reset()
        {
            BuildShuffledMultiDeck();
            OnDeckReset();
        }

        public Card PickFirstCard()
        {
            Card card = multiDeck.PickFirstCard();
            numCards--;
            return card;
        }

        /// <summary>
        /// Walks the requested types from last to first and moves each match to index 0, so they
        /// end up in list order at the front. The search for each type starts past the cards
        /// already moved there. For example, with [A, B], B is moved to index 0 first; A's search
        /// then starts at index 1, and moving A gives A, B at the front.
        /// </summary>
        public void SetFirstCards(List<CardType> cards)
        {
            for(int j = cards.Count - 1; j >= 0; j--)
            {
                for(int i = cards.Count - j - 1; i < multiDeck.Cards.Count; i++)
                {
                    if(cards[j] == multiDeck.Cards[i].Type)
                    {
                        Card card = multiDeck.Cards[i];
                        multiDeck.Cards.RemoveAt(i);
                        multiDeck.Cards.Insert(0, card);
                        break;
                    }
                }
            }
        }

        public int GetShuffleCardStartIndex()
        {
            // Three quarters of the cards, using integer division. For 6 decks, 312 - 312/4 = 312
            // - 78 = 234.
            return totalNumCards - (totalNumCards / 4);
        }

        public Card GetCardFromIndex(int index)
        {
            return multiDeck.Cards[index];
        }

        void BuildShuffledMultiDeck()
        {
            BuildMultiDeck();
            multiDeck.Shuffle();
            Card shuffleCard = new Card(CardType.Shuffle, Suit.None);
            multiDeck.InsertCard(shuffleCard, GetShuffleCardStartIndex());
        }

        void BuildMultiDeck()
        {
            numDecks = GameConfig.Instance.DeckCount;
            // Assumes 52 cards per deck.
            totalNumCards = numDecks * 52;
            numCards = totalNumCards;

            multiDeck = new Deck();

            // The loop starts at 1 because multiDeck itself is already one new Deck, so numDecks -
            // 1 more are added.
            for (int i = 1; i < numDecks; i++)
            {
                Deck newDeck = new Deck();
                multiDeck.AddCardsFrom(newDeck);
            }
        }

        void OnDeckReset()
        {
            if (DeckReset != null)
                DeckReset();
        }
    }
}
