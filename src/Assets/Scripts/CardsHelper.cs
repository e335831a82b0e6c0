/*
 * Parses two-character card codes, rank then suit, such as "TH" or "2c", into Card values or into
 * a "suit_rank" string built from the enums' integer values. Input is uppercased before the
 * character lookups, so case does not matter. Any other length or unknown character throws
 * ArgumentException.
 */
using System;

namespace Assets.Scripts
{
    public static class CardsHelper
    {
        // card: 2C / 2c string to rank enum
        public static Card.Rank GetRank(char rankChar)
        {
            // Ten is written T so every rank fits in one character. Only uppercase letters match
            // here.
            switch (rankChar)
            {
                case '2':
                    return Card.Rank.Two;
                case '3':
                    return Card.Rank.Three;
                case '4':
                    return Card.Rank.Four;
                case '5':
                    return Card.Rank.Five;
                case '6':
                    return Card.Rank.Six;
                case '7':
                    return Card.Rank.Seven;
                case '8':
                    return Card.Rank.Eight;
                case '9':
                    return Card.Rank.Nine;
                case 'T':
                    return Card.Rank.Ten;
                case 'J':
                    return Card.Rank.Jack;
                case 'Q':
                    return Card.Rank.Queen;
                case 'K':
                    return Card.Rank.King;
                case 'A':
                    return Card.Rank.Ace;
                default:
                    throw new ArgumentException(String.Format("Wrong rank char: {0}", rankChar));
            }
        }

        // card: 2C / 2c string to suit enum
        public static Card.Suit GetSuit(char suitChar)
        {
            switch (suitChar)
            {
                case 'H':
                    return Card.Suit.Heart;
                case 'C':
                    return Card.Suit.Club;
                case 'D':
                    return Card.Suit.Diamond;
                case 'S':
                    return Card.Suit.Spade;
                default:
                    throw new ArgumentException(String.Format("Wrong suit char: {0}", suitChar));
            }
        }

        // card: 2C / 2c string to Card class
        public static Card FromString(string cardStr)
        {
            // Checking the length first keeps the [0] and [1] lookups in range; "10H" fails here.
            if (cardStr.Length != 2)
                throw new ArgumentException("wrong card string");

            // Uppercasing lets "th" parse like "TH", giving rank Ten and suit Heart.
            cardStr = cardStr.ToUpper();

            Card.Rank rank = GetRank(cardStr[0]);
            Card.Suit suit = GetSuit(cardStr[1]);

            return Card.Create(suit, rank);
        }

        // card: 2C / 2c string to "suit_rank" numeric code
        public static string GetCodeFromString(string cardStr)
        {
            if (cardStr.Length != 2)
                throw new ArgumentException("wrong card string");

            cardStr = cardStr.ToUpper();

            Card.Rank rank = GetRank(cardStr[0]);
            Card.Suit suit = GetSuit(cardStr[1]);

            // The code joins the enums' integer values, so the result depends on how Card.Suit and
            // Card.Rank number their members.
            return (int) suit + "_" + (int) rank;
        }
    }
}
