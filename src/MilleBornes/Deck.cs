/*
 * Builds a deck for a game rule with the per-kind counts from Card.CardNormalCount, shuffles it,
 * then deals by advancing a cursor instead of removing cards.
 */
using System;
using System.Collections;
using MilleBornes;

namespace MilleBornes
{
    public class Deck : ArrayList
    {
        /// <summary>
        /// Index of the next card to deal. Cards that have been dealt stay in the list.
        /// </summary>
        private int curPos = 0;

        public Deck(Game.GameRule gameRule)
        {
            // Lists every kind except NOTHING, which would make CardNormalCount throw. This order
            // only sets the layout before the shuffle.
            Card.CardType[] order = { Card.CardType.DISTANCE_CARD_25, Card.CardType.DISTANCE_CARD_50, Card.CardType.DISTANCE_CARD_75,
			Card.CardType.DISTANCE_CARD_100, Card.CardType.DISTANCE_CARD_200, Card.CardType.HAZARD_CARD_ACCIDENT,
			Card.CardType.HAZARD_CARD_FLAT_TIRE, Card.CardType.HAZARD_CARD_OUT_OF_GAS, Card.CardType.HAZARD_CARD_SPEED_LIMIT,
			Card.CardType.HAZARD_CARD_STOP, Card.CardType.REMEDY_CARD_REPAIR, Card.CardType.REMEDY_CARD_SPARE_TIRE,
			Card.CardType.REMEDY_CARD_GASOLINE, Card.CardType.REMEDY_CARD_END_OF_LIMIT, Card.CardType.REMEDY_CARD_ROLL,
			Card.CardType.SAFETY_CARD_DRIVING_ACE, Card.CardType.SAFETY_CARD_PUNCTURE_PROOF,
			Card.CardType.SAFETY_CARD_EXTRA_TANK, Card.CardType.SAFETY_CARD_RIGHT_OF_WAY };

            foreach (Card.CardType ct in order)
            {
                int xCardCount = Card.CardNormalCount(gameRule, ct);
                for (int xi = 0; xi < xCardCount; xi++)
                {
                    this.Add(new Card(ct));
                }
            }
            this.Shuffle();
            // Set after the shuffle so that dealing starts from the top of the reordered deck.
            curPos = 0;
        }
        public void Shuffle()
        {
            // Runs Count*10 swaps, with x2 visiting each position in turn. On an empty deck the
            // loop never runs, so the modulo never divides by zero.
            for (int xi = 0; xi < this.Count * 10; xi++)
            {
                int x1 = Rnd.Next(0, this.Count);
                int x2 = xi % this.Count;
                Card c1 = (Card)this[x2];
                Card c2 = (Card)this[x1];
                this[x1] = c1;
                this[x2] = c2;
            }
        }
        public Card getFirst()
        {
            // Returns null once the deck is exhausted, which is the same condition under which
            // isEmpty is true.
            if (curPos < 0 || curPos >= Count)
            {
                return null;
            }
            Card xc = (Card)this[curPos++];
            xc.Handed = true;
            return xc;
        }
        public bool isEmpty
        {
            get
            {
                return (curPos >= Count);
            }
        }
    }
}
