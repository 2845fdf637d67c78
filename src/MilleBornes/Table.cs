/*
 * Holds one player's side of the board: the tops of the battle and speed piles, the last distance
 * card, the four safety flags, the distance run and how many 200 cards were used. applyCard
 * updates this state from a played card, and Clear resets it for a new hand. canMove and the
 * canApply checks decide legality, while MoveDeziredCard and StopDeziredCards list useful card
 * types. When a safety arrives over a matching hazard, the hazard stays on the battle pile and is
 * marked invalid instead of being removed.
 */
namespace MilleBornes {
	using System;
	using System.Collections;
    public class Table {
        /// <summary>
        /// Used only to read MaxScore when checking distance cards.
        /// </summary>
        readonly private Game game;

        private Card
            battleCard,
            speedLimitCard,
            distanceCard;

        /// <summary>
        /// invalidBattleCard marks a battle hazard neutralised by a later matching safety.
        /// invalidBattleCardCanMove also records that this happened as a coup fourre while the
        /// player could move. Both are cleared whenever a new battle card is applied.
        /// </summary>
        private bool
            invalidBattleCard,
            invalidSpeedLimitCard,
            invalidBattleCardCanMove;

        private int coupFourreCount = 0;

        /// <summary>
        /// isSpeedLimit is set by a speed limit hazard and cleared by END_OF_LIMIT; the safety
        /// flags are set only by their safety cards here.
        /// </summary>
        public bool
            isSpeedLimit,
            hasExtraTank,
            hasPunctureProof,
            hasDrivingAce,
            hasRightOfWay;

        private int distance, distance200Uses;
        /// <summary>
        /// Snapshot of canMove taken in applyCard just before each hazard lands, and read later
        /// when a safety arrives.
        /// </summary>
        public bool canMoveBeforeApplyHazardCard;

        public Table(Game game) {
            this.game = game;
        }

        public Game Game {
            get { return game; }
        }

        public bool isInvalidBattleCard {
            get { return this.invalidBattleCard; }
        }

        public bool isInvalidSpeedLimitCard {
            get { return this.invalidSpeedLimitCard; }
        }

        public bool isInvalidBattleCardCanMove {
            get { return this.invalidBattleCardCanMove; }
        }

        public Card BattleCard {
            set { this.battleCard = value; }
            get { return this.battleCard; }
        }

        public Card SpeedLimitCard {
            set { this.speedLimitCard = value; }
            get { return this.speedLimitCard; }
        }

        public Card DistanceCard {
            set { this.distanceCard = value; }
            get { return this.distanceCard; }
        }

        public bool isHazardOutOfGas {
            get { return battleCard != null && battleCard.isHazardOutOfGas; }
        }

        public bool isHazardFlatTire {
            get { return battleCard != null && battleCard.isHazardFlatTire; }
        }

        public bool isHazardAccident {
            get { return battleCard != null && battleCard.isHazardAccident; }
        }

        public bool isHazardStop {
            get { return battleCard != null && battleCard.isHazardStop; }
        }

        public bool isRemedyRoll {
            get { return battleCard != null && battleCard.isRemedyRoll; }
        }

        public bool canMove {
            // There are three ways to move: ROLL on top; a neutralised hazard together with right
            // of way or the coup fourre permission; or right of way held over an empty pile, STOP
            // or any remedy. With no battle card and no right of way the result is false.
            get {
                bool canRoll = battleCard != null && battleCard.isRemedyRoll,
                     canGoDirectly =
                         battleCard != null &&
                         battleCard.isHazard &&
                         this.isInvalidBattleCard &&
                        (hasRightOfWay || isInvalidBattleCardCanMove),
                     canRemedied =
                         (battleCard == null || battleCard.isHazardStop || battleCard.isRemedy) &&
                         hasRightOfWay;

                return canRoll || canGoDirectly || canRemedied;
            }
        }

