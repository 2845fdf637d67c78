/*
 * Checks the game rules directly on Game, Table, Deck and XMLConfig, without any form. Turn tests
 * attach handlers to the game's events before NewGame and drive play through HumanTurn or
 * ContinueGame. Table tests apply cards with applyCard and ask the canApply methods what would be
 * accepted. The scoring test shows that TurnScore's parts reflect the tables and deck at the
 * moment they are read, not when the score is built.
 */
using System.IO;
using System.Linq;
using System.Text;
using MilleBornes;
using PocketMilleBornes;
using Xunit;

namespace PocketMilleBornes.Tests
{
	/// <summary>
	/// The rules the jobs rest on: the deck, the table's card checks, coup fourre, the scoring and
	/// the strings files' reader.
	/// </summary>
	public class RuleTests
	{
		private static Card C(Card.CardType type)
		{
			return new Card(type);
		}

		/// <summary>
		/// NewGame is never called on this Game, so no cards are dealt and the table starts bare,
		/// as the first checks expect.
		/// </summary>
		private static Table NewTable()
		{
			return new Game(Game.GameRule.GAME_RULE_2_PLAYERS, Game.GameDifficulty.DIFFICULTY_NORMAL, 5000).TableOne;
		}

		[Fact]
		public void TheDeckHoldsOneHundredAndSixCardsWithFourPlayersElseOneHundredAndOne()
		{
			// The four-player deck holds 106 cards, 5 of them Stop hazards, and the three-player
			// deck holds 101.
			Deck four = new Deck(Game.GameRule.GAME_RULE_4_PLAYERS);
			Assert.Equal(106, four.Count);
			Assert.Equal(5, four.Cast<Card>().Count(c => c.isHazardStop));
			Assert.Equal(101, new Deck(Game.GameRule.GAME_RULE_3_PLAYERS).Count);
		}

		[Fact]
		public void DistanceNeedsARollStaysUnderTheLimitAndEndsExactlyOnAThousand()
		{
			Table t = NewTable();
			Card d50 = C(Card.CardType.DISTANCE_CARD_50), d75 = C(Card.CardType.DISTANCE_CARD_75), d200 = C(Card.CardType.DISTANCE_CARD_200);
			// A distance card is refused until a Roll is on the table.
			Assert.False(t.canApplyDistanceCard(d50));
			t.applyCard(C(Card.CardType.REMEDY_CARD_ROLL));
			Assert.True(t.canApplyDistanceCard(d75));
			// Under a speed limit a 75 is refused and a 50 accepted; End of Limit lifts the cap.
			t.applyCard(C(Card.CardType.HAZARD_CARD_SPEED_LIMIT));
			Assert.False(t.canApplyDistanceCard(d75));
			Assert.True(t.canApplyDistanceCard(d50));
			t.applyCard(C(Card.CardType.REMEDY_CARD_END_OF_LIMIT));
			Assert.True(t.canApplyDistanceCard(d75));
			// After two 200s a third is refused. Move then sets the distance to 950 whatever it
			// was: a 75 would pass 1000 and is refused, while a 50 lands exactly on 1000.
			t.applyCard(d200);
			t.applyCard(d200);
			Assert.False(t.canApplyDistanceCard(d200));
			t.Move(950 - t.Distance);
			Assert.False(t.canApplyDistanceCard(d75));
			Assert.True(t.canApplyDistanceCard(d50));
		}

		[Fact]
		public void HazardsLandOnlyWhereTheyMayAndEachRemedyAnswersItsOwn()
		{
			Table t = NewTable();
			Card stop = C(Card.CardType.HAZARD_CARD_STOP), accident = C(Card.CardType.HAZARD_CARD_ACCIDENT), roll = C(Card.CardType.REMEDY_CARD_ROLL);
			// Stop and Accident are refused on a table with no Roll, while a speed limit can land
			// at once.
			Assert.False(t.canApplyHazardCard(stop));
			Assert.False(t.canApplyHazardCard(accident));
			Assert.True(t.canApplyHazardCard(C(Card.CardType.HAZARD_CARD_SPEED_LIMIT)));
			t.applyCard(roll);
			Assert.True(t.canApplyHazardCard(stop));
			// After the Accident the table cannot move and a Stop is refused. Of the remedies only
			// Repair is accepted; Roll and Spare Tire are refused.
			t.applyCard(accident);
			Assert.False(t.canMove);
			Assert.False(t.canApplyHazardCard(stop));
			Assert.False(t.canApplyRemedyCard(roll));
			Assert.False(t.canApplyRemedyCard(C(Card.CardType.REMEDY_CARD_SPARE_TIRE)));
			Assert.True(t.canApplyRemedyCard(C(Card.CardType.REMEDY_CARD_REPAIR)));
			t.applyCard(C(Card.CardType.REMEDY_CARD_REPAIR));
			// Once repaired, the table wants a Roll again.
			Assert.Equal(Card.CardType.REMEDY_CARD_ROLL, t.MoveDeziredCard);
			Assert.True(t.canApplyRemedyCard(roll));

			// Right of Way lets the table move at once, and both a speed limit and a Roll are then
			// refused.
			t.applyCard(C(Card.CardType.SAFETY_CARD_RIGHT_OF_WAY));
			Assert.True(t.canMove);
			Assert.False(t.canApplyHazardCard(C(Card.CardType.HAZARD_CARD_SPEED_LIMIT)));
			Assert.False(t.canApplyRemedyCard(roll));
		}

