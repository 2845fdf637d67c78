/*
 * Models one Mille Bornes player: a seven-slot hand where null marks an empty slot, a selection
 * cursor with a change event for interactive play, and heuristics that pick a card to play or
 * discard for computer play. prepareTurn compacts the hand and draws, and MyTurn or
 * discardOneFromHand then removes the chosen card. The choices rest on CardMemory.Weight and the
 * current PlayerGameStrategy and are checked against the player's own Table and the opponent's
 * Table. MostUselessCard and AttackCard both write scores into each Card's Useless field, so a
 * later read sees whichever of them ran last.
 */
namespace MilleBornes
{
    using System;
    public class Player
    {
        /// <summary>
        /// Once either table's Distance is above this, isGoodToUseSafety plays any safety held
        /// rather than keeping it.
        /// </summary>
        private const int MAX_DISTANCE_TO_AUTO_SAFETY = 700;
        /// <summary>
        /// Added to a card's uselessness once for each later hand slot holding the same type, so
        /// duplicates are discarded first.
        /// </summary>
        private const int USELESS_ADD_POINT_FOR_REPEATING_CARDS = 10;

        private string name;
        private bool isHuman;
        /// <summary>
        /// When set, AvailableDecision reports every occupied slot as a drop, whatever the card's
        /// type.
        /// </summary>
        private bool dropCard;

        private Table table;
        private Table enemyTable;
        /// <summary>
        /// Fixed at seven slots; a null entry is an empty slot, and RearangeHand and takeCard keep
        /// occupied slots packed at the front.
        /// </summary>
        private Card[] hand = new Card[7];

        private int playerNum;
        private int teamNum;
        /// <summary>
        /// Index into hand, kept within 0..6 by the SelectedCard setter.
        /// </summary>
        private int selectedCard;

        private Game game;
        private CardMemory memory;
        private MoveHistory history;

        private PlayerGameStrategy pgStrategy = PlayerGameStrategy.PGSRunner;

        public Player(Game game, int playerNum, int teamNum, string name, bool isHuman, Table table, Table enemyTable)
        {
            this.game = game;
            this.playerNum = playerNum;
            this.teamNum = teamNum;
            this.name = name;
            this.isHuman = isHuman;
            this.table = table;
            this.enemyTable = enemyTable;
            // Each player keeps its own card memory built from the game's rule, and addHand
            // records every card drawn in it.
            this.memory = new CardMemory(game.Rule);
            this.history = new MoveHistory();
        }
        public void assignStrategy(PlayerGameStrategy s)
        {
            pgStrategy = s;
        }
        public PlayerGameStrategy Strategy
        {
            get
            {
                return pgStrategy;
            }
        }
        /// <summary>
        /// Resets the player for a new deal: empties all slots, moves the cursor to slot 0, forgets
        /// remembered cards and moves, and sets the strategy to RandomStrategy.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < this.hand.Length; i++)
            {
                this.hand[i] = null;
            }
            selectedCard = 0;
            memory.Clear();
            history.Clear();
            pgStrategy = PlayerGameStrategy.RandomStrategy;
        }
        public bool IsEmptyHand
        {
            get
            {
                for (int i = 0; i < hand.Length; i++)
                {
                    if (hand[i] != null)
                        return false;
                }

                return true;
            }
        }
        public Table Table
        {
            get { return table; }
        }
        public Table EnemyTable
        {
            get { return enemyTable; }
        }
        /// <summary>
        /// Classifies the slot under the cursor with AvailableDecision, so it changes as
        /// SelectedCard or IsDropCard change.
        /// </summary>
        public CardDecision SelectedCardAvailableDecision
        {
            get { return AvailableDecision(selectedCard); }
        }

        public int PlayerNum
        {
            get { return playerNum; }
        }
        public int Team
        {
            get { return teamNum; }
        }

        /// <summary>
        /// Fires SelectedCardChanged without moving the cursor, so listeners can redraw after the
        /// hand itself changed.
        /// </summary>
        public void Update()
        {
            if (SelectedCardChanged != null)
                SelectedCardChanged();
        }

        public CardMemory Memory
        {
            get { return memory; }
        }
        public MoveHistory History
        {
            get { return history; }
        }

