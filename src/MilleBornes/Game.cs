/*
 * Runs rounds of a Mille Bornes card game for two, three or four seats that share two tables, one
 * per team. A round starts with NewGame or ContinueGame, which rebuild the deck and hands through
 * Prepare and then call NextTurn. NextTurn picks the next seat that holds cards. For a human seat
 * it raises BeginHumanTurn and waits for HumanTurn. For a computer seat it runs ComputerTurn,
 * which plays and calls NextTurn again, so computer turns chain until a human seat or the round
 * end. Every hazard passes through NextTurn so opponents may answer with a coup fourre, and at
 * round end TurnScore objects score both tables into running totals.
 */
using System;
using System.IO;

namespace MilleBornes
{
	/// <summary>
	/// Contains the logic of the game.
	/// </summary>
	public class Game
	{
		public delegate void EndHumanTurnHandler();
		public delegate void BeginHumanTurnHandler();
		public delegate void BeginGameHandler();
		/// <summary>
		/// Handlers return a bool, but EndOfGame ignores the result.
		/// </summary>
		public delegate bool EndGameHandler();
		public delegate void UpdateGameHandler();
		public delegate void AnimateCoupFourreHandler();
		public delegate void AnimateDecisionHandler(Player p, Card c, Player.CardDecision decision);
		public delegate void SaveWinStatisticsHandler(int humanScore, int compScore);
		public delegate void HazardOnHazardHandler(int newHazardUseless, int oldHazardUseless);

		
		/// <summary>
		/// The numeric value of each rule is its seat count; the code casts it to int for loop
		/// bounds and seat wrapping.
		/// </summary>
		public enum GameRule { GAME_RULE_4_PLAYERS = 4, 
								GAME_RULE_3_PLAYERS = 3,
								GAME_RULE_2_PLAYERS = 2 };

		/// <summary>
		/// applyDifficulty treats any value below DIFFICULTY_AVERAGE, that is NORMAL and EASY, as
		/// random strategies, while AVERAGE gives every seat the attacker strategy.
		/// </summary>
		public enum GameDifficulty { DIFFICULTY_NORMAL = 0, 
										DIFFICULTY_EASY = 1, 
										DIFFICULTY_AVERAGE = 2 };
		
		/// <summary>
		/// Scores one table for a round: table is the side being scored, and enemyTable is read
		/// only for the shut-out bonus. With temporary set, Score leaves out the four end-of-round
		/// bonuses, giving a running figure during play.
		/// </summary>
		public class TurnScore
		{
			private Table table;
			private Table enemyTable;
			private Deck deck;
			private int maxScore;
			private bool temporary;

			public TurnScore(Table table, Table enemyTable, Deck deck, int maxScore, bool temporary)
			{
				this.deck = deck;
				this.table = table;
				this.enemyTable = enemyTable;
				this.maxScore = maxScore;
				this.temporary = temporary;
			}
			