		[Fact]
		public void AnAttackMetByItsSafetyIsACoupFourreAndTheTargetDrivesOn()
		{
			Game g = new Game(Game.GameRule.GAME_RULE_2_PLAYERS, Game.GameDifficulty.DIFFICULTY_EASY, 5000);
			int shown = 0;
			g.AnimateDecision += delegate { };
			g.UpdateGame += delegate { };
			// EndGame returns true, and shown counts coup fourre animations.
			g.EndGame += delegate { return true; };
			g.AnimateCoupFourre += delegate { shown++; };
			g.NewGame();
			Player human = g[0], computer = g[1];
			// The computer's table gets a Roll so the Accident can land. The Driving Ace planted
			// in slot 5 of the computer's hand answers it.
			g.TableTwo.applyCard(C(Card.CardType.REMEDY_CARD_ROLL));
			human.Hand[0] = C(Card.CardType.HAZARD_CARD_ACCIDENT);
			human.SelectedCard = 0;
			computer.Hand[5] = C(Card.CardType.SAFETY_CARD_DRIVING_ACE);
			// The human plays slot 0 and the computer's safety meets it. So the coup fourre is
			// shown once and scores 300 for the computer's turn, and TableTwo can move with its
			// battle card marked invalid.
			g.HumanTurn(human);
			Assert.Equal(1, shown);
			Assert.True(g.TableTwo.hasDrivingAce);
			Assert.True(g.TableTwo.isInvalidBattleCard);
			Assert.True(g.TableTwo.canMove);
			Assert.Equal(300, g.TemporaryTurnCompScore.CoupFourre);
			// TurnPlayer is expected back at 1 afterwards.
			Assert.Equal(1, g.TurnPlayer);
			// A later safety, played as usual, leaves the target driving.
			g.TableTwo.applyCard(C(Card.CardType.SAFETY_CARD_EXTRA_TANK));
			Assert.True(g.TableTwo.canMove);
		}

		[Fact]
		public void LateInARoundEmptyHandsArePassedOverUntilEveryHandIsEmpty()
		{
			Game g = new Game(Game.GameRule.GAME_RULE_2_PLAYERS, Game.GameDifficulty.DIFFICULTY_EASY, 5000);
			int humanTurns = 0, ends = 0;
			g.AnimateDecision += delegate { };
			g.UpdateGame += delegate { };
			g.BeginHumanTurn += delegate { humanTurns++; };
			g.EndGame += delegate { ends++; return true; };
			g.NewGame();
			while (g.Deck.getFirst() != null) ;
			Player human = g[0], computer = g[1];
			// The empty loop above drained the deck, so no hand is refilled. Each hand's seven
			// slots are cleared; the computer then keeps one safety and the human four 25s.
			System.Array.Clear(human.Hand, 0, 7);
			System.Array.Clear(computer.Hand, 0, 7);
			computer.Hand[0] = C(Card.CardType.SAFETY_CARD_RIGHT_OF_WAY);
			for (int i = 0; i < 4; i++)
				human.Hand[i] = C(Card.CardType.DISTANCE_CARD_25);
			humanTurns = 0;
			// Each HumanTurn discards one 25, and EndGame must not fire until the fourth, when
			// every hand is empty. Human turns begin only after the first three discards, so
			// humanTurns ends at 3.
			for (int left = 3; left >= 0; left--) {
				human.IsDropCard = true;
				g.HumanTurn(human);
				Assert.Equal(left == 0 ? 1 : 0, ends);
			}
			// The computer's last card was a safety: it drew nothing and passed the turn once.
			Assert.True(g.TableTwo.hasRightOfWay);
			Assert.Equal(3, humanTurns);
		}