        public int SelectedCard
        {
            get
            {
                return selectedCard;
            }
            // Wraps only to the ends rather than by modulo: -1 gives 6 and 7 gives 0, but 10 also
            // gives 0. The event fires on every set, even when the value is unchanged.
            set
            {
                if (value < 0) selectedCard = this.hand.Length - 1;
                else if (value >= this.hand.Length) selectedCard = 0;
                else selectedCard = value;

                if (SelectedCardChanged != null)
                    SelectedCardChanged();
            }
        }
        public bool IsDropCard
        {
            get { return dropCard; }
            set { dropCard = value; }
        }
        public delegate void SelectedCardChangedHandler();
        public event SelectedCardChangedHandler SelectedCardChanged;

        public string Name
        {
            get
            {
                return name;
            }
        }
        public bool isHumanPlayer
        {
            get
            {
                return isHuman;
            }
        }
        // Add a card to the hand
        public void addHand(Card c)
        {
            if (c == null)
                return;

            // The card is recorded in memory before it is placed, so counts used by Weight and
            // isSafetyRemain include the player's own draws.
            memory.Memory(c);
            int index = 0;
            // Find a empty place
            for (index = 0; index < this.hand.Length; index++)
            {
                if (this.hand[index] == null)
                    break;
            }
            // If no slot is empty the loop ends with index equal to hand.Length and this store is
            // out of range, so callers draw only into a hand with a free slot.
            this.hand[index] = c;
        }
        /// <summary>
        /// Moves cards toward the front while keeping their order. For each empty slot it takes the
        /// first later card, so [A, -, -, B, C, -, -] becomes [A, B, C, -, -, -, -].
        /// </summary>
        public void RearangeHand()
        {
            for (int i = 0; i < hand.Length; i++)
            {
                for (int j = i + 1; j < hand.Length; j++)
                {
                    Card c1 = hand[i];
                    Card c2 = hand[j];
                    if (c1 == null && c2 != null)
                    {
                        hand[j] = null;
                        hand[i] = c2;
                    }
                }
            }
        }
        /// <summary>
        /// Removes and returns the card MostUselessCard ranks highest, or returns null when the
        /// hand is empty.
        /// </summary>
        public Card discardOneFromHand()
        {
            int n = MostUselessCard;
            if (n != -1)
                return removeCard(n);
            else
                return null;
        }

        public Card[] Hand
        {
            get
            {
                return hand;
            }
        }
        /// <summary>
        /// Scores every card and returns the slot with the highest score, or -1 for an empty hand.
        /// The score starts from the strategy weight, then a card is forced to Card.MOST_USELESS
        /// when it cannot help: a 200 when the table forbids it, a distance past the goal, a hazard
        /// the opponent's safety blocks, or a remedy that a safety on the table or in hand makes
        /// pointless.
        /// </summary>
        public int MostUselessCard
        {
            get
            {
                int MostUseless = -999;
                int MostUselessIndex = -1;
                // Find the most useless card
                for (int i = 0; i < hand.Length; i++)
                {
                    Card c1 = hand[i];
                    if (c1 != null)
                    {
                        int pnt = Memory.Weight(table, enemyTable,c1.Type, pgStrategy.AWeight, pgStrategy.RWeight) ;
                        if (c1.isDistance)
                        {
                            pnt++;
                            // Distance cards get one extra point first. With MaxScore 1000 and
                            // table Distance 900, a 200 is above the 100 still needed, so it is
                            // forced to MOST_USELESS.
                            if (c1.Distance == 200 && !table.canUseDistance200)
                            {
                                pnt = Card.MOST_USELESS;
                            }
                            else if (c1.Distance > game.MaxScore - table.Distance)
                                pnt = Card.MOST_USELESS;
                        }
                        else if (c1.isHazard)
                        {
                            if (c1.isHazardAccident && enemyTable.hasDrivingAce)
                                pnt = Card.MOST_USELESS;
                            else if (c1.isHazardFlatTire && enemyTable.hasPunctureProof)
                                pnt = Card.MOST_USELESS;
                            else if (c1.isHazardOutOfGas && enemyTable.hasExtraTank)
                                pnt = Card.MOST_USELESS;
                            else if ((c1.isHazardStop || c1.isHazardSpeedLimit) && enemyTable.hasRightOfWay)
                            {
                                pnt = Card.MOST_USELESS;
                            }
                            else if (c1.isHazardSpeedLimit && enemyTable.Distance >= 950)
                                pnt = Card.MOST_USELESS;
                        }
                        else if (c1.isRemedy)
                        {
                            if (c1.isRemedyRepair && (table.hasDrivingAce || getCardByType(Card.CardType.SAFETY_CARD_DRIVING_ACE) != -1))
                                pnt = Card.MOST_USELESS;
                            else if (c1.isRemedySpareTire && (table.hasPunctureProof || getCardByType(Card.CardType.SAFETY_CARD_PUNCTURE_PROOF) != -1))
                                pnt = Card.MOST_USELESS;
                            else if (c1.isRemedyGasoline && (table.hasExtraTank || getCardByType(Card.CardType.SAFETY_CARD_EXTRA_TANK) != -1))
                                pnt = Card.MOST_USELESS;
                            else if ((c1.isRemedyRoll || c1.isRemedyEndOfLimit) && (table.hasRightOfWay || getCardByType(Card.CardType.SAFETY_CARD_RIGHT_OF_WAY) != -1))
                                pnt = Card.MOST_USELESS;
                        }

                        // Stores the score on the card itself; the duplicate pass below adds to it
                        // and the final pass compares it.
                        c1.Useless = pnt;

                        if (MostUselessIndex == -1)
                        {
                            // Seeds the maximum with the first occupied slot's score before the
                            // duplicate bonus is added.
                            MostUselessIndex = i; MostUseless = c1.Useless;
                        }
                    }
                }
                // Each card gets the bonus once for every later card of its type, so three of a
                // type in slots 0, 2 and 5 get +20, +10 and +0, and the earliest copy ranks as
                // most useless.
                for (int i = 0; i < hand.Length; i++)
                {
                    Card c1 = hand[i];
                    if (c1 == null)
                        continue;
                    for (int j = i + 1; j < hand.Length; j++)
                    {
                        Card c2 = hand[j];
                        if (c2 == null)
                            continue;
                        if (c1.Type == c2.Type)
                            c1.Useless += USELESS_ADD_POINT_FOR_REPEATING_CARDS;
                    }
                }

                for (int i = 0; i < hand.Length; i++)
                {
                    Card c1 = hand[i];
                    // Strictly greater, so on a tie the earlier slot is kept.
                    if (c1 != null && c1.Useless > MostUseless)
                    {
                        MostUseless = c1.Useless;
                        MostUselessIndex = i;
                    }
                }
                return MostUselessIndex;
            }
        }