        public Card.CardType MoveDeziredCard {
            // Returns the card type that would let the player move, checked in the order repair,
            // spare tire, gasoline, then ROLL. It returns NOTHING when none applies, for example
            // on an empty battle pile under right of way.
            get {
                if (battleCard == null) {
                    if (!hasRightOfWay)
                        return Card.CardType.REMEDY_CARD_ROLL;
                } else {
                    if (battleCard.isHazardAccident && !hasDrivingAce)
                        return Card.CardType.REMEDY_CARD_REPAIR;
                    else if (battleCard.isHazardFlatTire && !hasPunctureProof)
                        return Card.CardType.REMEDY_CARD_SPARE_TIRE;
                    else if (battleCard.isHazardOutOfGas && !hasExtraTank)
                        return Card.CardType.REMEDY_CARD_GASOLINE;
                    else if (!hasRightOfWay) {
                        // ROLL is needed after STOP, after a remedy other than ROLL, or when a
                        // neutralised hazard does not itself allow moving.
                        if (
                            battleCard.isHazardStop ||
                            (
                                (battleCard.isRemedy && !battleCard.isRemedyRoll) ||
                                (isInvalidBattleCard && !isInvalidBattleCardCanMove)
                            )
                        )
                            return Card.CardType.REMEDY_CARD_ROLL;
                    }
                }
                return Card.CardType.NOTHING;
            }
        }
		   
        public Card.CardType[] StopDeziredCards {
            get {
                ArrayList resultCardTypes = new ArrayList();

                // Speed limit is listed only without right of way, with no limit in force and
                // below 950 distance.
                if (!hasRightOfWay && !isSpeedLimit && this.distance < 950)
                    resultCardTypes.Add(Card.CardType.HAZARD_CARD_SPEED_LIMIT);

                // With an empty battle pile, the battle hazards are listed only under right of
                // way, since canMove is otherwise false; STOP is never listed there.
                if (battleCard == null) {
                    // no battle car, remands one
                    if (hasRightOfWay) {
                        if (!hasExtraTank)
                            resultCardTypes.Add(Card.CardType.HAZARD_CARD_OUT_OF_GAS);
                        if (!hasPunctureProof)
                            resultCardTypes.Add(Card.CardType.HAZARD_CARD_FLAT_TIRE);
                        if (!hasDrivingAce)
                            resultCardTypes.Add(Card.CardType.HAZARD_CARD_ACCIDENT);
                    }
                } else {
                    // yes battle car, remands different one
                    if (!battleCard.isHazard || hasRightOfWay) {
                        // protect card played
                        if (!hasExtraTank && !this.isHazardOutOfGas)
                            resultCardTypes.Add(Card.CardType.HAZARD_CARD_OUT_OF_GAS);
                        if (!hasPunctureProof && !this.isHazardFlatTire)
                            resultCardTypes.Add(Card.CardType.HAZARD_CARD_FLAT_TIRE);
                        if (!hasDrivingAce && !this.isHazardAccident)
                            resultCardTypes.Add(Card.CardType.HAZARD_CARD_ACCIDENT);
                    }
                    // STOP is listed only over a ROLL, never under right of way.
                    if (!battleCard.isHazardStop && !hasRightOfWay && this.isRemedyRoll)
                        resultCardTypes.Add(Card.CardType.HAZARD_CARD_STOP);
                }
                // ToArray with the element type returns a typed CardType array instead of
                // object[].
                return (Card.CardType[])resultCardTypes.ToArray(typeof(Card.CardType));
            }
        }

        public bool canUseDistance200 {
            // At most two 200 cards per hand; the uses are counted in applyCard and reset by
            // Clear.
            get { return distance200Uses < 2; }
        }

        public int Distance200Uses {
            get { return distance200Uses; }
        }

        public int Distance {
            get { return this.distance; }
        }

        public void Move(int dDistance) {
            // Adds distance without recording a distance card or a 200 use, unlike applyCard.
            this.distance += dDistance;
        }

        public void Clear() {
			// Resets every field to its starting value for a new hand, including the coup fourre
			// count.
			this.distance = 0;
			this.distance200Uses = 0;

            this.hasDrivingAce = false;
            this.hasExtraTank = false;
            this.hasPunctureProof = false;
            this.hasRightOfWay = false;
            this.isSpeedLimit = false;

			this.battleCard = null;
			this.speedLimitCard = null;
			this.distanceCard = null;

            this.invalidBattleCard = false;
            this.invalidSpeedLimitCard = false;
            this.invalidBattleCardCanMove = false;
            this.canMoveBeforeApplyHazardCard = false;

            this.coupFourreCount = 0;
        }

        public int CoupFourre {
            get { return coupFourreCount; }
            set { coupFourreCount = value; }
        }

        public override string ToString() {
            return @"BATTLE CARD: " + BattleCard +
                   "\r\nLIMIT CARD: " + SpeedLimitCard +
                   "\r\nSPEED PILE: " + isSpeedLimit +
                   "\r\nSAFETY PILE:" +
                   "\r\n\tEXTRA TANK - " + hasExtraTank +
                   "\r\n\tPUNCTURE PROOF - " + hasPunctureProof +
                   "\r\n\tDRIVING ACE - " + hasDrivingAce +
                   "\r\n\tRIGHT OF WAY - " + hasRightOfWay +
                   "\r\nDISTANCE: " + this.distance;
        }

