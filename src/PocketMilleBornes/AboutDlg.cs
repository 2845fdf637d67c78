/*
 * Shows a modal about box: a white label on dark green, with a menu whose only item is OK. The
 * designer texts are placeholders. On Load, Localize replaces the label, the OK item and the title
 * with strings from Locale.Current. OK sets DialogResult, which closes a dialog opened with
 * ShowDialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PocketMilleBornes
{
	public class AboutDlg : System.Windows.Forms.Form, ILocalized
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miOK;
		private System.Windows.Forms.Label lAbout;

		public AboutDlg()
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
			this.lAbout = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// mainMenu1
			//
			this.mainMenu1.MenuItems.Add(this.miOK);
			//
			// miOK
			//
			this.miOK.Text = "OK";
			this.miOK.Click += new System.EventHandler(this.miOK_Click);
			//
			// lAbout
			//
			this.lAbout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lAbout.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.lAbout.ForeColor = System.Drawing.Color.White;
			this.lAbout.Location = new System.Drawing.Point(12, 14);
			this.lAbout.Name = "lAbout";
			this.lAbout.Size = new System.Drawing.Size(216, 240);
			this.lAbout.Text = "Esperanto";
			//
			// AboutDlg
			//
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.DarkGreen;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lAbout);
			this.Menu = this.mainMenu1;
			this.Name = "AboutDlg";
			this.Text = "AboutDlg";
			this.Load += new System.EventHandler(this.AboutDlg_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void miOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void AboutDlg_Load(object sender, System.EventArgs e)
		{
			// Localizing at load, not in the constructor, picks up whatever language is in force
			// when the dialog is shown.
			Localize();
		}

		#region ILocalized Members

		// Localize
		public void Localize()
		{
			lAbout.Text = Locale.Current.GetString("LABEL_ABOUT");
			miOK.Text = Locale.Current.GetString("MENU_ABOUT_OK");
			this.Text = Locale.Current.GetString("TITLE_ABOUT");
		}

		#endregion
	}
}