			public int Miles
			{
				get
				{
					return table.Distance;
				}
			}
			/// <summary>
			/// Bonus for reaching the round target or beyond, e.g. 1000 miles with maxScore 1000
			/// gives 400.
			/// </summary>
			public int CompleteTurn
			{
				get
				{
					if (table.Distance < maxScore)
						return 0;
					return 400;
				}
			}
			public int SafetiesCount
			{
				get
				{
					return (table.hasDrivingAce ? 1 : 0) +
							(table.hasExtraTank ? 1 : 0) +
							(table.hasPunctureProof ? 1 : 0) +
							(table.hasRightOfWay ? 1 : 0);
				}
			}
			public int Safeties
			{
				get
				{
					return SafetiesCount * 100;
				}
			}
			/// <summary>
			/// An extra 300 on top of the 100 each from Safeties when all four are held, so a full
			/// set is worth 700.
			/// </summary>
			public int AllSafeties
			{
				get
				{
					if (SafetiesCount == 4)
						return 300;
					return 0;
				}
			}
			public int CoupFourre
			{
				get
				{
					return table.CoupFourre * 300;
				}
			}
			/// <summary>
			/// Paid when the target is reached after the draw pile has run out.
			/// </summary>
			public int DelayedAction
			{
				get
				{
					if (table.Distance >= maxScore && deck.isEmpty)
						return 300;
					return 0;
				}
			}
			public int SafeTrip
			{
				get
				{
					// Awarded only if the trip was completed without playing any 200-mile card.
					if (table.Distance >= maxScore && table.Distance200Uses == 0)
						return 300;
					return 0;
				}
			}
			public int ShutOut
			{
				get
				{
					if (table.Distance >= maxScore && enemyTable.Distance == 0)
						return 500;
					return 0;
				}
			}
			/// <summary>
			/// Worked example: 1000 miles at target 1000, two safeties, enemy at 0 miles, deck not
			/// empty, no 200s gives 1000 + 200 + 0 + 0 + 500 + 400 + 0 + 300 = 2400 final, or 1200
			/// when temporary.
			/// </summary>
			public int Score
			{
				get { 
					return Miles + Safeties + AllSafeties + CoupFourre + 
						(temporary? 0 : ShutOut + CompleteTurn + DelayedAction + SafeTrip); 
					}
				}
		};
	
		// Private Members
		private Deck deck;
		private Table tableOne;
		private Table tableTwo;
		private Card dropCard;
		/// <summary>
		/// Incremented by every Clear and never reset, so each round opens one seat later than the
		/// previous one.
		/// </summary>
		private int queryTurn;
		private int turnNumber;
		/// <summary>
		/// 1-based seat of the current player once NextTurn has run; Prepare leaves it one seat
		/// behind the opener.
		/// </summary>
		private int turnPlayer;
		private int totalCScore;
		private int totalHScore;
		/// <summary>
		/// Counts seats passed over in a row because their hand was empty; the round ends once it
		/// reaches the player count.
		/// </summary>
		private int emptyHands;
		private Player[] players;
		private int gameMaxScore = 5000;
		/// <summary>
		/// Distance either table must reach to end a round; gameMaxScore is the accumulated total
		/// that ends the match.
		/// </summary>
		private int maxScore = 1000;
		private int extScore = 700;
		private bool gameStarted;
		private Game.GameRule gameRule = Game.GameRule.GAME_RULE_2_PLAYERS;
		private bool isHumanTurn = true;

		private Game.GameDifficulty difficulty;
		
		private TurnScore turnCScore = null;
		private TurnScore turnHScore = null;
	