        /// <summary>
        /// Picks and removes this turn's card, or returns null when nothing is playable. A safety
        /// that isGoodToUseSafety approves comes first. A distance card that lands exactly on
        /// MaxScore is played at once. When both a move and an attack are possible, a random roll
        /// above PrcBtwAttackAndGo picks the move and any other roll picks the attack.
        /// </summary>
        public Card MyTurn
        {
            get
            {
                int i = SafetyCard;
                if (i != -1)
                    return removeCard(i);
                int moveIndex = MoveCard;
                int attackIndex = AttackCard;
                if (moveIndex != -1)
                {
                    Card c = hand[moveIndex];
                    if (c.isDistance && (table.Distance + c.Distance == game.MaxScore))
                        return removeCard(moveIndex);
                    if (attackIndex != -1)
                    {
                        if (Rnd.Next(100) > pgStrategy.PrcBtwAttackAndGo)
                            return removeCard(moveIndex);
                        return removeCard(attackIndex);
                    }
                    return removeCard(moveIndex);
                }
                if (attackIndex != -1)
                    return removeCard(attackIndex);
                return null;
            }
        }
        /// <summary>
        /// Returns the slot of the longest distance card the table accepts, or -1; on equal
        /// distances the first slot wins because the test is strictly greater.
        /// </summary>
        public int BestMoveCard
        {
            get
            {
                int moveIndex = -1;
                int dist = 0;
                for (int j = 0; j < hand.Length; j++)
                {
                    Card c1 = hand[j];
                    if (c1 != null && c1.isDistance && c1.Distance > dist && table.canApplyDistanceCard(c1))
                    {
                        dist = c1.Distance;
                        moveIndex = j;
                    }
                }
                return moveIndex;
            }
        }
        /// <summary>
        /// Returns the slot of a card that lets the player go on, or -1. Under a speed limit with
        /// Distance below 950, an End of Limit in hand is chosen; if a distance card could also be
        /// played, a roll above PrcEndLimitAndGo picks the distance card instead. Otherwise it
        /// falls back to the best distance card, then to a card of the type the table is asking
        /// for.
        /// </summary>
        public int MoveCard
        {
            get
            {
                int endOfLimitIndex = getCardByType(Card.CardType.REMEDY_CARD_END_OF_LIMIT);
                int moveIndex = BestMoveCard;

                // if current limited and deal end of limit
                if (table.SpeedLimited && table.Distance < 950)
                {
                    if (endOfLimitIndex != -1)
                    {
                        if (table.canMove && moveIndex != -1)
                        {
                            if (Rnd.Next(100) > pgStrategy.PrcEndLimitAndGo)
                                return moveIndex;
                            return endOfLimitIndex;
                        }
                        return endOfLimitIndex;
                    }
                }
                if (table.canMove && moveIndex != -1)
                    return moveIndex;

                // deal a dezired card 
                return getCardByType(table.MoveDeziredCard);
            }
        }
        /// <summary>
        /// Decides whether to lay a safety now. It says yes when the safety answers the hazard in
        /// play, when Right of Way is held and the table is empty, faces a speed limit, faces a
        /// hazard whose remedy is in hand, or is waiting for a Roll, on some random rolls for Right
        /// of Way, when either side has passed 700, or when the deck is empty.
        /// </summary>
        private bool isGoodToUseSafety(Card c)
        {
            // With no battle card only Right of Way is approved here.
            if (table.BattleCard == null)
            {
                if (c.isSafetyRightOfWay)
                    return true;
            }
            else if (table.BattleCard.isHazard && !table.isInvalidBattleCard)
            {
                Card.CardType safetyA = Card.GetSafetyForAccident(table.BattleCard.Type);
                if (safetyA == c.Type)
                    return true;
                if (c.isSafetyRightOfWay)
                {
                    if (table.BattleCard.isHazardSpeedLimit)
                        return true;
                    Card.CardType rrA = Card.GetRemedyForAccident(table.BattleCard.Type);
                    if (getCardByType(rrA) != -1)
                        return true;
                }
            }
            if (table.MoveDeziredCard == Card.CardType.REMEDY_CARD_ROLL)
            {
                if (c.isSafetyRightOfWay)
                    return true;
            }
            // Being lazy...
            if (c.isSafetyRightOfWay && Rnd.Next(100) > 70)
                return true;
            // if my table or opponent is about to win
            if ((enemyTable.Distance > MAX_DISTANCE_TO_AUTO_SAFETY) ||
                (table.Distance > MAX_DISTANCE_TO_AUTO_SAFETY))
                return true;
            // Last chance to save the deck
            if (table.Game.Deck.isEmpty)
                return true;

            return false;
        }
        /// <summary>
        /// Returns the first slot whose safety is approved, or -1, so when several qualify the
        /// earlier slot is played.
        /// </summary>
        private int SafetyCard
        {
            get
            {
                for (int i = 0; i < hand.Length; i++)
                {
                    Card c = hand[i];
                    if (c != null && c.isSafety && isGoodToUseSafety(c))
                        return i;
                }
                return -1;
            }
        }

