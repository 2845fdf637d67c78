/*
 * Runs each user job end to end against a real MainForm. FormDriver opens the form, clicks its
 * menu items, raises key and mouse events and reads private fields by reflection. The
 * SavedRegistry fixture puts the program's registry key back once the class has run. Settings
 * tests read back the values the form wrote under that key, and several open a second MainForm to
 * check that a setting survives a restart. Tests that open a modal dialog call WhenDialog first,
 * because ShowDialog blocks the triggering call until the timer's check closes the dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MilleBornes;
using PocketMilleBornes;
using Xunit;
using static PocketMilleBornes.Tests.FormDriver;

namespace PocketMilleBornes.Tests
{
	/// <summary>
	/// One test a job of JOBS.md, run through MainForm as a user starts it.
	/// </summary>
	public class JobTests : IClassFixture<SavedRegistry>
	{
		/// <summary>
		/// Counts the non-null slots of a hand, since an emptied slot holds null rather than being
		/// removed.
		/// </summary>
		private static int Cards(Player p)
		{
			return p.Hand.Count(c => c != null);
		}

		// Starts a 2-player game on Easy, Max Points 5000, with the human to play.
		private static MainForm StartEasyGame()
		{
			MainForm f = Start();
			// The options are clicked before miNewGame2 so that the new game is built with them.
			Click(f, "miDifficultyEasy");
			Click(f, "miMaxPoints5000");
			Click(f, "miNewGame2");
			return f;
		}

		[Fact]
		public void J01_FirstStartWritesDefaultsAndShowsEsperanto()
		{
			// Deleting the key makes this a first start, so the asserted values are the defaults
			// the form writes: Esperanto, 5000 points, difficulty 1 and animation speed 20.
			DeleteAppKey();
			MainForm f = Start();
			Assert.Equal("eo", AppValue("Locale"));
			Assert.Equal(5000, AppValue("MaxPoints"));
			Assert.Equal(1, AppValue("Difficulty"));
			Assert.Equal(20, AppValue("AnimSpeed"));
			Assert.Equal("Menuo", Item(f, "miMenu").Text);
			Assert.True(Item(f, "miEsperanto").Checked);
			Assert.False(Game(f).GameStarted);
		}

		[Theory]
		[InlineData("miNewGame2", 2)]
		[InlineData("miNewGame3", 3)]
		[InlineData("miNewGame4", 4)]
		[InlineData(null, 4)]
		public void J02_J03_J04_NewGameDealsSixAndTheOpeningSeatDrawsASeventh(string item, int seats)
		{
			MainForm f = Start();
			// A null item means no menu click: pressing Return on the fresh form is expected to
			// start a four-seat game.
			if (item == null)
				Key(f, Keys.Return);
			else
				Click(f, item);
			Game g = Game(f);
			// The cast relies on GameRule's values equalling the seat counts 2, 3 and 4.
			Assert.Equal((Game.GameRule)seats, g.Rule);
			Assert.Equal(1, g.TurnPlayer);
			// Seat 0 is expected to hold seven cards while TurnPlayer reads 1. Every other seat is
			// a computer holding six.
			Assert.Equal(7, Cards(g[0]));
			for (int i = 1; i < seats; i++) {
				Assert.Equal(6, Cards(g[i]));
				Assert.False(g[i].isHumanPlayer);
			}
			// With four seats, seats 0 and 2 share a team.
			if (seats == 4)
				Assert.Equal(g[0].Team, g[2].Team);
		}

		[Fact]
		public void J05_OnEasyKeysSelectTheSoftKeyPlaysAndUpDiscards()
		{
			MainForm f = StartEasyGame();
			Game g = Game(f);
			// Record is attached before the play so that the human's card and the computer's reply
			// land in plays in order.
			var plays = Record(g);
			// The card is planted in slot 2 so the result does not hang on the random deal, and
			// the key D3 selects that slot.
			Card roll = g[0].Hand[2] = new Card(Card.CardType.REMEDY_CARD_ROLL);
			Key(f, Keys.D3);
			Assert.Equal(Text("ACTION_REMEDY"), Item(f, "miAction").Text);
			// After the human's remedy, the computer answers within the same call. So plays[1] is
			// seat 1's card, and TurnPlayer is back at 1.
			Click(f, "miAction");
			Assert.Equal(Tuple.Create(g[0], roll, Player.CardDecision.CARD_DECISION_REMEDY), plays[0]);
			Assert.Equal(g[1], plays[1].Item1);
			Assert.Equal(1, g.TurnPlayer);

			plays.Clear();
			Card far = g[0].Hand[0] = new Card(Card.CardType.DISTANCE_CARD_200);
			Key(f, Keys.D1);
			// Left then Right brings the selection back to slot 0.
			Key(f, Keys.Left);
			Key(f, Keys.Right);
			Assert.Equal(0, g[0].SelectedCard);
			// Up turns the selected card into a discard, which the soft key labels as a drop.
			// Return plays it, and IsDropCard is cleared afterwards.
			Key(f, Keys.Up);
			Assert.Equal(Text("ACTION_DROP"), Item(f, "miAction").Text);
			Key(f, Keys.Return);
			Assert.Equal(Tuple.Create(g[0], far, Player.CardDecision.CARD_DECISION_DROP), plays[0]);
			Assert.False(g[0].IsDropCard);
		}

		[Fact]
		public void J05_J09_OnNormalOnlyATapOnTheMatchingSlotPlays()
		{
			MainForm f = Start();
			Click(f, "miDifficultyNormal");
			Click(f, "miNewGame2");
			Game g = Game(f);
			var plays = Record(g);
			Card roll = g[0].Hand[0] = new Card(Card.CardType.REMEDY_CARD_ROLL);
			// Tap adds one to each coordinate, so each tap lands just inside the top-left corner
			// of the named slot. The two hand taps, Return, the soft key and a tap on the
			// computer's battle slot must all leave plays empty and the soft key blank.
			Tap(f, Field<int>(f, "H_HAND_X"), Field<int>(f, "H_HAND_Y"));
			Tap(f, Field<int>(f, "H_HAND_X"), Field<int>(f, "H_HAND_Y"));
			Key(f, Keys.Return);
			Click(f, "miAction");
			Tap(f, Field<int>(f, "C_BATTLE_X"), Field<int>(f, "C_BATTLE_Y"));
			Assert.Empty(plays);
			Assert.Equal(" ", Item(f, "miAction").Text);

			// Only a tap on the human's own battle slot plays the selected remedy.
			Tap(f, Field<int>(f, "H_BATTLE_X"), Field<int>(f, "H_BATTLE_Y"));
			Assert.Equal(Tuple.Create(g[0], roll, Player.CardDecision.CARD_DECISION_REMEDY), plays[0]);

			plays.Clear();
			// The card is read after the remedy's turn, so it is whatever slot 0 then holds.
			// Tapping the drop zone discards it.
			Card kept = g[0].Hand[0];
			Tap(f, Field<int>(f, "DROP_ZONE_X"), Field<int>(f, "DROP_ZONE_Y"));
			Assert.Equal(Tuple.Create(g[0], kept, Player.CardDecision.CARD_DECISION_DROP), plays[0]);
		}

		[Fact]
		public void J06_AHandEndsInTheResultsAndNewTurnKeepsTheTotals()
		{
			MainForm f = StartEasyGame();
			Game g = Game(f);
			// Moving the human's table straight to 1000 miles finishes the trip. The hand then
			// ends after the human's next turn, here a discard by Up and Return.
			g.TableOne.Move(1000);
			string total = null, humanTitle = null, miles = null, computerTitle = null;
			// The dialog pages with Continue from the total, to the human team's page, to the
			// computer team's page; miNew then starts the next hand.
			WhenDialog<EndGameDialog>(d => {
				total = Field<Label>(d, "lHumanTotalScore").Text;
				Click(d, "miContinue");
				humanTitle = Field<Label>(d, "lTitle").Text;
				miles = Field<Label>(d, "lMiles").Text;
				Click(d, "miContinue");
				computerTitle = Field<Label>(d, "lTitle").Text;
				Click(d, "miNew");
			});
			Key(f, Keys.Up);
			Key(f, Keys.Return);
			// 1000 miles, trip complete 400, safe trip 300, shut-out 500
			Assert.Equal("2200", total);
			Assert.Equal(Text("LABEL_HUMAN_TEAM"), humanTitle);
			Assert.Equal("1000", miles);
			Assert.Equal(Text("LABEL_COMPUTER_TEAM"), computerTitle);
			// A new hand keeps the same Game and its running total of 2200. Only the table is
			// reset, and the new deal gives seat 0 seven cards again.
			Assert.Same(g, Game(f));
			Assert.Equal(2200, g.TotalHumanScore);
			Assert.Equal(0, g.TableOne.Distance);
			Assert.Equal(1, g.TurnPlayer);
			Assert.Equal(7, Cards(g[0]));
		}

		[Fact]
		public void J06_ReachingMaxPointsNamesTheWinnerCountsTheWinAndStartsANewGame()
		{
			MainForm f = StartEasyGame();
			Game g = Game(f);
			// The win counter may be absent, so null counts as zero.
			int wins = int.Parse((AppValue("HumanWin") ?? 0).ToString());
			// 4000 plus this hand's 2200 passes the 5000 limit. The results therefore name the
			// human as winner and offer a new game instead of a new turn.
			g.TotalHumanScore = 4000;
			g.TableOne.Move(1000);
			string result = null, button = null;
			WhenDialog<EndGameDialog>(d => {
				result = Field<Label>(d, "lResult").Text;
				button = Item(d, "miNew").Text;
				Click(d, "miNew");
			});
			Key(f, Keys.Up);
			Key(f, Keys.Return);
			Assert.Equal(Text("LABEL_HUMAN_WIN"), result);
			Assert.Equal(Text("MENU_NEW_GAME"), button);
			Assert.Equal(wins + 1, AppValue("HumanWin"));
			// A new game replaces the Game object, so its total starts again at 0.
			Assert.NotSame(g, Game(f));
			Assert.Equal(0, Game(f).TotalHumanScore);
		}

		[Fact]
		public void J07_StatisticsShowsTheSharesAndClearEmptiesThem()
		{
			// Seeding 3 human, 1 computer and 4 drawn games gives 8 in all. The first two shares
			// are of decided games: 3 of 4 is 75% and 1 of 4 is 25%. Draws are 4 of 8, or 50%.
			SetAppValue("HumanWin", 3);
			SetAppValue("CompWin", 1);
			SetAppValue("NobodyWin", 4);
			MainForm f = Start();
			string[] shown = null, cleared = null;
			WhenDialog<StatisticsDlg>(d => {
				string[] labels = { "lHumanWins", "lCompWins", "lNobodyWins", "lOverall" };
				shown = labels.Select(l => Field<Label>(d, l).Text).ToArray();
				// Clear is checked both on the open dialog and in the registry, where HumanWin
				// goes back to 0.
				Click(d, "miClearStats");
				cleared = labels.Select(l => Field<Label>(d, l).Text).ToArray();
				Click(d, "miOK");
			});
			Click(f, "miStatistiko");
			// The overall line divides by all 8 games: 3/8 is 37.5 and 1/8 is 12.5, shown as 37
			// and 12, so fractions are dropped rather than rounded.
			Assert.Equal(new[] { "3 (75%)", "1 (25%)", "4 (50%)", "37% / 12% / 50%" }, shown);
			Assert.Equal(new[] { "0 (0%)", "0 (0%)", "0 (0%)", "0% / 0% / 0%" }, cleared);
			Assert.Equal(0, AppValue("HumanWin"));
		}

		[Theory]
		[InlineData("miEsperanto", "eo")]
		[InlineData("miRussian", "ru")]
		[InlineData("miEnglish", "en")]
		[InlineData("miFrench", "fr")]
		public void J08_ALanguageRelabelsTheMenusAndIsKept(string item, string code)
		{
			MainForm f = Start();
			// Another language is chosen first so that clicking item always changes the language,
			// even when it was already current.
			Click(f, item == "miEsperanto" ? "miFrench" : "miEsperanto");
			string before = Item(f, "miOptions").Text;
			LocaleResource painted = null;
			// Keeping the locale seen by the last repaint lets Assert.Same check that the repaint
			// used the very locale object still current after the switch.
			f.Paint += delegate { painted = Locale.Current; };
			Click(f, item);
			// The window was repainted with the language loaded once, and still in force.
			Assert.Same(painted, Locale.Current);
			Assert.NotEqual(before, Item(f, "miOptions").Text);
			Assert.Equal(Text("MENU_OPTIONS"), Item(f, "miOptions").Text);
			Assert.Equal(code, AppValue("Locale"));
			// Each listed key must resolve, in the new language, to text that does not hold the
			// key wrapped in angle brackets.
			foreach (string key in StringKeys)
				Assert.DoesNotContain("<" + key + ">", Text(key));

			// A second MainForm reads the saved Locale value, so exactly one language item is
			// checked there and its menus already use that language.
			MainForm again = Start();
			Assert.True(Item(again, item).Checked);
			Assert.Equal(Text("MENU_EXIT"), Item(again, "miExit").Text);
			Assert.Equal(1, Field<Menu>(again, "miLanguage").MenuItems.Cast<MenuItem>().Count(m => m.Checked));
		}

		private static readonly string[] StringKeys = {
			"ACTION_ATTACK", "ACTION_DROP", "ACTION_MOVE", "ACTION_NONE", "ACTION_REMEDY", "ACTION_SAFETY",
			"DEFAULT_LOCALE_NAME", "LABEL_ABOUT", "LABEL_ALL_SAFETIES", "LABEL_COMPLETE_TRIP_BONUS", "LABEL_COMPUTER_TEAM",
			"LABEL_COMPUTER_TEAM_X", "LABEL_COMPUTER_WIN", "LABEL_COUP_FOURRE", "LABEL_DELAYED_ACTION",
			"LABEL_GAME_MAX_SCORE", "LABEL_HUMAN_TEAM", "LABEL_HUMAN_TEAM_X", "LABEL_HUMAN_WIN", "LABEL_MILES",
			"LABEL_NOBODY_WIN", "LABEL_SAFETIES", "LABEL_SAFE_TRIP", "LABEL_SHUT_OUT", "LABEL_STAT_COMP_WINS",
			"LABEL_STAT_HUMAN_WINS", "LABEL_STAT_NOBODY_WINS", "LABEL_STAT_OVERALL", "LABEL_TOTAL_SCORE",
			"LABEL_TURN_RESULTS", "MENU_ABOUT", "MENU_ABOUT_OK", "MENU_ACTION_EMPTY", "MENU_ANIMATION_SPEED",
			"MENU_ANIMATION_SPEED_FAST", "MENU_ANIMATION_SPEED_NORMAL", "MENU_ANIMATION_SPEED_SLOW", "MENU_CONTINUE",
			"MENU_DIFFICULTY", "MENU_DIFFICULTY_AVERAGE", "MENU_DIFFICULTY_EASY", "MENU_DIFFICULTY_NORMAL", "MENU_EXIT",
			"MENU_LANGUAGE", "MENU_MAXPOINTS", "MENU_MENU", "MENU_NEW_GAME", "MENU_NEW_GAME_2", "MENU_NEW_GAME_3",
			"MENU_NEW_GAME_4", "MENU_NEW_TURN", "MENU_OPTIONS", "MENU_RULES", "MENU_STATS", "MENU_STAT_CLEAR",
			"MENU_STAT_MENU", "MENU_STAT_OK", "TITLE_ABOUT", "TITLE_RESULTS", "TITLE_STATISTICS" };

		[Fact]
		public void J09_AverageGivesEveryComputerTheAttackerAndIsKept()
		{
			MainForm f = Start();
			// Average is stored as Difficulty 2. In the next game it gives PGSAttacker to every
			// seat, seat 0 included, as the loop from 0 checks.
			Click(f, "miDifficultyAverage");
			Assert.True(Item(f, "miDifficultyAverage").Checked);
			Assert.False(Item(f, "miDifficultyEasy").Checked);
			Assert.Equal(2, AppValue("Difficulty"));
			Click(f, "miNewGame3");
			Game g = Game(f);
			for (int i = 0; i < 3; i++)
				Assert.Same(PlayerGameStrategy.PGSAttacker, g[i].Strategy);
			// The fresh MainForm reads the stored difficulty back.
			Assert.True(Item(Start(), "miDifficultyAverage").Checked);
		}

		[Fact]
		public void J10_MaxPointsSetsTheNextGameAndIsKept()
		{
			MainForm f = Start();
			// 20000 is written as MaxPoints and becomes the next game's GameMaxScore, while the
			// 5000 item is unchecked.
			Click(f, "miMaxPoints20000");
			Assert.True(Item(f, "miMaxPoints20000").Checked);
			Assert.False(Item(f, "miMaxPoints5000").Checked);
			Assert.Equal(20000, AppValue("MaxPoints"));
			Click(f, "miNewGame2");
			Assert.Equal(20000, Game(f).GameMaxScore);
			Assert.True(Item(Start(), "miMaxPoints20000").Checked);
		}

		[Fact]
		public void J11_AnimationSpeedSetsTheCardStepAndIsKept()
		{
			MainForm f = Start();
			Click(f, "miAnimationFast");
			Assert.True(Item(f, "miAnimationFast").Checked);
			Assert.False(Item(f, "miAnimationNormal").Checked);
			// Fast is stored as 30 against the default 20, and the form's MoveSpeed becomes 3.0,
			// compared to three decimal places.
			Assert.Equal(30, AppValue("AnimSpeed"));
			Assert.Equal(3.0f, Field<float>(f, "MoveSpeed"), 3);
			Assert.True(Item(Start(), "miAnimationFast").Checked);
		}

		[Fact]
		public void J12_RulesHandsThePageBesideTheProgramToTheBrowser()
		{
			// Five levels up from the test binaries is taken as the repository root, which the
			// script uses to find the program it runs.
			string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
			string bin = Path.Combine(Path.GetTempPath(), "pmb-browser-" + Guid.NewGuid());
			Directory.CreateDirectory(bin);
			// The script writes to page.txt.part and renames it when done, so page.txt appears
			// only once its content is complete.
			string page = Path.Combine(bin, "page.txt");
			// Records what the stand-in browser prints.
			File.WriteAllText(Path.Combine(bin, "IExplore.exe"),
				"#!/bin/sh\n\"" + repo + "/stubs/IExplore.exe\" \"$@\" > \"" + page + ".part\" && mv \"" + page + ".part\" \"" + page + "\"\n");
			// The script must be executable to be run, so chmod is awaited before the click.
			System.Diagnostics.Process.Start("chmod", "+x " + bin + "/IExplore.exe").WaitForExit();
			string path = Environment.GetEnvironmentVariable("PATH");
			// Putting the temporary folder first on PATH makes an IExplore.exe started by name
			// resolve to the script.
			Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
			try {
				Click(Start(), "miRegularo");
				// The browser runs as a separate process, so the test polls up to 100 times at 100
				// ms, or ten seconds.
				for (int i = 0; i < 100 && !File.Exists(page); i++)
					System.Threading.Thread.Sleep(100);
			} finally {
				// PATH is restored in finally so that later tests never start the script.
				Environment.SetEnvironmentVariable("PATH", path);
			}
			// The printed page must contain the phrase Coup fourre, which shows that the rules
			// page reached the browser.
			Assert.Contains("Coup fourre", File.ReadAllText(page));
			Directory.Delete(bin, true);
		}

		[Fact]
		public void J13_AboutShowsTheCurrentLanguageAndOkCloses()
		{
			MainForm f = Start();
			// English is chosen first so the check shows the dialog takes the current language
			// rather than its designer text.
			Click(f, "miEnglish");
			string title = null, text = null;
			AboutDlg about = null;
			WhenDialog<AboutDlg>(d => {
				about = d;
				title = d.Text;
				text = Field<Label>(d, "lAbout").Text;
				Click(d, "miOK");
			});
			Click(f, "miAboutEsperanto");
			Assert.Equal(Text("TITLE_ABOUT"), title);
			// The about text is expected to mention Esperanto and to span lines joined by CRLF.
			Assert.Contains("Esperanto", text);
			Assert.Contains("\r\n", text);
			// Clicking OK is expected to leave DialogResult.OK on the dialog.
			Assert.Equal(DialogResult.OK, about.DialogResult);
		}

		[Fact]
		public void J14_ExitEndsTheProgram()
		{
			// In a domain of its own, since Exit closes every form of the domain.
			AppDomain domain = AppDomain.CreateDomain("exit", null, AppDomain.CurrentDomain.SetupInformation);
			try {
				// DoCallBack runs RunAndExit inside the new domain. Its result comes back through
				// domain data, since the form lives in that domain.
				domain.DoCallBack(RunAndExit);
				Assert.Equal(true, domain.GetData("ended"));
			} finally {
				// Unloading in finally removes the domain even when the assertion fails.
				AppDomain.Unload(domain);
			}
		}

		private static void RunAndExit()
		{
			MainForm f = new MainForm();
			// A 100 ms timer clicks Exit once the message loop of Application.Run is running, and
			// stops first so that it fires only once.
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate { timer.Stop(); Click(f, "miExit"); };
			timer.Start();
			// Application.Run returns only when the form's loop ends. The form being disposed
			// afterwards is the evidence that Exit closed it.
			Application.Run(f);
			AppDomain.CurrentDomain.SetData("ended", f.IsDisposed);
		}

		[Fact]
		public void J15_AWideWindowPutsTheRoadBesideTheTable()
		{
			MainForm f = Start();
			// At the default size the form shows the road in portrait layout.
			Assert.True(Field<bool>(f, "isShowRoad"));
			Assert.False(Field<bool>(f, "isLandscape"));
			bool repainted = false;
			// The flag is set only by a paint whose clip covers the whole client area, so a paint
			// of just the newly exposed strip does not count.
			f.Paint += delegate(object sender, PaintEventArgs e) { repainted |= e.ClipRectangle.Contains(f.ClientRectangle); };
			// Widening the window to 400 by 268 is expected to switch it to landscape.
			f.ClientSize = new System.Drawing.Size(400, 268);
			Application.DoEvents();
			// The whole window is painted in the new layout, not only the strip the resize exposed.
			Assert.True(repainted);
			Assert.True(Field<bool>(f, "isLandscape"));
			// In landscape the road image is 30 pixels wide and the origin X00 moves to 55. That
			// shifts every slot, for example H_HAND_X to 16 + 55 = 71.
			Assert.Equal(30, Field<System.Drawing.Bitmap>(f, "roadImage").Width);
			Assert.Equal(55, Field<int>(f, "X00"));
			Assert.Equal(16 + 55, Field<int>(f, "H_HAND_X"));
		}
	}
}