		// Public Members
		public Game(Game.GameRule gameRule, Game.GameDifficulty difficulty, int gameMaxScore)
		{
			this.difficulty = difficulty;
			this.gameMaxScore = gameMaxScore;
			tableOne = new Table(this);
			tableTwo = new Table(this);
			this.gameRule = gameRule;
			// Seats alternate between the two table pairings so teammates share a table; the human
			// is always at index 0 and is built with tableOne first.
			if (gameRule == GameRule.GAME_RULE_4_PLAYERS)
			{
				players = new Player [] {
					new Player (this, 1, 1, "PLAYER1", true /* humanPlayer */, tableOne, tableTwo),
					new Player (this, 2, 2, "PLAYER2", false, tableTwo, tableOne),
					new Player (this, 3, 1, "PLAYER3", false, tableOne, tableTwo),
					new Player (this, 4, 2, "PLAYER4", false, tableTwo, tableOne),
				};
				extScore = 0;
			}
			else if (gameRule == GameRule.GAME_RULE_3_PLAYERS)
			{
				// In three-player play the two computer seats get the same second number and the
				// same table pair, so they play as one side against the human.
				players = new Player [] {
					new Player (this, 1, 1, "PLAYER3", true /* humanPlayer */, tableOne, tableTwo),
					new Player (this, 2, 2, "PLAYER2", false, tableTwo, tableOne),
					new Player (this, 4, 2, "PLAYER4", false, tableTwo, tableOne),
				};
				extScore = 700;
			}
			else
			{
				players = new Player [] {
					new Player (this, 1, 1, "PLAYER1", true /* humanPlayer */, tableOne, tableTwo),
					new Player (this, 2, 2, "PLAYER2", false, tableTwo, tableOne),
				};
				extScore = 700;
			}
		}
		public bool GameStarted
		{
			get
			{
				return gameStarted;
			}
		}
		public Game.GameRule Rule
		{
			get { return gameRule; }
			set { gameRule = value; }
		}
		public int GameMaxScore
		{
			get { return gameMaxScore; }
		}
		public int MaxScore
		{
			get { return maxScore; }
			set { maxScore = value; }
		}
		public int ExtScore
		{
			get { return extScore; }
			set { extScore = value; }
		}
		/// <summary>
		/// Resets per-round state without touching tables or players; it also marks the game
		/// started and advances queryTurn.
		/// </summary>
		public void Clear()
		{
			gameStarted = true;
			deck = new Deck(gameRule);
			turnNumber = 0;
			turnPlayer = 0;
			dropCard = null;
			emptyHands = 0;
			queryTurn++;
			turnCScore = null;
			turnHScore = null;
		}
		public Player this[int pos]
		{
			get
			{
				return players[pos];
			}
		}
		public System.Collections.IEnumerator GetEnumerator()
		{
			return players.GetEnumerator();
		}
		/// <summary>
		/// Resets both tables and every player, then assigns strategies according to the current
		/// difficulty.
		/// </summary>
		public void ClearPlayers()
		{
			Clear();
			tableOne.Clear();
			tableTwo.Clear();
			for (int i=0; i<players.Length; i++)
				players[i].Clear();
			if (difficulty == GameDifficulty.DIFFICULTY_AVERAGE)
			{
				for (int i=0; i<players.Length; i++)
					players[i].assignStrategy(PlayerGameStrategy.PGSAttacker);
			}
			else
			{
				// assign random strategies
				for (int i = 0; i < players.Length; i++)
				{
					// Only teammates are compared: player j is re-rolled until its strategy name
					// differs from teammate i's, so opponents may share a strategy, and a seat
					// with no teammate is never re-rolled here.
					for (int j = 0; j < players.Length; j++)
					{
						if (i != j && players[i].Team == players[j].Team)
						{
							while (players[i].Strategy.Name.Equals(players[j].Strategy.Name))
								players[j].assignStrategy(PlayerGameStrategy.RandomStrategy);
						}
					}
				}
			}
		}
		/// <summary>
		/// Must run before each round: it clears everything through ClearPlayers, then deals six
		/// cards to each seat from the new deck.
		/// </summary>
		public void Prepare()
		{
			ClearPlayers();
			// init all player's hands
			for (int i=0; i<players.Length; i++)
			{
				for (int j=0; j<6/*CARDS_PER_PLAYER*/; j++)
					players[i].addHand(deck.getFirst());
				players[i].SelectedCard = 0;
			}
			// NextTurn adds one before the first turn, so the round opens at seat queryTurn, e.g.
			// 1 in the first round, 2 in the second, and back to 1 after the last seat.
			turnPlayer = (queryTurn - 1) % (int)gameRule;
		}
		public event BeginGameHandler BeginGame;
		public event EndGameHandler EndGame;
		public event UpdateGameHandler UpdateGame;
		public event AnimateDecisionHandler AnimateDecision;
		public event AnimateCoupFourreHandler AnimateCoupFourre;
		public event BeginHumanTurnHandler BeginHumanTurn;
		public event EndHumanTurnHandler EndHumanTurn;
		public event SaveWinStatisticsHandler SaveWinStatistics;
		public event HazardOnHazardHandler HazardOnHazard;