        /*
		 * Разыгрывание карты относится к таблице.
		 * 
		 * Например, на таблице может быть объявлена атака.
		 * И только потом в решения о вхождении в ход попадет карта устранения.
		 * 
		 * Или наоборот.
		 * 
		 * Пакет карт достанется Game, который разбирается с правилами игры.
		 */
        public void applyCard(Card card) {
            // A plain play is treated as not a coup fourre.
            applyCard(card, false);
        }

        public void applyCard(Card card, bool coupFourre) {
			// Dispatches on the card's family; a distance card never touches the battle or speed
			// state.
			if(card.isDistance) {
				distance += card.Distance;
			
				if(card.Distance == 200)
					distance200Uses ++;

				distanceCard = card;
			} else if(card.isHazard) {
			    // Taken before the hazard is stored, because canMove reads the battle card that a
			    // new hazard replaces.
			    canMoveBeforeApplyHazardCard = canMove;
				if(card.isHazardSpeedLimit) {
					invalidSpeedLimitCard = false;
					isSpeedLimit = true;
					speedLimitCard = card;
				} else {
					// A new hazard on the battle pile starts valid, so earlier invalid marks do
					// not carry over.
					invalidBattleCard = false;
					invalidBattleCardCanMove = false;
					battleCard = card;
				}
			} else if(card.isRemedy) {
				if(card.isRemedyEndOfLimit) {
					invalidSpeedLimitCard = false;
					isSpeedLimit = false;
					// END_OF_LIMIT replaces the top of the speed pile and lifts the limit.
					speedLimitCard = card;
				} else {
					invalidBattleCard = false;
					invalidBattleCardCanMove = false;
					battleCard = card;
				}
			} else if(card.isSafety) {
				/*
				 * safetyCard, main rules here
				 * effect to distance, and battle card, sometimes
				 */
				if(card.isSafetyDrivingAce) {
					// accident hazard becomes invalid
					if(battleCard != null && battleCard.isHazardAccident)
						invalidBattleCard = true;
					hasDrivingAce = true;
				} else if(card.isSafetyExtraTank) {
						// out of gas hazard becomes invalid
						if(battleCard != null && battleCard.isHazardOutOfGas)
							invalidBattleCard = true;
						hasExtraTank = true;
                    }
				else if(card.isSafetyPunctureProof) {
						// flat tire hazard becomes invalid
						if(battleCard != null && battleCard.isHazardFlatTire)
							invalidBattleCard = true;
						hasPunctureProof = true;
					}
				else if(card.isSafetyRightOfWay) {
						// stop hazard becomes invalid
						if(battleCard != null && battleCard.isHazardStop)
							invalidBattleCard = true;
						// Right of way also neutralises a speed limit in force, besides a stop
						// hazard.
						if(isSpeedLimit)
							invalidSpeedLimitCard = true;
						hasRightOfWay = true;
					}
                // Set when a safety cancelled the battle hazard as a coup fourre while the player
                // was moving before that hazard; a later safety keeps it until a new battle card.
                invalidBattleCardCanMove = invalidBattleCardCanMove || (invalidBattleCard && (coupFourre == true) && canMoveBeforeApplyHazardCard);
			} else {
				// A card of none of the four families is rejected.
				throw new Exception( "Что за карта такая - " + card + " ?" );
			}
        }

        public bool SpeedLimited {
            // A limit counts only when it is set, not overridden by right of way and not
            // neutralised.
            get { return isSpeedLimit && !hasRightOfWay && !invalidSpeedLimitCard; }
        }

        public bool canApplyDistanceCard(Card card) {
            // The checks run in order; with MaxScore 1000 and 950 already run, a 75 fails at 1025,
            // while a 50 reaching exactly 1000 passes.
            if (!canMove)
                return false;

            // Under an active limit, any card above 50 is refused.
            if (SpeedLimited && card.Distance > 50)
                return false;

            if (card.Distance == 200 && !canUseDistance200)
                return false;

            if(this.Distance + card.Distance > game.MaxScore)
                return false;

            return true;
        }

