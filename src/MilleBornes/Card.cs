/*
 * Represents one playing card and the fixed rules about card kinds. The enum lists the kinds in
 * four contiguous groups (distance, hazard, remedy, safety), and the category properties test
 * those numeric ranges. Static lookups give how many copies of each kind a deck holds under a game
 * rule, and which remedy or safety answers each hazard. An instance's kind is fixed when it is
 * built, while its in-hand flag and useless weight are changed by callers.
 */
using System;

namespace MilleBornes
{
    public class Card
    {
        /// <summary>
        /// The order of these values is load-bearing: the isDistance, isHazard, isRemedy and
        /// isSafety properties compare numeric ranges, so inserting a value inside or between
        /// groups changes its category. NOTHING is -1 and the rest count up from 0, so NOTHING lies
        /// below every range and belongs to no category.
        /// </summary>
        public enum CardType { 
            NOTHING = -1, 
            DISTANCE_CARD_25, DISTANCE_CARD_50, DISTANCE_CARD_75, DISTANCE_CARD_100, DISTANCE_CARD_200, 
            HAZARD_CARD_ACCIDENT, HAZARD_CARD_FLAT_TIRE, HAZARD_CARD_OUT_OF_GAS, HAZARD_CARD_SPEED_LIMIT,
            HAZARD_CARD_STOP,
            REMEDY_CARD_REPAIR, REMEDY_CARD_SPARE_TIRE, REMEDY_CARD_GASOLINE, REMEDY_CARD_END_OF_LIMIT,
            REMEDY_CARD_ROLL, 
            SAFETY_CARD_DRIVING_ACE, SAFETY_CARD_PUNCTURE_PROOF, SAFETY_CARD_EXTRA_TANK, SAFETY_CARD_RIGHT_OF_WAY};
        public const int MOST_USELESS = 999;

        /// <summary>
        /// Only the constructor assigns this, and Type has no setter, so a card's kind never
        /// changes after construction.
        /// </summary>
        private CardType type = CardType.NOTHING;
        /// <summary>
        /// Stays false until Deck.getFirst deals the card and sets Handed to true.
        /// </summary>
        private bool onhand = false;
        /// <summary>
        /// Starts at 0 and is changed only through the Useless property.
        /// </summary>
        private int uselessWeight = 0;

        public Card(CardType type)
        {
            this.type = type;
        }

