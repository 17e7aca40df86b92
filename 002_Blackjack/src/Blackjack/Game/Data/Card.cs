/*
 * Stores the fixed type and suit of one playing card, plus a visibility flag that can change. It
 * derives the card's blackjack value and its short text labels from them.
 */
using System;

namespace Blackjack.Game.Data
{
    public class Card
    {
        private CardType type;
        private Suit suit;
        private bool isVisible;


        public Card(CardType type, Suit suit)
        {
            this.type = type;
            this.suit = suit;
            this.isVisible = false;
        }

        public CardType Type
        {
            get
            {
                return type;
            }
        }

        public Suit Suit
        {
            get
            {
                return suit;
            }
        }

        /// <summary>
        /// Jack, Queen and King count 10; every other type counts its own enum number, so an ace's
        /// value is its enum number, and Hand lowers it by 10 when needed.
        /// </summary>
        public int Value
        {
            get
            {
                if (Type == CardType.Jack || Type == CardType.Queen || Type == CardType.King)
                    return 10;

                return (int)type;
            }
        }

        public string Text
        {
            get
            {
                switch (type)
                {
                    case CardType.Ace:
                        return "A";

                    case CardType.King:
                        return "K";

                    case CardType.Queen:
                        return "Q";

                    case CardType.Jack:
                        return "J";
                }

                // Number cards print the same number that Value returns.
                return ((int)type).ToString();
            }
        }

        public string SuitText
        {
            get
            {
                switch (suit)
                {
                    case Suit.Spades:
                        return "S";

                    case Suit.Hearts:
                        return "H";

                    case Suit.Clubs:
                        return "C";

                    case Suit.Diamonds:
                        return "D";
                }

                // Any value outside the four suits, such as None, prints "?".
                return "?";
            }
        }

        /// <summary>
        /// Starts false in the constructor; CardGraphic writes it, and Hand reads it to skip
        /// face-down aces.
        /// </summary>
        public bool IsVisible {
            get { 
                return isVisible;
            }
            set {
                isVisible = value;
            }
        }
    }
}