        public bool canApplyHazardCard(Card card) {
            // On an empty battle pile, accident, flat tire and out of gas need right of way and no
            // matching safety. Speed limit needs no right of way and a free speed pile, and STOP
            // is never allowed.
            if (battleCard == null) {
                // no battle card
                switch (card.Type) {
                    case Card.CardType.HAZARD_CARD_ACCIDENT: return hasRightOfWay && !hasDrivingAce;
                    case Card.CardType.HAZARD_CARD_FLAT_TIRE: return hasRightOfWay && !hasPunctureProof;
                    case Card.CardType.HAZARD_CARD_OUT_OF_GAS: return hasRightOfWay && !hasExtraTank;
                    case Card.CardType.HAZARD_CARD_SPEED_LIMIT: return hasRightOfWay ? false : (speedLimitCard == null || speedLimitCard.isRemedyEndOfLimit) ? !invalidSpeedLimitCard : false;
                    case Card.CardType.HAZARD_CARD_STOP: return false;
                }
            } else {
                // have battle card
                if (battleCard.isHazard) {
                    // this is hazard card
                    if (card.isHazardSpeedLimit) {
                        if (invalidSpeedLimitCard)
                            return false;
                        else
                            return hasRightOfWay ? false : (speedLimitCard == null || speedLimitCard.isRemedyEndOfLimit) ? !invalidSpeedLimitCard : false;
                    } else {
                        // A valid hazard already on the pile blocks every other battle hazard;
                        // only a neutralised one can be covered.
                        if (!invalidBattleCard)
                            return false;
                        else
                            switch (card.Type) {
                                case Card.CardType.HAZARD_CARD_ACCIDENT: return !hasDrivingAce;
                                case Card.CardType.HAZARD_CARD_FLAT_TIRE: return !hasPunctureProof;
                                case Card.CardType.HAZARD_CARD_OUT_OF_GAS: return !hasExtraTank;
                                // STOP over a neutralised hazard also needs the player to be able
                                // to move.
                                case Card.CardType.HAZARD_CARD_STOP: return !hasRightOfWay && canMove;
                                default: return false;
                            }
                    }
                } else {
                    // With a remedy on top, each hazard needs only the absence of its safety, and
                    // STOP needs ROLL on top.
                    switch (card.Type) {
                        case Card.CardType.HAZARD_CARD_ACCIDENT: return !hasDrivingAce;
                        case Card.CardType.HAZARD_CARD_FLAT_TIRE: return !hasPunctureProof;
                        case Card.CardType.HAZARD_CARD_OUT_OF_GAS: return !hasExtraTank;
                        case Card.CardType.HAZARD_CARD_SPEED_LIMIT: return !hasRightOfWay && (speedLimitCard == null || speedLimitCard.isRemedyEndOfLimit);
                        case Card.CardType.HAZARD_CARD_STOP: return !hasRightOfWay && battleCard.Type == Card.CardType.REMEDY_CARD_ROLL;
                    }
                }
            }
            return false;
        }

        public bool canApplyRemedyCard(Card card) {
            // END_OF_LIMIT only answers a speed limit hazard on the speed pile, and is refused
            // under right of way.
            if (card.Type == Card.CardType.REMEDY_CARD_END_OF_LIMIT)
                return !hasRightOfWay && speedLimitCard != null && speedLimitCard.isHazardSpeedLimit;
            else {
                if (battleCard != null) {
                    // have battle card
                    switch (card.Type) {
                        case Card.CardType.REMEDY_CARD_REPAIR: return !hasDrivingAce && battleCard.isHazardAccident;
                        case Card.CardType.REMEDY_CARD_SPARE_TIRE: return !hasPunctureProof && battleCard.isHazardFlatTire;
                        case Card.CardType.REMEDY_CARD_GASOLINE: return !hasExtraTank && battleCard.isHazardOutOfGas;
                        case Card.CardType.REMEDY_CARD_ROLL:
                            // ROLL is refused under right of way or after a coup fourre
                            // permission. Otherwise it needs STOP, a non-ROLL remedy, or a hazard
                            // covered by its safety on top.
                            bool canRoll = !hasRightOfWay && !invalidBattleCardCanMove,
                                 stoppedOrRemedied = battleCard.isHazardStop || ((battleCard.isRemedy && !battleCard.isRemedyRoll)),
                                 accidentProtected = battleCard.isHazardAccident && hasDrivingAce,
                                 flatTireProtected = battleCard.isHazardFlatTire && hasPunctureProof,
                                 outOfGasProtected = battleCard.isHazardOutOfGas && hasExtraTank;

                            return canRoll && (stoppedOrRemedied || accidentProtected || flatTireProtected || outOfGasProtected);
                    }
                } else {
                    // no battle card, can roll
                    return !hasRightOfWay && card.isRemedyRoll;
                }
            }
            return false;
        }
    }
}