        public CardType Type
        {
            get
            {
                return type;
            }
        }
        /// <summary>
        /// Returns the enum member's name, for example "HAZARD_CARD_STOP", not a display label.
        /// </summary>
        public override string ToString()
        {
            return type.ToString();
        }
        public bool Handed
        {
            get
            {
                return this.onhand;
            }
            set
            {
                this.onhand = value;
            }
        }
        /// <summary>
        /// Range test over the enum's numeric values, for example DISTANCE_CARD_100 is 3, which
        /// lies within 0 to 4.
        /// </summary>
        public bool isDistance
        {
            get
            {
                return (type >= CardType.DISTANCE_CARD_25 && type <= CardType.DISTANCE_CARD_200);
            }
        }
        public bool isHazard
        {
            get
            {
                return (type >= CardType.HAZARD_CARD_ACCIDENT && type <= CardType.HAZARD_CARD_STOP);
            }
        }
        public bool isRemedy
        {
            get
            {
                return (type >= CardType.REMEDY_CARD_REPAIR && type <= CardType.REMEDY_CARD_ROLL);
            }
        }
        public bool isSafety
        {
            get
            {
                return (type >= CardType.SAFETY_CARD_DRIVING_ACE && type <= CardType.SAFETY_CARD_RIGHT_OF_WAY);
            }
        }
        /// <summary>
        /// Each of the following single-kind tests compares the type with exactly one enum member.
        /// </summary>
        public bool isHazardOutOfGas
        {
            get
            {
                return (type == CardType.HAZARD_CARD_OUT_OF_GAS);
            }
        }
        public bool isHazardFlatTire
        {
            get
            {
                return (type == CardType.HAZARD_CARD_FLAT_TIRE);
            }
        }
        public bool isHazardAccident
        {
            get
            {
                return (type == CardType.HAZARD_CARD_ACCIDENT);
            }
        }
        public bool isHazardSpeedLimit
        {
            get
            {
                return (type == CardType.HAZARD_CARD_SPEED_LIMIT);
            }
        }
        public bool isHazardStop
        {
            get
            {
                return (type == CardType.HAZARD_CARD_STOP);
            }
        }
        public bool isRemedyGasoline
        {
            get
            {
                return (type == CardType.REMEDY_CARD_GASOLINE);
            }
        }
        public bool isRemedySpareTire
        {
            get
            {
                return (type == CardType.REMEDY_CARD_SPARE_TIRE);
            }
        }
        public bool isRemedyRepair
        {
            get
            {
                return (type == CardType.REMEDY_CARD_REPAIR);
            }
        }
        public bool isRemedyEndOfLimit
        {
            get
            {
                return (type == CardType.REMEDY_CARD_END_OF_LIMIT);
            }
        }
        public bool isRemedyRoll
        {
            get
            {
                return (type == CardType.REMEDY_CARD_ROLL);
            }
        }
        public bool isSafetyExtraTank
        {
            get
            {
                return (type == CardType.SAFETY_CARD_EXTRA_TANK);
            }
        }
        public bool isSafetyPunctureProof
        {
            get
            {
                return (type == CardType.SAFETY_CARD_PUNCTURE_PROOF);
            }
        }
        public bool isSafetyDrivingAce
        {
            get
            {
                return (type == CardType.SAFETY_CARD_DRIVING_ACE);
            }
        }
        public bool isSafetyRightOfWay
        {
            get
            {
                return (type == CardType.SAFETY_CARD_RIGHT_OF_WAY);
            }
        }
        /// <summary>
        /// Non-distance cards throw CardIsNotDistanceException rather than returning 0. After the
        /// range check only DISTANCE_CARD_200 can remain, so the final return needs no test.
        /// </summary>
        public int Distance
        {
            get
            {
                if (!isDistance)
                {
                    throw new CardIsNotDistanceException();
                }
                if (type == CardType.DISTANCE_CARD_25)
                    return 25;
                if (type == CardType.DISTANCE_CARD_50)
                    return 50;
                if (type == CardType.DISTANCE_CARD_75)
                    return 75;
                if (type == CardType.DISTANCE_CARD_100)
                    return 100;
                // type == CardType.DISTANCE_CARD_200
                return 200;
            }
        }
        /// <summary>
        /// Gives the number of copies of a kind in a full deck, and only hazards depend on the
        /// rule. GAME_RULE_4_PLAYERS adds one copy to each hazard, and every other rule value gets
        /// the base count. Totals are 46 distance, 38 remedy and 4 safety cards, with 18 hazards
        /// under the 4-player rule (3+3+3+4+5) or 13 otherwise, giving 106 or 101 cards. NOTHING
        /// matches no case and falls through to the exception.
        /// </summary>
        public static int CardNormalCount(Game.GameRule gameRule, CardType ct)
        {
            switch (ct)
            {
                case CardType.DISTANCE_CARD_25:
                case CardType.DISTANCE_CARD_50:
                case CardType.DISTANCE_CARD_75:
                    return 10;
                case CardType.DISTANCE_CARD_100:
                    return 12;
                case CardType.DISTANCE_CARD_200:
                    return 4;
                case CardType.HAZARD_CARD_ACCIDENT:
                case CardType.HAZARD_CARD_FLAT_TIRE:
                case CardType.HAZARD_CARD_OUT_OF_GAS:
                    if (gameRule == Game.GameRule.GAME_RULE_4_PLAYERS)
                        return 3;
                    return 2;
                case CardType.HAZARD_CARD_SPEED_LIMIT:
                    if (gameRule == Game.GameRule.GAME_RULE_4_PLAYERS)
                        return 4;
                    return 3;
                case CardType.HAZARD_CARD_STOP:
                    if (gameRule == Game.GameRule.GAME_RULE_4_PLAYERS)
                        return 5;
                    return 4;
                case CardType.REMEDY_CARD_REPAIR:
                case CardType.REMEDY_CARD_SPARE_TIRE:
                case CardType.REMEDY_CARD_GASOLINE:
                case CardType.REMEDY_CARD_END_OF_LIMIT:
                    return 6;
                case CardType.REMEDY_CARD_ROLL:
                    return 14;
                case CardType.SAFETY_CARD_DRIVING_ACE:
                case CardType.SAFETY_CARD_PUNCTURE_PROOF:
                case CardType.SAFETY_CARD_EXTRA_TANK:
                case CardType.SAFETY_CARD_RIGHT_OF_WAY:
                    return 1;
            }
            throw new Exception("unknown CardType -> " + ct);
        }
        /// <summary>
        /// Plain stored weight with no range check; this class never reads it itself.
        /// </summary>
        public int Useless {
            get
            {
                return uselessWeight;
            }
            set
            {
                uselessWeight = value;
            }
        }
        /// <summary>
        /// Not one-to-one: both SPEED_LIMIT and STOP map to RIGHT_OF_WAY, so this mapping cannot be
        /// reversed. Any non-hazard kind, including NOTHING, throws.
        /// </summary>
        public static CardType GetSafetyForAccident(CardType ct)
        {
            switch (ct)
            {
                case Card.CardType.HAZARD_CARD_ACCIDENT:
                    return Card.CardType.SAFETY_CARD_DRIVING_ACE;
                case Card.CardType.HAZARD_CARD_FLAT_TIRE:
                    return Card.CardType.SAFETY_CARD_PUNCTURE_PROOF;
                case Card.CardType.HAZARD_CARD_OUT_OF_GAS:
                    return Card.CardType.SAFETY_CARD_EXTRA_TANK;
                case Card.CardType.HAZARD_CARD_SPEED_LIMIT:
                case Card.CardType.HAZARD_CARD_STOP:
                    return Card.CardType.SAFETY_CARD_RIGHT_OF_WAY;
            }
            throw new Exception(ct.ToString() + " is not an Accident Card!");
        }
        /// <summary>
        /// One-to-one mapping from each hazard to its remedy, and the exact inverse of
        /// GetAccidentForRemedy. Non-hazards throw.
        /// </summary>
        public static CardType GetRemedyForAccident(CardType ct)
        {
            switch (ct)
            {
                case CardType.HAZARD_CARD_ACCIDENT:
                    return CardType.REMEDY_CARD_REPAIR;
                case CardType.HAZARD_CARD_FLAT_TIRE:
                    return CardType.REMEDY_CARD_SPARE_TIRE;
                case CardType.HAZARD_CARD_OUT_OF_GAS:
                    return CardType.REMEDY_CARD_GASOLINE;
                case CardType.HAZARD_CARD_SPEED_LIMIT:
                    return CardType.REMEDY_CARD_END_OF_LIMIT;
                case CardType.HAZARD_CARD_STOP:
                    return CardType.REMEDY_CARD_ROLL;
            }
            throw new Exception(ct.ToString() + " is not an Accident Card!");
        }
        /// <summary>
        /// Inverse of GetRemedyForAccident. Any kind that is not a remedy throws.
        /// </summary>
        public static CardType GetAccidentForRemedy(CardType ct)
        {
            switch (ct)
            {
                case CardType.REMEDY_CARD_REPAIR:
                    return CardType.HAZARD_CARD_ACCIDENT;
                case CardType.REMEDY_CARD_SPARE_TIRE:
                    return CardType.HAZARD_CARD_FLAT_TIRE;
                case CardType.REMEDY_CARD_GASOLINE:
                    return CardType.HAZARD_CARD_OUT_OF_GAS;
                case CardType.REMEDY_CARD_END_OF_LIMIT:
                    return CardType.HAZARD_CARD_SPEED_LIMIT;
                case CardType.REMEDY_CARD_ROLL:
                    return CardType.HAZARD_CARD_STOP;
            }
            throw new Exception(ct.ToString() + " is not an Remedy Card!");
        }
    }
}