		/// <summary>
		/// Starts a match: totals go back to zero, BeginGame fires, and the first turn is taken.
		/// </summary>
		public void NewGame()
		{
			Prepare();
			totalCScore = 0;
			totalHScore = 0;
			if (BeginGame != null)
				BeginGame();
			NextTurn();
		}
		/// <summary>
		/// Starts the next round of the same match and keeps the accumulated totals.
		/// </summary>
		public void ContinueGame()
		{
			Prepare();
			NextTurn();
		}
		
		public int TotalCompScore
		{
			get { return totalCScore; }
			set { totalCScore = value; }
		}
		public int TotalHumanScore
		{
			get { return totalHScore; }
			set { totalHScore = value; }
		}
		public Deck Deck
		{
			get { return deck; }
		}
		public Card DropCard
		{
			get { return dropCard; }
		}
		public int TurnPlayer
		{
			get { return turnPlayer; }
		}
		public Table TableOne
		{
			get { return tableOne; }
		}
		public Table TableTwo
		{
			get { return tableTwo; }
		}

		/// <summary>
		/// Lets every other seat record a card that has become visible; the loop bound is the seat
		/// count from gameRule.
		/// </summary>
		private void AddCardToAllMemory(Player player, Card c)
		{
			for (int i = 0; i < (int)gameRule; i++)
			{
				Player p = this[i];
				if (p == player)
					continue;

				p.Memory.Memory(c);
			}
		}

		/// <summary>
		/// MyTurn yields the card to play, or null when the computer must discard instead.
		/// </summary>
		public void ComputerTurn(Player player)
		{
			Card.CardType dealtHazard = Card.CardType.NOTHING;
			
			Card card = player.MyTurn;
			if (card != null)
			{
				AddCardToAllMemory(player, card);

				// Hazards land on the enemy table, and their type is passed to NextTurn so an
				// opponent can answer with a coup fourre; every other card goes on the player's
				// own table.
				if (card.isHazard)
				{
					AnimateDecision(player, card, Player.CardDecision.CARD_DECISION_ATTACK);

					player.EnemyTable.applyCard(card);
					dealtHazard = card.Type;
				}
				else // not hazard
				{
					if (card.isRemedy)
					{
						AnimateDecision(player, card, Player.CardDecision.CARD_DECISION_REMEDY);
					}
					else if (card.isSafety)
					{
						AnimateDecision(player, card, Player.CardDecision.CARD_DECISION_SAFETY);
					}
					else if (card.isDistance)
					{
						AnimateDecision(player, card, Player.CardDecision.CARD_DECISION_DISTANCE);
					}
					player.Table.applyCard(card);
				}
				player.History.eventDecide(turnNumber, card);
				
				// A safety earns a draw and another play: the method recurses on the same player
				// unless the hand is empty after drawing.
				if (!card.isSafety)
				{
					NextTurn(dealtHazard);
					return;
				}
				
				player.addHand(Deck.getFirst());
				if (player.IsEmptyHand)
				{
					this.NextTurn();
					return;
				}
				this.ComputerTurn(player);
			}
			else // drop a card
			{
				// If discardOneFromHand yields null, nothing is recorded, but the turn still
				// passes.
				Card c = player.discardOneFromHand();
				
				if (c != null)
				{
					AddCardToAllMemory(player, c);

					AnimateDecision(player, c, Player.CardDecision.CARD_DECISION_DROP);
					dropCard = c;
					player.History.eventDiscard(turnNumber, dropCard);
				}
				NextTurn();
			}
		}
		