        /// <summary>
        /// Keeps only the given types that the hand holds, in their given order. The index is
        /// decremented after RemoveAt because the following entry shifts into the freed position.
        /// </summary>
        public Card.CardType[] removeUseless(Card.CardType[] types)
        {
            System.Collections.ArrayList validType = new System.Collections.ArrayList(types);
            for (int i = 0; i < validType.Count; i++)
            {
                Card.CardType ct = (Card.CardType)validType[i];
                int index = getCardByType(ct);
                if (index == -1)
                    validType.RemoveAt(i--);
            }
            Card.CardType[] ret = new Card.CardType[validType.Count];
            for (int i = 0; i < validType.Count; i++)
            {
                ret[i] = (Card.CardType)validType[i];
            }
            return ret;
        }
        /// <summary>
        /// Returns the slot of the hazard to play on the opponent, or -1. Each playable hazard's
        /// weight is halved when the opponent cannot counter with its safety, because the player
        /// holds it or memory says none remain; otherwise a weight of 80 or less grows by a
        /// quarter, so 80 becomes 100. The lowest resulting value is chosen.
        /// </summary>
        public int AttackCard
        {
            get
            {
                Card canApplyCard = null;
                foreach (Card c in hand)
                {
                    if (c != null && c.isHazard && enemyTable.canApplyHazardCard(c))
                    {
                        c.Useless = Memory.Weight(table, enemyTable, c.Type, pgStrategy.AWeight, pgStrategy.RWeight);

                        Card.CardType safety = Card.GetSafetyForAccident(c.Type);
                        if (getCardByType(safety) != -1 || !Memory.isSafetyRemain(safety))
                            c.Useless /= 2;
                        else if (c.Useless <= 80)
                            c.Useless = (int)(1.25 * c.Useless);
                        // Don't end on a 50 km
                        if (c.isHazardSpeedLimit && enemyTable.Distance >= 950)
                            c.Useless = Card.MOST_USELESS;
                        else
                        {
                            // if current battle card is bad than my card use the bad card
                            if (!c.isHazardSpeedLimit && enemyTable.BattleCard != null && enemyTable.BattleCard.isHazard && !enemyTable.isInvalidBattleCard)
                            {
                                int weight = Memory.Weight(table, enemyTable, enemyTable.BattleCard.Type, pgStrategy.AWeight, pgStrategy.RWeight);
                                if (c.Useless > weight || Math.Abs(c.Useless - weight) < 100 || c.Type == enemyTable.BattleCard.Type)
                                {
                                    continue;
                                }
                                else
                                {
                                    table.Game.handleHazardOnHazard(c.Useless, weight);
                                }
                            }
                            if (canApplyCard == null || c.Useless < canApplyCard.Useless)
                                canApplyCard = c;
                        }
                    }
                }
                if (canApplyCard != null)
                    return getCardByType(canApplyCard.Type);
                return -1;
            }
        }