		[Fact]
		public void EachRoundOpensAtTheNextSeatAndComesBackToTheFirst()
		{
			Game g = new Game(Game.GameRule.GAME_RULE_2_PLAYERS, Game.GameDifficulty.DIFFICULTY_EASY, 5000);
			var plays = FormDriver.Record(g);
			g.AnimateCoupFourre += delegate { };
			g.UpdateGame += delegate { };
			g.EndGame += delegate { return true; };
			// A round counts as opened by the computer when plays is non-empty right after NewGame
			// or ContinueGame, before any human input.
			bool[] computerOpened = new bool[4];
			g.NewGame();
			for (int round = 0; round < 4; round++) {
				if (round > 0)
					g.ContinueGame();
				computerOpened[round] = plays.Count > 0;
				plays.Clear();
			}
			// Openings alternate: the human opens rounds 1 and 3, the computer rounds 2 and 4.
			Assert.Equal(new[] { false, true, false, true }, computerOpened);
		}

		[Fact]
		public void AFinishedTripEarnsItsBonusesAndARunningScoreLeavesThemOut()
		{
			Game g = new Game(Game.GameRule.GAME_RULE_2_PLAYERS, Game.GameDifficulty.DIFFICULTY_NORMAL, 5000);
			// Clear empties the game first, then the four safeties are applied before the trip is
			// moved to 1000.
			g.Clear();
			Table t = g.TableOne, other = g.TableTwo;
			t.applyCard(C(Card.CardType.SAFETY_CARD_DRIVING_ACE));
			t.applyCard(C(Card.CardType.SAFETY_CARD_PUNCTURE_PROOF));
			t.applyCard(C(Card.CardType.SAFETY_CARD_EXTRA_TANK));
			t.applyCard(C(Card.CardType.SAFETY_CARD_RIGHT_OF_WAY));
			t.Move(1000);
			// Worked score: 1000 miles + 4 safeties at 100 (400) + all safeties 300 + complete
			// trip 400 + safe trip 300 + shut-out 500 = 2900, with DelayedAction 0 while the deck
			// still has cards.
			Game.TurnScore s = new Game.TurnScore(t, other, g.Deck, 1000, false);
			Assert.Equal(new[] { 1000, 400, 300, 400, 300, 500, 0 },
				new[] { s.Miles, s.Safeties, s.AllSafeties, s.CompleteTurn, s.SafeTrip, s.ShutOut, s.DelayedAction });
			Assert.Equal(2900, s.Score);
			// With the flag true, complete trip, safe trip and shut-out are left out: 2900 − 400 −
			// 300 − 500 = 1700.
			Assert.Equal(1700, new Game.TurnScore(t, other, g.Deck, 1000, true).Score);
			while (g.Deck.getFirst() != null) ;
			// Draining the deck after s was built still turns s.DelayedAction into 300, so the
			// parts are worked out when read.
			Assert.Equal(300, s.DelayedAction);

			// The other table, at 200 + 775 = 975 miles, earns no trip bonus. 25 more reaches 1000
			// and CompleteTurn becomes 400. SafeTrip stays 0 after its 200, and ShutOut stays 0
			// because t has miles.
			other.applyCard(C(Card.CardType.DISTANCE_CARD_200));
			other.Move(775);
			Game.TurnScore o = new Game.TurnScore(other, t, g.Deck, 1000, false);
			Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { o.CompleteTurn, o.SafeTrip, o.ShutOut, o.DelayedAction });
			other.Move(25);
			Assert.Equal(new[] { 400, 0, 0 }, new[] { o.CompleteTurn, o.SafeTrip, o.ShutOut });
		}

		private static Stream Xml(string text)
		{
			return new MemoryStream(Encoding.UTF8.GetBytes(text));
		}

		[Fact]
		public void XmlConfigReadsDataAndOptionsSavesOptionsAndRefusesARepeatedName()
		{
			// In C# source the data text is x, a backslash, then n, and it must come back
			// unchanged after the save and reload.
			XMLConfig c = new XMLConfig(Xml("<strings><data name=\"A\">x\\ny</data><option name=\"N\">12</option><option name=\"B\">abc</option></strings>"));
			Assert.Equal(12, c.getInt("N"));
			// A non-numeric option reads as 0, a missing one as the given default, and a missing
			// string as null.
			Assert.Equal(0, c.getInt("B"));
			Assert.Equal(7, c.getInt("missing", 7));
			Assert.Null(c.getString("missing"));
			// setOption changes N in memory; Save writes options and data to the stream, so the
			// reload sees 13 and the data text.
			c.setOption("N", 13);
			MemoryStream saved = new MemoryStream();
			c.Save(saved);
			XMLConfig back = new XMLConfig(new MemoryStream(saved.ToArray()));
			Assert.Equal(13, back.getInt("N"));
			Assert.Equal("x\\ny", back.getString("A"));
			// A name used twice is refused with ArgumentException while reading.
			Assert.Throws<System.ArgumentException>(() => new XMLConfig(Xml("<s><data name=\"A\">1</data><data name=\"A\">2</data></s>")));
			// After Clear, N is gone and the default is returned.
			c.Clear();
			Assert.Equal(5, c.getInt("N", 5));
		}
	}
}