		/// <summary>
		/// Called by the interface when the human acts; a NONE decision does nothing and the turn
		/// stays with the human.
		/// </summary>
		public void HumanTurn(Player player)
		{
			Card.CardType dealtHazard = Card.CardType.NOTHING;
			Player.CardDecision decision = player.SelectedCardAvailableDecision;
			if (decision != Player.CardDecision.CARD_DECISION_NONE)
			{
				Card card = player.takeCard(player.SelectedCard);
				AddCardToAllMemory(player, card);

				if (decision != Player.CardDecision.CARD_DECISION_DROP)
				{
					AnimateDecision(player, card, decision);
					
					if (card.isHazard)
					{
						player.EnemyTable.applyCard(card);
						dealtHazard = card.Type;
					}
					else
						player.Table.applyCard(card);
				}
				else
				{
					player.IsDropCard = false;
					AnimateDecision(player, card, Player.CardDecision.CARD_DECISION_DROP);
					dropCard = card;
				}
				
				if (null == card || decision == Player.CardDecision.CARD_DECISION_DROP || !card.isSafety)
				{
					NextTurn(dealtHazard);
					return;
				}
				
				// After a safety the human draws and keeps the turn, so NextTurn is called only
				// when the hand is empty; the refresh lets the interface offer the extra play.
				if (card.isSafety)
				{
					player.RearangeHand();
					player.addHand(Deck.getFirst());
					player.Update();
					UpdateGame();

					if (player.IsEmptyHand)
						this.NextTurn(dealtHazard);
				}
			}
		}
		public bool IsHumanTurn
		{
			get { return isHumanTurn; }
			set { isHumanTurn = value; }
		}

		public GameDifficulty Difficulty
		{
			get { return difficulty; }
			set { difficulty = value; }
		}

		/// <summary>
		/// Changes strategies mid-game; unlike ClearPlayers, it first gives every seat a random
		/// strategy and then re-rolls teammates whose strategy matches.
		/// </summary>
		public void applyDifficulty(Game.GameDifficulty difficulty)
		{
			if (difficulty < Game.GameDifficulty.DIFFICULTY_AVERAGE)
			{
				// assign random strategies
				for (int i = 0; i < players.Length; i++)
				{
					players[i].assignStrategy(PlayerGameStrategy.RandomStrategy);
					for (int j = 0; j < players.Length; j++)
					{
						if (i != j && players[i].Team == players[j].Team)
						{
							while (players[i].Strategy.Name.Equals(players[j].Strategy.Name))
								players[j].assignStrategy(PlayerGameStrategy.RandomStrategy);
						}
					}
				}
			}
			else
				for (int i=0; i<players.Length; i++)
					players[i].assignStrategy(PlayerGameStrategy.PGSAttacker);
			this.difficulty = difficulty;
		}

		public void NextTurn()
		{
			NextTurn(Card.CardType.NOTHING);
		}

		/// <summary>
		/// Advances play after any action; attackType is the hazard just dealt, or NOTHING.
		/// </summary>
		public void NextTurn(Card.CardType attackType)
		{
			bool doIt = true;
			
			// The round ends as soon as either table reaches maxScore, before any further turn.
			if (tableOne.Distance >= maxScore || TableTwo.Distance >= maxScore)
			{
				EndOfGame();
				return;
			}
			turnNumber++;
			
			// Coup fourre scan: the seats after the attacker are checked in play order, wrapping
			// past the last seat, e.g. with four seats and the attacker at seat 3 the order is 4,
			// 1, 2. The first opponent with cards whose isCoupFourre gives an index plays that
			// card.
			if (attackType != Card.CardType.NOTHING)
			{
				Player privPlayer = players[turnPlayer-1];
				for (int next=1; next<(int)gameRule; next++)
				{
					int nextPlayer = turnPlayer + next;
					
					if (nextPlayer > (int)gameRule)
						nextPlayer -= (int)gameRule;
					
					Player p = players[nextPlayer-1];
					if (p.Team != privPlayer.Team)
					{
						if (!p.IsEmptyHand)
						{
							int coupFourre = p.isCoupFourre(attackType);
							if (coupFourre != -1)
							{
								Card return_c = p.takeCard(coupFourre);
								p.Table.applyCard(return_c, true);
								AddCardToAllMemory(p, return_c);
								AnimateCoupFourre();
								p.prepareTurn(Deck);
								// Setting turnPlayer to the seat before the responder makes the
								// seat loop below hand the turn to the responder.
								turnPlayer = nextPlayer-1;
								p.Table.CoupFourre++;
								p.History.eventCoupFourre(turnNumber, return_c);
								break;
							}
						}
					}
				}
			}

			// Seats with empty hands are skipped; if as many seats in a row are empty as there are
			// seats, no one can play and the round ends.
			emptyHands = 0;
			while (doIt)		
			{
				turnPlayer++;
				if (turnPlayer > (int)gameRule)
					turnPlayer = 1;
				if (players[turnPlayer-1].IsEmptyHand)
				{
					emptyHands++;
					if (emptyHands >= (int)gameRule)
					{
						EndOfGame();
						return;
					}
					doIt = true;
				}
				else
					doIt = false;
			}
			Player player = players[turnPlayer-1];
			player.prepareTurn(Deck);
			if (player.isHumanPlayer)
				UpdateGame();
			
			// A human turn returns here and waits for HumanTurn, while a computer turn runs at
			// once; EndHumanTurn fires only on the switch from a human seat to a computer seat.
			if (player.isHumanPlayer)
			{
				isHumanTurn = true;
				if (BeginHumanTurn != null)
					BeginHumanTurn();
			}
			else
			{
				if (isHumanTurn)
				{
					isHumanTurn = false;
					if (EndHumanTurn != null)
						EndHumanTurn();
				}
				ComputerTurn(player);
			}
		}
		
