/*
 * Shows win counts for human, computer and drawn games, read from registry values under
 * HKCU\Software\PocketMilleBornes, and lets the user reset them. On Load the texts come from the
 * current locale, then counts are read and turned into integer percentages; clearing writes zeros
 * and re-reads them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Win32;

namespace PocketMilleBornes
{
	public class StatisticsDlg : System.Windows.Forms.Form, ILocalized
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label lOverall;
		private System.Windows.Forms.Label lNobodyWins;
		private System.Windows.Forms.Label lCompWins;
		private System.Windows.Forms.Label lHumanWins;
		private System.Windows.Forms.Label lOverallLabel;
		private System.Windows.Forms.Label lHumanWinsLabel;
		private System.Windows.Forms.Label lCompWinsLabel;
		private System.Windows.Forms.MenuItem miOK;
		private System.Windows.Forms.MenuItem miMenu;
		private System.Windows.Forms.MenuItem miClearStats;
		private System.Windows.Forms.Label lNobodyWinsLabel;

		public StatisticsDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miOK = new System.Windows.Forms.MenuItem();
			this.miMenu = new System.Windows.Forms.MenuItem();
			this.miClearStats = new System.Windows.Forms.MenuItem();
			this.lOverall = new System.Windows.Forms.Label();
			this.lNobodyWins = new System.Windows.Forms.Label();
			this.lCompWins = new System.Windows.Forms.Label();
			this.lHumanWins = new System.Windows.Forms.Label();
			this.lOverallLabel = new System.Windows.Forms.Label();
			this.lHumanWinsLabel = new System.Windows.Forms.Label();
			this.lCompWinsLabel = new System.Windows.Forms.Label();
			this.lNobodyWinsLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// mainMenu1
			//
			this.mainMenu1.MenuItems.Add(this.miOK);
			this.mainMenu1.MenuItems.Add(this.miMenu);
			//
			// miOK
			//
			this.miOK.Text = "OK";
			this.miOK.Click += new System.EventHandler(this.miOK_Click);
			//
			// miMenu
			//
			this.miMenu.MenuItems.Add(this.miClearStats);
			this.miMenu.Text = "Menu";
			//
			// miClearStats
			//
			this.miClearStats.Text = "Clear Statistics";
			this.miClearStats.Click += new System.EventHandler(this.miClearStats_Click);
			//
			// lOverall
			//
			this.lOverall.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lOverall.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
			this.lOverall.ForeColor = System.Drawing.Color.White;
			this.lOverall.Location = new System.Drawing.Point(12, 174);
			this.lOverall.Name = "lOverall";
			this.lOverall.Size = new System.Drawing.Size(220, 22);
			this.lOverall.Text = "label8";
			this.lOverall.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			// lNobodyWins
			//
			this.lNobodyWins.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lNobodyWins.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
			this.lNobodyWins.ForeColor = System.Drawing.Color.White;
			this.lNobodyWins.Location = new System.Drawing.Point(12, 126);
			this.lNobodyWins.Name = "lNobodyWins";
			this.lNobodyWins.Size = new System.Drawing.Size(220, 22);
			this.lNobodyWins.Text = "label6";
			this.lNobodyWins.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			// lCompWins
			//
			this.lCompWins.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lCompWins.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
			this.lCompWins.ForeColor = System.Drawing.Color.White;
			this.lCompWins.Location = new System.Drawing.Point(12, 78);
			this.lCompWins.Name = "lCompWins";
			this.lCompWins.Size = new System.Drawing.Size(220, 22);
			this.lCompWins.Text = "label5";
			this.lCompWins.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			// lHumanWins
			//
			this.lHumanWins.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lHumanWins.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
			this.lHumanWins.ForeColor = System.Drawing.Color.White;
			this.lHumanWins.Location = new System.Drawing.Point(12, 34);
			this.lHumanWins.Name = "lHumanWins";
			this.lHumanWins.Size = new System.Drawing.Size(220, 22);
			this.lHumanWins.Text = "label4";
			this.lHumanWins.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			// lOverallLabel
			//
			this.lOverallLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lOverallLabel.ForeColor = System.Drawing.Color.White;
			this.lOverallLabel.Location = new System.Drawing.Point(12, 152);
			this.lOverallLabel.Name = "lOverallLabel";
			this.lOverallLabel.Size = new System.Drawing.Size(220, 22);
			this.lOverallLabel.Text = "Overall:";
			//
			// lHumanWinsLabel
			//
			this.lHumanWinsLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lHumanWinsLabel.ForeColor = System.Drawing.Color.ForestGreen;
			this.lHumanWinsLabel.Location = new System.Drawing.Point(12, 14);
			this.lHumanWinsLabel.Name = "lHumanWinsLabel";
			this.lHumanWinsLabel.Size = new System.Drawing.Size(220, 20);
			this.lHumanWinsLabel.Text = "Human Wins:";
			//
			// lCompWinsLabel
			//
			this.lCompWinsLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lCompWinsLabel.ForeColor = System.Drawing.Color.SaddleBrown;
			this.lCompWinsLabel.Location = new System.Drawing.Point(12, 56);
			this.lCompWinsLabel.Name = "lCompWinsLabel";
			this.lCompWinsLabel.Size = new System.Drawing.Size(220, 22);
			this.lCompWinsLabel.Text = "Computer Wins:";
			//
			// lNobodyWinsLabel
			//
			this.lNobodyWinsLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.lNobodyWinsLabel.ForeColor = System.Drawing.Color.Yellow;
			this.lNobodyWinsLabel.Location = new System.Drawing.Point(12, 104);
			this.lNobodyWinsLabel.Name = "lNobodyWinsLabel";
			this.lNobodyWinsLabel.Size = new System.Drawing.Size(220, 22);
			this.lNobodyWinsLabel.Text = "Nobody Wins:";
			//
			// StatisticsDlg
			//
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.Orange;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lOverallLabel);
			this.Controls.Add(this.lHumanWinsLabel);
			this.Controls.Add(this.lCompWinsLabel);
			this.Controls.Add(this.lNobodyWinsLabel);
			this.Controls.Add(this.lOverall);
			this.Controls.Add(this.lNobodyWins);
			this.Controls.Add(this.lCompWins);
			this.Controls.Add(this.lHumanWins);
			this.Menu = this.mainMenu1;
			this.Name = "StatisticsDlg";
			this.Text = "StatisticsDlg";
			this.Load += new System.EventHandler(this.StatisticsDlg_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void miOK_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a modal form closes it and hands OK back to the ShowDialog
			// caller.
			this.DialogResult = DialogResult.OK;
		}

		private void StatisticsDlg_Load(object sender, System.EventArgs e)
		{
			// Localize runs first, so Locale.Current must already be set by applyLocale before
			// this dialog loads.
			Localize();
			LoadStatistics();
		}

		private void LoadStatistics()
		{
			// First read winning stats from registry
			RegistryKey keySoftware = Registry.CurrentUser.CreateSubKey("Software");
			// CreateSubKey opens the key or creates it if absent, so a first run reads the
			// defaults below.
			RegistryKey keyApp = keySoftware.CreateSubKey("PocketMilleBornes");

			// A missing value yields the default 0, and the ToString/Parse round trip turns the
			// stored value into an int.
			int nCompWins = int.Parse(keyApp.GetValue("CompWin", 0).ToString());
			int nHumanWins = int.Parse(keyApp.GetValue("HumanWin", 0).ToString());
			int nNobodyWins = int.Parse(keyApp.GetValue("NobodyWin", 0).ToString());

			keyApp.Close();
			keySoftware.Close();

			// Drawn games are left out here: human and computer percentages share only decided
			// games, while the nobody percentage and the overall line use all games.
			int nTotalEnded = nCompWins + nHumanWins;
			int nTotalAll = nTotalEnded + nNobodyWins;

			// Integer division truncates, e.g. 2 human and 1 computer win give 66% and 33%, so
			// figures may sum below 100; zero games give 0% rather than dividing by zero.
			int nHumanWinsPercent = (nTotalEnded > 0) ? 100 * nHumanWins / nTotalEnded : 0;
			int nCompWinsPercent = (nTotalEnded > 0) ? 100 * nCompWins / nTotalEnded : 0;
			int nNobodyWinsPercent = (nTotalAll > 0) ? 100 * nNobodyWins / nTotalAll : 0; 
			int nHumanWinsOverAllPercent = (nTotalAll > 0) ? 100 * nHumanWins / nTotalAll : 0;
			int nCompWinsOverAllPercent = (nTotalAll > 0) ? 100 * nCompWins / nTotalAll : 0; 

			// Now fill labels
			lHumanWins.Text =  nHumanWins.ToString() + " (" + nHumanWinsPercent.ToString() + "%)";
			lCompWins.Text = nCompWins.ToString() + " (" + nCompWinsPercent.ToString() + "%)";
			lNobodyWins.Text = nNobodyWins.ToString() + " (" + nNobodyWinsPercent.ToString() + "%)";
			// Human / computer / nobody shares of all games, e.g. counts 2, 1, 1 give "50% / 25% /
			// 25%".
			lOverall.Text = nHumanWinsOverAllPercent.ToString() + "% / " + nCompWinsOverAllPercent.ToString() + "% / " + nNobodyWinsPercent.ToString() + "%";
		}

		#region ILocalized Members

		// Localize
		public void Localize()
		{
			lHumanWinsLabel.Text = Locale.Current.GetString("LABEL_STAT_HUMAN_WINS");
			lCompWinsLabel.Text = Locale.Current.GetString("LABEL_STAT_COMP_WINS");
			lNobodyWinsLabel.Text = Locale.Current.GetString("LABEL_STAT_NOBODY_WINS");
			lOverallLabel.Text = Locale.Current.GetString("LABEL_STAT_OVERALL");
			miOK.Text = Locale.Current.GetString("MENU_STAT_OK");
			miMenu.Text = Locale.Current.GetString("MENU_STAT_MENU");
			miClearStats.Text = Locale.Current.GetString("MENU_STAT_CLEAR");
			this.Text = Locale.Current.GetString("TITLE_STATISTICS");
		}

		#endregion

		private void miClearStats_Click(object sender, System.EventArgs e)
		{
			// Reset winning stats in registry
			RegistryKey keySoftware = Registry.CurrentUser.CreateSubKey("Software");
			RegistryKey keyApp = keySoftware.CreateSubKey("PocketMilleBornes");

			// Values are written as 0 rather than deleted, so later reads see an explicit zero.
			keyApp.SetValue("CompWin", 0);
			keyApp.SetValue("HumanWin", 0);
			keyApp.SetValue("NobodyWin", 0);

			keyApp.Close();
			keySoftware.Close();

			LoadStatistics();
		}
	}
}