        /// <summary>
        /// Linear scan returning the first slot holding the type, or -1; most of the other
        /// heuristics use it to test whether a type is in hand.
        /// </summary>
        public int getCardByType(Card.CardType type)
        {
            for (int i = 0; i < this.hand.Length; i++)
            {
                Card c = this.hand[i];
                if (c != null && c.Type == type)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Empties the slot without compacting, leaving a gap that RearangeHand or prepareTurn
        /// closes later.
        /// </summary>
        public Card removeCard(int i)
        {
            Card ret = this.hand[i];
            this.hand[i] = null;
            return ret;
        }

        public enum CardDecision { CARD_DECISION_NONE, CARD_DECISION_DROP, CARD_DECISION_DISTANCE, CARD_DECISION_ATTACK, CARD_DECISION_REMEDY, CARD_DECISION_SAFETY };

        /// <summary>
        /// Classifies a slot for play: out-of-range or empty gives NONE, the drop flag gives DROP,
        /// and otherwise distance, hazard and remedy cards are DISTANCE, ATTACK or REMEDY only when
        /// their table accepts them, else DROP. A safety always counts as SAFETY.
        /// </summary>
        public CardDecision AvailableDecision(int i)
        {
            if (i < 0 || i >= hand.Length)
                return CardDecision.CARD_DECISION_NONE;

            Card c = hand[i];
            if (c == null)
                return CardDecision.CARD_DECISION_NONE;

            if (dropCard)
                return CardDecision.CARD_DECISION_DROP;

            if (c.isDistance)
            {
                // A distance card needs both that the table can move and that it accepts this
                // card.
                if (this.table.canMove && table.canApplyDistanceCard(c))
                    return CardDecision.CARD_DECISION_DISTANCE;
                return CardDecision.CARD_DECISION_DROP;
            }
            else if (c.isHazard)
            {
                if (enemyTable.canApplyHazardCard(c))
                    return CardDecision.CARD_DECISION_ATTACK;
                return CardDecision.CARD_DECISION_DROP;
            }
            else if (c.isRemedy)
            {
                if (table.canApplyRemedyCard(c))
                    return CardDecision.CARD_DECISION_REMEDY;
                return CardDecision.CARD_DECISION_DROP;
            }
            else if (c.isSafety)
                return CardDecision.CARD_DECISION_SAFETY;
            else
                return CardDecision.CARD_DECISION_DROP;
        }
        /// <summary>
        /// Compacts first so the drawn card lands right after the cards held, then notifies
        /// listeners. A null draw is ignored by addHand.
        /// </summary>
        public void prepareTurn(Deck deck)
        {
            this.RearangeHand();
            this.addHand(deck.getFirst());
            this.Update();
        }
        //Rearange
        public Card takeCard(int index)
        {
            Card ret = removeCard(index);
            this.RearangeHand();
            return ret;
        }

        /// <summary>
        /// Returns the slot of the safety that answers the given hazard, or -1 when none is held.
        /// </summary>
        public int isCoupFourre(Card.CardType attackType)
        {
            return getCardByType(Card.GetSafetyForAccident(attackType));
        }
    }
}
