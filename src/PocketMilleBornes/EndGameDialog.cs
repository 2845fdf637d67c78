/*
 * Shows the score summary at the end of a turn as a small dialog with a two-item menu. Each click
 * on the continue item moves a stage counter from the overall totals to the human team's breakdown
 * for the turn, then the computer's, then back again. UpdateInfo redraws the labels for whichever
 * stage is current. Once either total reaches the game's maximum, the winner line is filled in and
 * the first menu item closes the dialog with No instead of Yes. Localize must run before
 * UpdateInfo, because it resets the first item's text and UpdateInfo then corrects it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PocketMilleBornes
{
	public class EndGameDialog : System.Windows.Forms.Form, ILocalized
	{

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lMiles;
		private System.Windows.Forms.Label l1000MilesBonus;
		private System.Windows.Forms.Label lAllSafetiesBonus;
		private System.Windows.Forms.Label lSafeties;
		private System.Windows.Forms.Label lCoupFourre;
		private System.Windows.Forms.Label lDelayedAction;
		private System.Windows.Forms.Label lSafeTrip;
		private System.Windows.Forms.Label lShutOut;
		private System.Windows.Forms.Label lTotal;
		private System.Windows.Forms.Label lTitle;
		private MilleBornes.Game game;
		private Label lHumanTotalScore;
		private Label lCompTotalScore;
		private Label lResult;
		private Label lShutOutLabel;
		private Label lSafeTripLabel;
		private Label lDelayedActionLabel;
		private Label lCoupFourreLabel;
		private Label lAllSafetiesBonusLabel;
		private Label lSafetiesLabel;
		private Label l1000MilesBonusLabel;
		private Label lMilesLabel;
		private Label lHumanTeamLabel;
		private Label lTotalScoreLabel1;
		private Label lComputerTeamLabel;
		private Label lTotalScoreLabel2;
		private MenuItem miNew;
		private MenuItem miContinue;
		private Label lGameMaxScoreLabel;
		private Label lGameMaxScore;

		// stage: 3 == total General, 2 == HumanScore, 1 == computerScore
		private int stage = 3;

		private MainForm owner;
	
		/// <summary>
		/// Localize reads no game state, so it can run before game is assigned. UpdateInfo does
		/// read game, so it has to follow both assignments.
		/// </summary>
		public EndGameDialog(MainForm owner, MilleBornes.Game game)
		{
			InitializeComponent();

			Localize ();

			this.game = game;
			this.owner = owner;
			UpdateInfo();
		}

		void UpdateInfo ()
		{
			string sNew = Locale.Current.GetString ( "MENU_NEW_TURN" );

			// The game is over when either running total is at or above the maximum. With a
			// maximum of 5000, totals of 5100 and 4800 show the human-win text, and 5000 and 5000
			// show the no-winner text. Otherwise lResult keeps its designer value, which has no
			// text.
			if ( ( game.TotalHumanScore >= game.GameMaxScore ) || ( game.TotalCompScore >= game.GameMaxScore ) )
			{
				// game Over!
				if ( game.TotalHumanScore == game.TotalCompScore )
				{
					lResult.Text = Locale.Current.GetString ( "LABEL_NOBODY_WIN" );

				}
				else if ( game.TotalHumanScore > game.TotalCompScore )
				{
					lResult.Text = Locale.Current.GetString ( "LABEL_HUMAN_WIN" );
				}
				else
				{
					lResult.Text = Locale.Current.GetString ( "LABEL_COMPUTER_WIN" );
				}
				// After this swap the first menu item closes the dialog with No rather than Yes.
				// The caller can then tell a finished game from a finished turn.
				miNew.Click -= new System.EventHandler(this.menuItemNewTurn_Click);
				miNew.Click += new System.EventHandler(this.menuItemNewGame_Click);

				sNew = Locale.Current.GetString ( "MENU_NEW_GAME" );
			}


			// Stage 3 hides the detail panel so the totals labels beneath it show. Stages 2 and 1
			// show the fill-docked panel over them, holding one team's points for this turn.
			if ( stage == 3 )
			{
				lTitle.Text = Locale.Current.GetString ( "LABEL_TURN_RESULTS" );
				lGameMaxScore.Text = game.GameMaxScore.ToString ();
				lHumanTotalScore.Text = game.TotalHumanScore.ToString ();
				lCompTotalScore.Text = game.TotalCompScore.ToString();
				panel1.Visible = false;
			}
			else if ( stage == 2 )
			{
				panel1.Visible = true;
				lTitle.Text = Locale.Current.GetString ( "LABEL_HUMAN_TEAM" );
				UpdateTableInfo ( game.TurnHumanScore );
			}
			else if ( stage == 1 )
			{
				panel1.Visible = true;
				lTitle.Text = Locale.Current.GetString ( "LABEL_COMPUTER_TEAM" );
				UpdateTableInfo ( game.TurnCompScore );
			}

			// The text is set here rather than left to Localize, which always writes the new-turn
			// text. This way the item reads new game once the game is over.
			miNew.Text = sNew;
			miContinue.Text = Locale.Current.GetString ( "MENU_CONTINUE" );
			this.Refresh();
		}

		/// <summary>
		/// A null score leaves the labels showing their previous values. Bonus rows show "-" for
		/// zero or negative values. Miles and the total always print their number, even 0.
		/// </summary>
		void UpdateTableInfo ( MilleBornes.Game.TurnScore score )
		{
			if ( score != null )
			{
				lMiles.Text = score.Miles.ToString();
				l1000MilesBonus.Text = score.CompleteTurn > 0 ? score.CompleteTurn.ToString() : "-";
				lSafeties.Text = score.Safeties > 0 ? score.Safeties.ToString() : "-";
				lAllSafetiesBonus.Text = score.AllSafeties > 0 ? score.AllSafeties.ToString() : "-";
				lCoupFourre.Text = score.CoupFourre > 0 ? score.CoupFourre.ToString() : "-";
				lDelayedAction.Text = score.DelayedAction > 0 ? score.DelayedAction.ToString() : "-";
				lSafeTrip.Text = score.SafeTrip > 0 ? score.SafeTrip.ToString() : "-";
				lShutOut.Text = score.ShutOut > 0 ? score.ShutOut.ToString() : "-";
				lTotal.Text = score.Score.ToString();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lTitle = new System.Windows.Forms.Label();
			this.miNew = new System.Windows.Forms.MenuItem();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miContinue = new System.Windows.Forms.MenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lShutOutLabel = new System.Windows.Forms.Label();
			this.lSafeTripLabel = new System.Windows.Forms.Label();
			this.lDelayedActionLabel = new System.Windows.Forms.Label();
			this.lCoupFourreLabel = new System.Windows.Forms.Label();
			this.lAllSafetiesBonusLabel = new System.Windows.Forms.Label();
			this.lSafetiesLabel = new System.Windows.Forms.Label();
			this.l1000MilesBonusLabel = new System.Windows.Forms.Label();
			this.lMilesLabel = new System.Windows.Forms.Label();
			this.lTotal = new System.Windows.Forms.Label();
			this.lShutOut = new System.Windows.Forms.Label();
			this.lSafeTrip = new System.Windows.Forms.Label();
			this.lDelayedAction = new System.Windows.Forms.Label();
			this.lCoupFourre = new System.Windows.Forms.Label();
			this.lAllSafetiesBonus = new System.Windows.Forms.Label();
			this.lSafeties = new System.Windows.Forms.Label();
			this.l1000MilesBonus = new System.Windows.Forms.Label();
			this.lMiles = new System.Windows.Forms.Label();
			this.lHumanTeamLabel = new System.Windows.Forms.Label();
			this.lTotalScoreLabel1 = new System.Windows.Forms.Label();
			this.lComputerTeamLabel = new System.Windows.Forms.Label();
			this.lTotalScoreLabel2 = new System.Windows.Forms.Label();
			this.lHumanTotalScore = new System.Windows.Forms.Label();
			this.lCompTotalScore = new System.Windows.Forms.Label();
			this.lResult = new System.Windows.Forms.Label();
			this.lGameMaxScoreLabel = new System.Windows.Forms.Label();
			this.lGameMaxScore = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lTitle
			// 
			this.lTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lTitle.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Bold);
			this.lTitle.ForeColor = System.Drawing.Color.Gold;
			this.lTitle.Location = new System.Drawing.Point(0, 0);
			this.lTitle.Name = "lTitle";
			this.lTitle.Size = new System.Drawing.Size(240, 24);
			this.lTitle.Text = "Human Team Results";
			this.lTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// miNew
			// 
			this.miNew.Text = "New Turn";
			this.miNew.Click += new System.EventHandler(this.menuItemNewTurn_Click);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.miNew);
			this.mainMenu1.MenuItems.Add(this.miContinue);
			// 
			// miContinue
			// 
			this.miContinue.Text = "More";
			this.miContinue.Click += new System.EventHandler(this.menuItemContinue_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.DarkGreen;
			this.panel1.Controls.Add(this.lShutOutLabel);
			this.panel1.Controls.Add(this.lSafeTripLabel);
			this.panel1.Controls.Add(this.lDelayedActionLabel);
			this.panel1.Controls.Add(this.lCoupFourreLabel);
			this.panel1.Controls.Add(this.lAllSafetiesBonusLabel);
			this.panel1.Controls.Add(this.lSafetiesLabel);
			this.panel1.Controls.Add(this.l1000MilesBonusLabel);
			this.panel1.Controls.Add(this.lMilesLabel);
			this.panel1.Controls.Add(this.lTotal);
			this.panel1.Controls.Add(this.lShutOut);
			this.panel1.Controls.Add(this.lSafeTrip);
			this.panel1.Controls.Add(this.lDelayedAction);
			this.panel1.Controls.Add(this.lCoupFourre);
			this.panel1.Controls.Add(this.lAllSafetiesBonus);
			this.panel1.Controls.Add(this.lSafeties);
			this.panel1.Controls.Add(this.l1000MilesBonus);
			this.panel1.Controls.Add(this.lMiles);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 24);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(240, 244);
			// 
			// lShutOutLabel
			// 
			this.lShutOutLabel.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
			this.lShutOutLabel.Location = new System.Drawing.Point(3, 123);
			this.lShutOutLabel.Name = "lShutOutLabel";
			this.lShutOutLabel.Size = new System.Drawing.Size(172, 20);
			this.lShutOutLabel.Text = "Shut-Out:";
			// 
			// lSafeTripLabel
			// 
			this.lSafeTripLabel.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
			this.lSafeTripLabel.Location = new System.Drawing.Point(3, 106);
			this.lSafeTripLabel.Name = "lSafeTripLabel";
			this.lSafeTripLabel.Size = new System.Drawing.Size(172, 20);
			this.lSafeTripLabel.Text = "Safe Trip:";
			// 
			// lDelayedActionLabel
			// 
			this.lDelayedActionLabel.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
			this.lDelayedActionLabel.Location = new System.Drawing.Point(3, 88);
			this.lDelayedActionLabel.Name = "lDelayedActionLabel";
			this.lDelayedActionLabel.Size = new System.Drawing.Size(172, 20);
			this.lDelayedActionLabel.Text = "Delayed Action:";
			// 
			// lCoupFourreLabel
			// 
			this.lCoupFourreLabel.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
			this.lCoupFourreLabel.Location = new System.Drawing.Point(3, 70);
			this.lCoupFourreLabel.Name = "lCoupFourreLabel";
			this.lCoupFourreLabel.Size = new System.Drawing.Size(172, 20);
			this.lCoupFourreLabel.Text = "Coup Fourre:";
			// 
			// lAllSafetiesBonusLabel
			// 
			this.lAllSafetiesBonusLabel.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
			this.lAllSafetiesBonusLabel.Location = new System.Drawing.Point(3, 54);
			this.lAllSafetiesBonusLabel.Name = "lAllSafetiesBonusLabel";
			this.lAllSafetiesBonusLabel.Size = new System.Drawing.Size(172, 20);
			this.lAllSafetiesBonusLabel.Text = "All Safeties Bonus:";
			// 
			// lSafetiesLabel
			// 
			this.lSafetiesLabel.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
			this.lSafetiesLabel.Location = new System.Drawing.Point(3, 37);
			this.lSafetiesLabel.Name = "lSafetiesLabel";
			this.lSafetiesLabel.Size = new System.Drawing.Size(172, 20);
			this.lSafetiesLabel.Text = "Safeties:";
			// 
			// l1000MilesBonusLabel
			// 
			this.l1000MilesBonusLabel.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
			this.l1000MilesBonusLabel.Location = new System.Drawing.Point(3, 20);
			this.l1000MilesBonusLabel.Name = "l1000MilesBonusLabel";
			this.l1000MilesBonusLabel.Size = new System.Drawing.Size(172, 20);
			this.l1000MilesBonusLabel.Text = "Complete Trip Bonus";
			// 
			// lMilesLabel
			// 
			this.lMilesLabel.Font = new System.Drawing.Font("Nina", 8F, System.Drawing.FontStyle.Bold);
			this.lMilesLabel.Location = new System.Drawing.Point(3, 2);
			this.lMilesLabel.Name = "lMilesLabel";
			this.lMilesLabel.Size = new System.Drawing.Size(172, 20);
			this.lMilesLabel.Text = "Miles:";
			// 
			// lTotal
			// 
			this.lTotal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lTotal.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Bold);
			this.lTotal.ForeColor = System.Drawing.Color.Red;
			this.lTotal.Location = new System.Drawing.Point(3, 143);
			this.lTotal.Name = "lTotal";
			this.lTotal.Size = new System.Drawing.Size(234, 20);
			this.lTotal.Text = "0";
			this.lTotal.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lShutOut
			// 
			this.lShutOut.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lShutOut.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Regular);
			this.lShutOut.ForeColor = System.Drawing.Color.Yellow;
			this.lShutOut.Location = new System.Drawing.Point(133, 123);
			this.lShutOut.Name = "lShutOut";
			this.lShutOut.Size = new System.Drawing.Size(104, 20);
			this.lShutOut.Text = "0";
			this.lShutOut.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lSafeTrip
			// 
			this.lSafeTrip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lSafeTrip.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Regular);
			this.lSafeTrip.ForeColor = System.Drawing.Color.Yellow;
			this.lSafeTrip.Location = new System.Drawing.Point(133, 106);
			this.lSafeTrip.Name = "lSafeTrip";
			this.lSafeTrip.Size = new System.Drawing.Size(104, 20);
			this.lSafeTrip.Text = "0";
			this.lSafeTrip.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lDelayedAction
			// 
			this.lDelayedAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lDelayedAction.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Regular);
			this.lDelayedAction.ForeColor = System.Drawing.Color.Yellow;
			this.lDelayedAction.Location = new System.Drawing.Point(133, 88);
			this.lDelayedAction.Name = "lDelayedAction";
			this.lDelayedAction.Size = new System.Drawing.Size(104, 20);
			this.lDelayedAction.Text = "0";
			this.lDelayedAction.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lCoupFourre
			// 
			this.lCoupFourre.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lCoupFourre.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Regular);
			this.lCoupFourre.ForeColor = System.Drawing.Color.Yellow;
			this.lCoupFourre.Location = new System.Drawing.Point(133, 70);
			this.lCoupFourre.Name = "lCoupFourre";
			this.lCoupFourre.Size = new System.Drawing.Size(104, 20);
			this.lCoupFourre.Text = "0";
			this.lCoupFourre.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lAllSafetiesBonus
			// 
			this.lAllSafetiesBonus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lAllSafetiesBonus.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Regular);
			this.lAllSafetiesBonus.ForeColor = System.Drawing.Color.Yellow;
			this.lAllSafetiesBonus.Location = new System.Drawing.Point(133, 54);
			this.lAllSafetiesBonus.Name = "lAllSafetiesBonus";
			this.lAllSafetiesBonus.Size = new System.Drawing.Size(104, 20);
			this.lAllSafetiesBonus.Text = "0";
			this.lAllSafetiesBonus.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lSafeties
			// 
			this.lSafeties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lSafeties.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Regular);
			this.lSafeties.ForeColor = System.Drawing.Color.Yellow;
			this.lSafeties.Location = new System.Drawing.Point(133, 37);
			this.lSafeties.Name = "lSafeties";
			this.lSafeties.Size = new System.Drawing.Size(104, 20);
			this.lSafeties.Text = "0";
			this.lSafeties.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// l1000MilesBonus
			// 
			this.l1000MilesBonus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.l1000MilesBonus.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Regular);
			this.l1000MilesBonus.ForeColor = System.Drawing.Color.Yellow;
			this.l1000MilesBonus.Location = new System.Drawing.Point(133, 19);
			this.l1000MilesBonus.Name = "l1000MilesBonus";
			this.l1000MilesBonus.Size = new System.Drawing.Size(104, 20);
			this.l1000MilesBonus.Text = "0";
			this.l1000MilesBonus.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lMiles
			// 
			this.lMiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lMiles.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Regular);
			this.lMiles.ForeColor = System.Drawing.Color.Yellow;
			this.lMiles.Location = new System.Drawing.Point(133, 2);
			this.lMiles.Name = "lMiles";
			this.lMiles.Size = new System.Drawing.Size(104, 20);
			this.lMiles.Text = "0";
			this.lMiles.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lHumanTeamLabel
			// 
			this.lHumanTeamLabel.ForeColor = System.Drawing.Color.LimeGreen;
			this.lHumanTeamLabel.Location = new System.Drawing.Point(8, 24);
			this.lHumanTeamLabel.Name = "lHumanTeamLabel";
			this.lHumanTeamLabel.Size = new System.Drawing.Size(152, 22);
			this.lHumanTeamLabel.Text = "Human Team:";
			// 
			// lTotalScoreLabel1
			// 
			this.lTotalScoreLabel1.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Bold);
			this.lTotalScoreLabel1.Location = new System.Drawing.Point(16, 42);
			this.lTotalScoreLabel1.Name = "lTotalScoreLabel1";
			this.lTotalScoreLabel1.Size = new System.Drawing.Size(88, 22);
			this.lTotalScoreLabel1.Text = "Total Score:";
			// 
			// lComputerTeamLabel
			// 
			this.lComputerTeamLabel.ForeColor = System.Drawing.Color.Orange;
			this.lComputerTeamLabel.Location = new System.Drawing.Point(8, 66);
			this.lComputerTeamLabel.Name = "lComputerTeamLabel";
			this.lComputerTeamLabel.Size = new System.Drawing.Size(152, 22);
			this.lComputerTeamLabel.Text = "Computer Team:";
			// 
			// lTotalScoreLabel2
			// 
			this.lTotalScoreLabel2.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Bold);
			this.lTotalScoreLabel2.Location = new System.Drawing.Point(16, 86);
			this.lTotalScoreLabel2.Name = "lTotalScoreLabel2";
			this.lTotalScoreLabel2.Size = new System.Drawing.Size(96, 22);
			this.lTotalScoreLabel2.Text = "Total Score:";
			// 
			// lHumanTotalScore
			// 
			this.lHumanTotalScore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lHumanTotalScore.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Bold);
			this.lHumanTotalScore.ForeColor = System.Drawing.Color.White;
			this.lHumanTotalScore.Location = new System.Drawing.Point(181, 42);
			this.lHumanTotalScore.Name = "lHumanTotalScore";
			this.lHumanTotalScore.Size = new System.Drawing.Size(48, 22);
			this.lHumanTotalScore.Text = "0";
			this.lHumanTotalScore.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lCompTotalScore
			// 
			this.lCompTotalScore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lCompTotalScore.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Bold);
			this.lCompTotalScore.ForeColor = System.Drawing.Color.White;
			this.lCompTotalScore.Location = new System.Drawing.Point(181, 86);
			this.lCompTotalScore.Name = "lCompTotalScore";
			this.lCompTotalScore.Size = new System.Drawing.Size(48, 22);
			this.lCompTotalScore.Text = "0";
			this.lCompTotalScore.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// lResult
			// 
			this.lResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lResult.Font = new System.Drawing.Font("Nina", 9.75F, System.Drawing.FontStyle.Bold);
			this.lResult.ForeColor = System.Drawing.Color.Red;
			this.lResult.Location = new System.Drawing.Point(8, 152);
			this.lResult.Name = "lResult";
			this.lResult.Size = new System.Drawing.Size(229, 22);
			this.lResult.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lGameMaxScoreLabel
			// 
			this.lGameMaxScoreLabel.ForeColor = System.Drawing.Color.Gold;
			this.lGameMaxScoreLabel.Location = new System.Drawing.Point(8, 128);
			this.lGameMaxScoreLabel.Name = "lGameMaxScoreLabel";
			this.lGameMaxScoreLabel.Size = new System.Drawing.Size(120, 22);
			this.lGameMaxScoreLabel.Text = "Max Score:";
			// 
			// lGameMaxScore
			// 
			this.lGameMaxScore.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lGameMaxScore.Font = new System.Drawing.Font("Nina", 8.25F, System.Drawing.FontStyle.Bold);
			this.lGameMaxScore.ForeColor = System.Drawing.Color.OrangeRed;
			this.lGameMaxScore.Location = new System.Drawing.Point(181, 128);
			this.lGameMaxScore.Name = "lGameMaxScore";
			this.lGameMaxScore.Size = new System.Drawing.Size(48, 22);
			this.lGameMaxScore.Text = "0";
			this.lGameMaxScore.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// EndGameDialog
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.DarkGreen;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lGameMaxScore);
			this.Controls.Add(this.lResult);
			this.Controls.Add(this.lGameMaxScoreLabel);
			this.Controls.Add(this.lTitle);
			this.Controls.Add(this.lCompTotalScore);
			this.Controls.Add(this.lTotalScoreLabel2);
			this.Controls.Add(this.lComputerTeamLabel);
			this.Controls.Add(this.lTotalScoreLabel1);
			this.Controls.Add(this.lHumanTeamLabel);
			this.Controls.Add(this.lHumanTotalScore);
			this.Menu = this.mainMenu1;
			this.Name = "EndGameDialog";
			this.Text = "Results";
			this.Load += new System.EventHandler(this.EndGameDialog_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.EndGameDialog_KeyDown);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Counts down 3, 2, 1 and wraps from 1 back to 3, so repeated clicks cycle through totals,
		/// human details and computer details.
		/// </summary>
		private void menuItemContinue_Click(object sender, System.EventArgs e)
		{
			stage--;
			if ( stage < 1 )
				stage = 3;

			UpdateInfo();
		}

		/// <summary>
		/// Setting DialogResult on a modally shown form closes it and returns Yes to the caller.
		/// </summary>
		private void menuItemNewTurn_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Yes;
		}

		private void menuItemNewGame_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.No;
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// Repeats the constructor's work just before the form appears, so the text follows the
		/// current locale and game state.
		/// </summary>
		private void EndGameDialog_Load(object sender, System.EventArgs e)
		{
			Localize ();
			UpdateInfo();
		}

		public void Localize ()
		{
			this.Text = Locale.Current.GetString ( "TITLE_RESULTS" );

			miNew.Text = Locale.Current.GetString ( "MENU_NEW_TURN" );
			miContinue.Text = Locale.Current.GetString ( "MENU_CONTINUE" );

			lMilesLabel.Text = Locale.Current.GetString ( "LABEL_MILES" );
			l1000MilesBonusLabel.Text = Locale.Current.GetString ( "LABEL_COMPLETE_TRIP_BONUS" );
			lSafetiesLabel.Text = Locale.Current.GetString ( "LABEL_SAFETIES" );
			lAllSafetiesBonusLabel.Text = Locale.Current.GetString ( "LABEL_ALL_SAFETIES" );
			lCoupFourreLabel.Text = Locale.Current.GetString ( "LABEL_COUP_FOURRE" );
			lDelayedActionLabel.Text = Locale.Current.GetString ( "LABEL_DELAYED_ACTION" );
			lSafeTripLabel.Text = Locale.Current.GetString ( "LABEL_SAFE_TRIP" );
			lShutOutLabel.Text = Locale.Current.GetString ( "LABEL_SHUT_OUT" );

			lHumanTeamLabel.Text = Locale.Current.GetString ( "LABEL_HUMAN_TEAM_X" );
			lComputerTeamLabel.Text = Locale.Current.GetString ( "LABEL_COMPUTER_TEAM_X" );

			lTotalScoreLabel1.Text = lTotalScoreLabel2.Text = Locale.Current.GetString ( "LABEL_TOTAL_SCORE" );
			lGameMaxScoreLabel.Text = Locale.Current.GetString ( "LABEL_GAME_MAX_SCORE" );
		}

		private void EndGameDialog_KeyDown(object sender, KeyEventArgs e)
		{
		}
	}
}