		/// <summary>
		/// Scores the round and reports win statistics once either running total reaches
		/// GameMaxScore, then signals EndGame whether or not the match is over.
		/// </summary>
		private void EndOfGame()
		{
			ComputeScore();
			if (TotalHumanScore >= GameMaxScore ||
				TotalCompScore >= GameMaxScore)
			{
				if (SaveWinStatistics != null)
					SaveWinStatistics(TotalHumanScore, TotalCompScore);
			}
			if (null != EndGame)
				EndGame();
		}
		public TurnScore TurnCompScore
		{
			get
			{
				return turnCScore;
			}
		}
		public TurnScore TurnHumanScore
		{
			get
			{
				return turnHScore;
			}
		}
		/// <summary>
		/// Builds a new running score on each read; tableTwo is the computer side and tableOne the
		/// human side, matching ComputeScore.
		/// </summary>
		public TurnScore TemporaryTurnCompScore
		{
			get
			{
				return new TurnScore (tableTwo, tableOne, deck, maxScore, true);
			}
		}
		public TurnScore TemporaryTurnHumanScore
		{
			get
			{
				return new TurnScore (tableOne, tableTwo, deck, maxScore, true);
			}
		}
		/// <summary>
		/// Adds the final scores, end-of-round bonuses included, to the totals; they stay in
		/// turnCScore and turnHScore until the next Clear.
		/// </summary>
		private void ComputeScore()
		{
			turnCScore = new TurnScore (tableTwo, tableOne, deck, maxScore, false);
			turnHScore = new TurnScore (tableOne, tableTwo, deck, maxScore, false);
			totalCScore += turnCScore.Score;
			totalHScore += turnHScore.Score;
		}
		
		/// <summary>
		/// Relays a hazard-on-hazard notice to HazardOnHazard subscribers, if any.
		/// </summary>
		internal void handleHazardOnHazard(int newHazardUseless, int oldHazardUseless)
		{
			if (HazardOnHazard != null)
				HazardOnHazard(newHazardUseless, oldHazardUseless);
		}

		/// <summary>
		/// Serializes through writeGame into an in-memory buffer with a 512-byte initial size; the
		/// writer is closed even if writeGame throws.
		/// </summary>
		public void SaveGame(String filepath)
		{
			MemoryStream mem = new MemoryStream(512);

			BinaryWriter w = new BinaryWriter(mem);
			try
			{
				writeGame(w);
			}
			finally
			{
				w.Close();
			}
		}
		private void writeGame(BinaryWriter w)
		{
		}
	}
}
