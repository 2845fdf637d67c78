/*
 * Keeps a tally of how many cards of each type have been seen. It compares that tally with the
 * normal deck count that Card.CardNormalCount gives for the game rule, and turns what remains into
 * scores. Memory updates the tally. CardCount, Remain, Percent and isSafetyRemain read it. Weight
 * combines them into one score per card type, using the player's Table for rolls and two penalty
 * values supplied by the caller.
 */
namespace MilleBornes {
	using System;
	using System.Collections;

    /// <summary>
    /// Keys are Card.CardType values and values are boxed int counts; a type that was never
    /// recorded has no entry at all.
    /// </summary>
    public class CardMemory : Hashtable {
        private Game.GameRule gameRule;

        public CardMemory(Game.GameRule gameRule) {
            this.gameRule = gameRule;
        }

        public int CardCount(Card c) {
            return CardCount(c.Type);
        }

        public int CardCount(Card.CardType ct) {
            // A type that is absent from the table reads as null, so it counts as zero instead of
            // failing the unboxing cast.
            object v = this[ct];
            return v != null ? (int)v : 0;
        }

        public void Memory(Card c) {
            // Reading the current count first means the first card of a type goes from no entry to
            // 1, the next to 2, and so on.
            int i = CardCount(c);
            this[c.Type] = i + 1;
        }

        public override string ToString() {
            // Each line shows seen over normal count, grouped by card family; three recorded out
            // of a normal count of ten prints as 3/10.
            return @"DISTANCE_CARD " +
                   "\r\n 25 = " + CardCount(Card.CardType.DISTANCE_CARD_25) + "/" + Card.CardNormalCount(gameRule, Card.CardType.DISTANCE_CARD_25) +
                   "\r\n 50 = " + CardCount(Card.CardType.DISTANCE_CARD_50) + "/" + Card.CardNormalCount(gameRule, Card.CardType.DISTANCE_CARD_50) +
                   "\r\n 75 = " + CardCount(Card.CardType.DISTANCE_CARD_75) + "/" + Card.CardNormalCount(gameRule, Card.CardType.DISTANCE_CARD_75) +
                   "\r\n 100 = " + CardCount(Card.CardType.DISTANCE_CARD_100) + "/" + Card.CardNormalCount(gameRule, Card.CardType.DISTANCE_CARD_100) +
                   "\r\n 200 = " + CardCount(Card.CardType.DISTANCE_CARD_200) + "/" + Card.CardNormalCount(gameRule, Card.CardType.DISTANCE_CARD_200) +
                   "\r\nHAZARD_CARD " +
                   "\r\n OUT_OF_GAS = " + CardCount(Card.CardType.HAZARD_CARD_OUT_OF_GAS) + "/" + Card.CardNormalCount(gameRule, Card.CardType.HAZARD_CARD_OUT_OF_GAS) +
                   "\r\n FLAT_TIRE = " + CardCount(Card.CardType.HAZARD_CARD_FLAT_TIRE) + "/" + Card.CardNormalCount(gameRule, Card.CardType.HAZARD_CARD_FLAT_TIRE) +
                   "\r\n ACCIDENT = " + CardCount(Card.CardType.HAZARD_CARD_ACCIDENT) + "/" + Card.CardNormalCount(gameRule, Card.CardType.HAZARD_CARD_ACCIDENT) +
                   "\r\n SPEED_LIMIT = " + CardCount(Card.CardType.HAZARD_CARD_SPEED_LIMIT) + "/" + Card.CardNormalCount(gameRule, Card.CardType.HAZARD_CARD_SPEED_LIMIT) +
                   "\r\n STOP = " + CardCount(Card.CardType.HAZARD_CARD_STOP) + "/" + Card.CardNormalCount(gameRule, Card.CardType.HAZARD_CARD_STOP) +
                   "\r\nREMEDY_CARD " +
                   "\r\n GASOLINE = " + CardCount(Card.CardType.REMEDY_CARD_GASOLINE) + "/" + Card.CardNormalCount(gameRule, Card.CardType.REMEDY_CARD_GASOLINE) +
                   "\r\n SPARE_TIRE = " + CardCount(Card.CardType.REMEDY_CARD_SPARE_TIRE) + "/" + Card.CardNormalCount(gameRule, Card.CardType.REMEDY_CARD_SPARE_TIRE) +
                   "\r\n REPAIR = " + CardCount(Card.CardType.REMEDY_CARD_REPAIR) + "/" + Card.CardNormalCount(gameRule, Card.CardType.REMEDY_CARD_REPAIR) +
                   "\r\n END_OF_LIMIT = " + CardCount(Card.CardType.REMEDY_CARD_END_OF_LIMIT) + "/" + Card.CardNormalCount(gameRule, Card.CardType.REMEDY_CARD_END_OF_LIMIT) +
                   "\r\n ROLL = " + CardCount(Card.CardType.REMEDY_CARD_ROLL) + "/" + Card.CardNormalCount(gameRule, Card.CardType.REMEDY_CARD_ROLL) +
                   "\r\nSAFETY_CARD " +
                   "\r\n EXTRA_TANK = " + CardCount(Card.CardType.SAFETY_CARD_EXTRA_TANK) + "/" + Card.CardNormalCount(gameRule, Card.CardType.SAFETY_CARD_EXTRA_TANK) +
                   "\r\n PUNCTURE_PROOF = " + CardCount(Card.CardType.SAFETY_CARD_PUNCTURE_PROOF) + "/" + Card.CardNormalCount(gameRule, Card.CardType.SAFETY_CARD_PUNCTURE_PROOF) +
                   "\r\n DRIVING_ACE = " + CardCount(Card.CardType.SAFETY_CARD_DRIVING_ACE) + "/" + Card.CardNormalCount(gameRule, Card.CardType.SAFETY_CARD_DRIVING_ACE) +
                   "\r\n RIGHT_OF_WAY = " + CardCount(Card.CardType.SAFETY_CARD_RIGHT_OF_WAY) + "/" + Card.CardNormalCount(gameRule, Card.CardType.SAFETY_CARD_RIGHT_OF_WAY) +
                   "\r\n";
        }

