/*
 * Holds the cards of one blackjack hand and derives its totals and state. Score sums card values,
 * then lowers aces by 10 one at a time, but only while the total is over 21; RawScore lowers every
 * ace. IsBlackjack and IsBusted are built on Score, and HasSoftScore combines HasAce with
 * IsBlackjack.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Blackjack.Game.Data
{
    public class Hand
    {
        private List<Card> cards;

        public Hand()
        {
            cards = new List<Card>();
        }

        public int Score
        {
            get
            {
                int retVal = 0;
                int aces = 0;

                foreach (Card card in cards)
                {
                    int value = card.Value;
                    retVal += value;

                    if (card.Type == CardType.Ace)
                        aces++;
                }

                // Example, with an ace whose Value is 11: A, A, 9 sums 31, one ace drops to make
                // 21, and the loop stops with the other ace still counted high.
                while (retVal > 21 && aces > 0)
                {
                    aces--;
                    retVal -= 10;
                }

                return retVal;
            }
        }

        public int RawScore
        {
            get
            {
                int retVal = 0;
                int aces = 0;

                foreach (Card card in cards)
                {
                    int value = card.Value;
                    retVal += value;

                    if (card.Type == CardType.Ace)
                        aces++;
                }

                // Every ace is lowered whatever the total, which gives the score with all aces
                // counted low.
                while (aces > 0)
                {
                    aces--;
                    retVal -= 10;
                }

                return retVal;
            }
        }

        public bool HasSoftScore
        {
            get
            {
                // True for any hand holding a face-up ace, unless the hand is a two-card 21.
                return HasAce && !IsBlackjack;
            }
        }

        public bool HasAce {
            get {
                foreach (Card card in cards) {
                    // Only face-up aces count, so a hidden ace does not make the hand soft.
                    if (card.IsVisible && card.Type == CardType.Ace)
                        return true;
                }

                return false;
            }
        }

        public bool IsBlackjack {
            get {
                // Needs exactly two cards totalling 21; a three-card 21 does not count.
                return (Score == 21 && Size == 2);
            }
        }

        public bool IsBusted {
            get {
                return Score > 21;
            }
        }

        public int Size {
            get {
                return cards.Count;
            }
        }

        public bool HasEqualCards {
            get {
                // Same type, e.g. two kings; HasEqualValueCards also accepts a king with a jack,
                // since both are worth 10.
                return cards.Count == 2 && cards[0].Type == cards[1].Type;
            }
        }

        public bool HasEqualValueCards {
            get {
                return cards.Count == 2 && cards[0].Value == cards[1].Value;
            }
        }

        public void Add(Card card)
        {
            cards.Add(card);
        }

        public Card Remove(int index)
        {
            // Throws if index is out of range; otherwise the card is taken out and returned.
            Card card = cards[index];
            cards.Remove(card);

            return card;
        }

        public Card GetLastCard()
        {
            // Throws on an empty hand; the card stays in the hand.
            return cards[cards.Count - 1];
        }

        public Card RemoveLast()
        {
            Card card = cards[Size - 1];
            cards.Remove(card);

            return card;
        }

        /// <summary>
        /// Writes each card as its text, suit letter and a space, e.g. "AS 10H ", trailing space
        /// included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Card card in cards) {
                sb.Append(card.Text);
                sb.Append(card.SuitText);
                sb.Append(' ');
            }

            return sb.ToString();
        }
    }
}