        public int Percent(Card.CardType ct) {
            // Multiplying by 100.0 makes the division floating point, and the cast then truncates:
            // 7 of 10 remaining gives 70, while 2 of 3 remaining gives 66.
            return (int)(100.0 * Remain(ct) / Card.CardNormalCount(gameRule, ct));
        }

        public int Remain(Card.CardType ct) {
            // Goes negative if more cards of a type were recorded than the rule's normal count.
            return Card.CardNormalCount(gameRule, ct) - CardCount(ct);
        }

        public bool isSafetyRemain(Card.CardType ct) {
            // True only when exactly one card of the type is left unseen; zero or several left
            // both give false.
            return Remain(ct) == 1;
        }

        /// <summary>
        /// Scores a card type from the remaining counts, and the four safety types always get -999.
        /// aWeight is subtracted only from hazard scores, rWeight only from remedy and ROLL scores,
        /// and table matters only for ROLL.
        /// </summary>
        public int Weight(Table table, Table enemyTable, Card.CardType ct, int aWeight, int rWeight) {
            switch (ct) {
                // карты хода
                case Card.CardType.DISTANCE_CARD_25: return Percent(ct) + (50 - 10);
                case Card.CardType.DISTANCE_CARD_50: return Percent(ct) + (30 - 10);
                case Card.CardType.DISTANCE_CARD_75: return Percent(ct) + (20 - 10);
                case Card.CardType.DISTANCE_CARD_100: return Percent(ct);
                case Card.CardType.DISTANCE_CARD_200: return 0;
                // карты атаки - чем больше карт устранения - тем лучше
                case Card.CardType.HAZARD_CARD_ACCIDENT:
                case Card.CardType.HAZARD_CARD_FLAT_TIRE:
                case Card.CardType.HAZARD_CARD_OUT_OF_GAS:
                case Card.CardType.HAZARD_CARD_SPEED_LIMIT:
                case Card.CardType.HAZARD_CARD_STOP:
                    // Integer arithmetic over unseen copies: 6 remedies and 3 hazards left with
                    // aWeight 50 give 100 - 50 - 50 = 0, and no remedy left gives -100.
                    int rCnt = Remain(Card.GetRemedyForAccident(ct)), ourAttacks = Remain(ct);
                    return rCnt > 0 ? 100 - (100 * ourAttacks / rCnt) - aWeight : -100;
                // карты устранения - чем больше карт нападения - тем лучше
                case Card.CardType.REMEDY_CARD_REPAIR:
                case Card.CardType.REMEDY_CARD_SPARE_TIRE:
                case Card.CardType.REMEDY_CARD_GASOLINE:
                case Card.CardType.REMEDY_CARD_END_OF_LIMIT:
                    int acCnt = Remain(Card.GetAccidentForRemedy(ct)), ourRemedies = Remain(ct);
                    // Gives -100 when none of this remedy remains and 999 when none of its hazard
                    // remains. Otherwise, 3 hazards against 6 remedies with rWeight 30 give 100 -
                    // 50 - 30 = 20.
                    return ourRemedies > 0 ? acCnt > 0 ? 100 - (100 * acCnt / ourRemedies) - rWeight : 999 : -100;
                // карты отображения - "куда едем" - чем больше "куда можно ехать" - тем лучше
                case Card.CardType.REMEDY_CARD_ROLL:
                    int ourRolls = Remain(ct);
                    // Only hazards the table has no matching safety for are counted, and speed
                    // limits never are; 2 accidents plus 4 stops against 6 rolls with rWeight 0
                    // give 0.
                    int aCnt = !table.hasDrivingAce ? Remain(Card.CardType.HAZARD_CARD_ACCIDENT) : 0;
                    int fCnt = !table.hasPunctureProof ? Remain(Card.CardType.HAZARD_CARD_FLAT_TIRE) : 0;
                    int gCnt = !table.hasExtraTank ? Remain(Card.CardType.HAZARD_CARD_OUT_OF_GAS) : 0;
                    int sCnt = !table.hasRightOfWay ? Remain(Card.CardType.HAZARD_CARD_STOP) : 0;
                    int total = aCnt + fCnt + gCnt + sCnt;
                    return ourRolls > 0 ? total > 0 ? 100 - (100 * total / ourRolls) - rWeight : 999 : -100;
                // защита не снижается - мы ее не скидываем никогда
                case Card.CardType.SAFETY_CARD_DRIVING_ACE:
                case Card.CardType.SAFETY_CARD_PUNCTURE_PROOF:
                case Card.CardType.SAFETY_CARD_EXTRA_TANK:
                case Card.CardType.SAFETY_CARD_RIGHT_OF_WAY:
                    return -999;
                default:
                    // Any other type, such as NOTHING, is rejected with an exception.
                    throw new Exception( "unknown CardType -> " + ct );
            }
        }
    }
}
