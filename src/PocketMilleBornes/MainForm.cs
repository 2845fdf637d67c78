/*
 * Runs the Mille Bornes game window on a small screen. At start it reads options from the
 * Software\PocketMilleBornes registry key, corrects bad values, writes them back and applies the
 * locale before the menus get their text. The board is laid out for a fixed 240 x 180 work area,
 * shifted by offsets taken from the client size, and each Paint redraws the whole scene into the
 * imgMemory back buffer before copying it to the window. The human plays by mouse, keys or the
 * action menu item, and each path ends in game.HumanTurn. The Game calls back through the events
 * hooked in _InitializeGame to repaint, animate cards, end a hand and record wins.
 */
namespace PocketMilleBornes {
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Reflection;
	using System.Windows.Forms;
	using MilleBornes;
	using OpenNETCF.Win32;
	using System.IO;
	using System.Diagnostics;
	using System.Threading;

	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : Form, ILocalized {
		/// <summary>
		/// The Game the form draws and plays. NewGame replaces it, and _InitializeGame hooks the
		/// form's handlers only onto games made there, so this first instance supplies board state
		/// and difficulty until a game is started.
		/// </summary>
		private Game game = new Game(Game.GameRule.GAME_RULE_2_PLAYERS, Game.GameDifficulty.DIFFICULTY_NORMAL, 5000);
		/// <summary>
		/// Max points option given to NewGame; ApplyMaxPoints sets it from the registry or the
		/// menu.
		/// </summary>
		private int gameMaxScore = 5000;

		//interface elements
		private System.Windows.Forms.MainMenu mainMenu1;

		//application constants
		private const int HH1 = 77;
		/// <summary>
		/// HH1 is the y of the divider line on the left half of the board and the height of the
		/// left margin filled with the computer colour. HH2 is the y of the right-half divider, the
		/// height of the right margin fill, and the drop zone's y.
		/// </summary>
		private const int HH2 = 46;
		/// <summary>
		/// Height of the top part of the table image. The bottom part starts at Y02, which adds AH1
		/// to the vertical offset.
		/// </summary>
		private const int AH1 = 87;
		/// <summary>
		/// Subtracted when centring the work area horizontally, so that room is left for the road
		/// strip.
		/// </summary>
		private const int ROADW = 50;
		private const int MESSAGE_W = 37;
		private const int MESSAGE_H = 19;
		private const int STATUS_DIAMETER = 4;
		/// <summary>
		/// All positions set in InitializeConstants are for this 240 x 180 area and are then moved
		/// by X00 and by the extra height.
		/// </summary>
		private const int WORKAREA_WIDTH = 240;
		private const int WORKAREA_HEIGHT = 180;

		/// <summary>
		/// Size of one cell in the card sprite sheet. GetCardRect reads the sheet as a grid five
		/// cells wide.
		/// </summary>
		private const int CARD_WIDTH = 27;
		private const int CARD_HEIGHT = 36;

		private const int H_HAND_DX = 3;
		/// <summary>
		/// Seven card slots 30 pixels apart: the last one starts at 6 * 30 = 180 and ends at 180 +
		/// 27 = 207.
		/// </summary>
		private const int H_HAND_WIDTH = 207;

		/// <summary>
		/// Size of one small safety icon. DrawSafetyState takes four of them as a 2 x 2 grid from
		/// one card cell.
		/// </summary>
		private const int CARD_SMALL_SAFETY_WIDTH = 14;
		private const int CARD_SMALL_SAFETY_HEIGHT = 18;

		/// <summary>
		/// Size of one avatar. DrawPlayer reads avatar k at x = k * 15 in playersImage.
		/// </summary>
		private const int AVATAR_WIDTH = 15;
		private const int AVATAR_HEIGHT = 30;

		/// <summary>
		/// Large digit glyphs, four per indicator, taken from the row at y 0 of digitalsImage.
		/// </summary>
		private const int DIGITAL_BIG_WIDTH = 17;
		private const int DIGITAL_BIG_WIDTHx4 = 68;
		private const int DIGITAL_BIG_HEIGHT = 18;

		/// <summary>
		/// Small digit glyphs, five per indicator, taken from the row just below the large glyphs,
		/// at y DIGITAL_BIG_HEIGHT.
		/// </summary>
		private const int DIGITAL_SMALL_WIDTH = 9;
		private const int DIGITAL_SMALL_WIDTHx5 = 45;
		private const int DIGITAL_SMALL_HEIGHT = 10;

		/// <summary>
		/// Stored animation speed values. ApplyAnimSpeed scales them by 0.1, so slow, normal and
		/// fast give a base step of 1, 2 and 3 pixels.
		/// </summary>
		private const int MoveSpeedSlow = 10;
		private const int MoveSpeedNormal = 20;
		private const int MoveSpeedFast = 30;

		/// <summary>
		/// Screen positions. InitializeConstants reassigns them from their base values and then
		/// adds the offsets.
		/// </summary>
		private int MESSAGE_X;
		private int MESSAGE_Y;

		/// <summary>
		/// Positions on the computer side of the board (upper band).
		/// </summary>
		private int C_BATTLE_X;
		private int C_BATTLE_Y;
		private int C_LIMIT_X;
		private int C_LIMIT_Y;
		private int C_SAFETY_X;
		private int C_SAFETY_Y;
		private int C_SAFETY_A_X;
		private int C_SAFETY_A_Y;
		private int C_SAFETY_P_X;
		private int C_SAFETY_P_Y;
		private int C_SAFETY_E_X;
		private int C_SAFETY_E_Y;
		private int C_SAFETY_G_X;
		private int C_SAFETY_G_Y;
		private int C_DISTANCE_X;
		private int C_DISTANCE_Y;
		private int C_BIG_DISTANCE_INDICATOR_X;
		private int C_BIG_DISTANCE_INDICATOR_Y;
		private int C_SMALL_DISTANCE_INDICATOR_X;
		private int C_SMALL_DISTANCE_INDICATOR_Y;
		private int C_STATUS_INDICATOR_X;
		private int C_STATUS_INDICATOR_Y;
		private int C_PLAYER_2_X;
		private int C_PLAYER_2_Y;
		private int C_PLAYER_4_X;
		private int C_PLAYER_4_Y;

		/// <summary>
		/// Positions on the human side of the board. Most of them move down by the extra client
		/// height.
		/// </summary>
		private int H_BATTLE_X;
		private int H_BATTLE_Y;
		private int H_LIMIT_X;
		private int H_LIMIT_Y;
		private int H_SAFETY_X;
		private int H_SAFETY_Y;
		private int H_SAFETY_A_X;
		private int H_SAFETY_A_Y;
		private int H_SAFETY_P_X;
		private int H_SAFETY_P_Y;
		private int H_SAFETY_E_X;
		private int H_SAFETY_E_Y;
		private int H_SAFETY_G_X;
		private int H_SAFETY_G_Y;
		private int H_DISTANCE_X;
		private int H_DISTANCE_Y;
		private int H_BIG_DISTANCE_INDICATOR_X;
		private int H_BIG_DISTANCE_INDICATOR_Y;
		private int H_SMALL_DISTANCE_INDICATOR_X;
		private int H_SMALL_DISTANCE_INDICATOR_Y;
		private int H_STATUS_INDICATOR_X;
		private int H_STATUS_INDICATOR_Y;
		private int H_PLAYER_1_X;
		private int H_PLAYER_1_Y;
		private int H_PLAYER_3_X;
		private int H_PLAYER_3_Y;
		private int DROP_ZONE_X;
		private int DROP_ZONE_Y;
		private int H_HAND_X;
		private int H_HAND_Y;

		/// <summary>
		/// The digit glyph sheet. Its resource stream stays open while the bitmap exists, and
		/// Dispose releases both.
		/// </summary>
		private Bitmap digitalsImage;
		private Stream digitalsImageStream;

		private Bitmap playersImage;
		private Stream playersImageStream;

		/// <summary>
		/// Road and car sheets. MainForm_Load loads them only when isShowRoad is set, so they can
		/// be null; Dispose and the paint code check that flag or for null.
		/// </summary>
		private Bitmap roadImage = null;
		private Stream roadImageStream = null;

		private Bitmap carsImage = null;
		private Stream carsImageStream = null;

		/// <summary>
		/// Back buffer that _DrawTable and the other draw methods paint into through gImg. gPhys
		/// draws straight to the window and is used by MoveCard for animation frames.
		/// </summary>
		private Bitmap imgMemory;
		private Graphics gImg;
		private Graphics gPhys;

		/// <summary>
		/// Set in the constructor to the assembly's folder plus a separator. miRegularo_Click
		/// builds the rules file URL from it.
		/// </summary>
		private string path = "./";

		/// <summary>
		/// Colour key used with the card and car sheets so that pure magenta pixels are not drawn.
		/// </summary>
		private System.Drawing.Imaging.ImageAttributes attrMagentaMagenta;

		/// <summary>
		/// Base number of pixels a card moves per animation frame. MoveCard adds a distance-based
		/// term to it.
		/// </summary>
		private float MoveSpeed = 2.0f;

		/// <summary>
		/// Colour of the frame drawn around the selected card in the hand.
		/// </summary>
		private Color selectedColor = Color.Yellow;
		
		private Color compForeColor = Color.FromArgb(251, 175, 92);
		private Color compBackColor = Color.FromArgb(125, 72, 0);

		private Color humanForeColor = Color.FromArgb(124, 197, 118);
		private Color humanBackColor = Color.FromArgb(0, 88, 37);
		
		/// <summary>
		/// Packed RGB values made fully opaque by giving alpha 255.
		/// </summary>
		private Color compTableColor = Color.FromArgb(255, Color.FromArgb(16225308));
		private Color humanTableColor = Color.FromArgb(255, Color.FromArgb(3716425));

		#region Localization menu

		private MenuItem miAction;
		private System.Windows.Forms.MenuItem miExit;
		private System.Windows.Forms.MenuItem miMenu;
		private System.Windows.Forms.MenuItem miLanguage;
		private System.Windows.Forms.MenuItem miAboutEsperanto;
		private System.Windows.Forms.MenuItem miRegularo;
		private System.Windows.Forms.MenuItem miH2;
		private System.Windows.Forms.MenuItem miH3;

		private System.Windows.Forms.MenuItem miEsperanto;

		private System.Windows.Forms.MenuItem miNewGame2;
		private System.Windows.Forms.MenuItem miNewGame3;
		private System.Windows.Forms.MenuItem miNewGame4;

		private System.Windows.Forms.MenuItem miOptions;
		private System.Windows.Forms.MenuItem miDifficulty;
		private System.Windows.Forms.MenuItem miMaxPoints;
		private System.Windows.Forms.MenuItem miDifficultyEasy;
		private System.Windows.Forms.MenuItem miDifficultyNormal;
		private System.Windows.Forms.MenuItem miMaxPoints5000;
		private System.Windows.Forms.MenuItem miMaxPoints10000;
		private System.Windows.Forms.MenuItem miMaxPoints20000;
		private System.Windows.Forms.MenuItem miMaxPoints50000;
		private System.Windows.Forms.MenuItem miAnimationSpeed;
		private System.Windows.Forms.MenuItem miAnimationSlow;
		private System.Windows.Forms.MenuItem miAnimationNormal;
		private System.Windows.Forms.MenuItem miAnimationFast;
		private System.Windows.Forms.MenuItem miDifficultyAverage;

		#endregion

		/// <summary>
		/// Backing field of the Difficulty property.
		/// </summary>
		private MilleBornes.Game.GameDifficulty gameDifficulty;

		/// <summary>
		/// X00 is the horizontal offset of the work area and Y00 its vertical offset, set to 0 in
		/// InitializeConstants. Y02 is the y where the lower part of the table image starts.
		/// </summary>
		private int X00 = 0,
			Y00 = 0,
			Y02;

		/// <summary>
		/// Set by InitializeConstants when the form is larger than the work area. They choose
		/// whether a road is drawn, and whether it goes to the right (landscape) or in the middle
		/// (portrait).
		/// </summary>
		bool isLandscape = false;
		bool isShowRoad = false;
		private System.Windows.Forms.MenuItem miStatistiko;

		private System.Windows.Forms.MenuItem miRussian;
		private System.Windows.Forms.MenuItem miEnglish;
		private System.Windows.Forms.MenuItem miFrench;
		/// <summary>
		/// Scores at the start of the current hand: zeroed by NewGame and copied from the game by
		/// ContinueGame. The cars show these plus the score of the hand in progress.
		/// </summary>
		int totalHScore = 0, totalCScore = 0;
		
		/// <summary>
		/// Each call sets every position back to its base value before adding offsets, so it can
		/// run again on resize without the offsets adding up.
		/// </summary>
		private void InitializeConstants() {
			if (this.Width > WORKAREA_WIDTH || this.Height > WORKAREA_WIDTH) {
				isShowRoad = true;
				isLandscape = this.Width > this.Height;
			}

			this.MESSAGE_X = 85;
			this.MESSAGE_Y = 52;

			this.C_BATTLE_X	= 62	;
			this.C_BATTLE_Y	= 6		;	//4+2
			this.C_LIMIT_X		=91		;
			this.C_LIMIT_Y		=6		;	//4+2
			this.C_SAFETY_X		=120	;
			this.C_SAFETY_Y		=6		;	//4+2
			this.C_SAFETY_A_X	=120	;
			this.C_SAFETY_A_Y	=5		;
			this.C_SAFETY_P_X	=136	;
			this.C_SAFETY_P_Y	=5		;
			this.C_SAFETY_E_X	=120	;
			this.C_SAFETY_E_Y	=25		;
			this.C_SAFETY_G_X	=136	;
			this.C_SAFETY_G_Y	=25		;
			this.C_DISTANCE_X	=152	;
			this.C_DISTANCE_Y	=6		;	//4+2
			this.C_BIG_DISTANCE_INDICATOR_X	=10		;	//4+0+2+2+2
			this.C_BIG_DISTANCE_INDICATOR_Y	=53		;
			this.C_SMALL_DISTANCE_INDICATOR_X=8		;	//0+0+2+2+0+0+2+2
			this.C_SMALL_DISTANCE_INDICATOR_Y=39	;	//0+0+2+2+33+0+2+0
			this.C_STATUS_INDICATOR_X		=HH1	;	//77
			this.C_STATUS_INDICATOR_Y		=56		;	//2+44+6+4
			this.C_PLAYER_2_X	=24		;
			this.C_PLAYER_2_Y	=5		;	//2+0+3
			this.C_PLAYER_4_X	=206	;
			this.C_PLAYER_4_Y	=5		;	//2+0+3

			this.H_BATTLE_X		=62		;
			this.H_BATTLE_Y		=88		;
			this.H_LIMIT_X		=91		;
			this.H_LIMIT_Y		=88		;
			this.H_SAFETY_X		=120	;
			this.H_SAFETY_Y		=AH1	;
			this.H_SAFETY_A_X	=120	;
			this.H_SAFETY_A_Y	=AH1	;
			this.H_SAFETY_P_X	=136	;
			this.H_SAFETY_P_Y	=AH1	;
			this.H_SAFETY_E_X	=120	;
			this.H_SAFETY_E_Y	=107	;
			this.H_SAFETY_G_X	=136	;
			this.H_SAFETY_G_Y	=107	;
			this.H_DISTANCE_X	=152	;
			this.H_DISTANCE_Y	=88		;
			this.H_BIG_DISTANCE_INDICATOR_X	=166	;
			this.H_BIG_DISTANCE_INDICATOR_Y	=53		;
			this.H_SMALL_DISTANCE_INDICATOR_X=188	;
			this.H_SMALL_DISTANCE_INDICATOR_Y=75	;
			this.H_STATUS_INDICATOR_X		=161	;
			this.H_STATUS_INDICATOR_Y		=56		;

			this.H_PLAYER_1_X	=24		;
			this.H_PLAYER_1_Y	=90		;	//AH1+3

			this.H_PLAYER_3_X	=206	;
			this.H_PLAYER_3_Y	=90		;	//AH1+3
			
			this.DROP_ZONE_X	=122	;
			this.DROP_ZONE_Y	=HH2	;

			this.H_HAND_X		=16		;
			this.H_HAND_Y		=140	;

			// Centres the work area and leaves room for the road. For example, a client width of
			// 320 gives X00 = (320 - 240 - 50) / 2 = 15; a width of 240 or less gives 0.
			this.X00		=(this.ClientSize.Width>WORKAREA_WIDTH)?(this.ClientSize.Width - WORKAREA_WIDTH-ROADW)/2:0;
			this.Y00		=0;
			// The message, the computer-side items, the drop zone and the human indicators sit in
			// the upper band, so they move only by X00 and Y00.
			this.MESSAGE_X			+=X00;
			this.MESSAGE_Y			+=Y00;
			this.C_BATTLE_X			+=X00;
			this.C_BATTLE_Y			+=Y00;
			this.C_LIMIT_X			+=X00;
			this.C_LIMIT_Y			+=Y00;
			this.C_SAFETY_X			+=X00;
			this.C_SAFETY_Y			+=Y00;
			this.C_SAFETY_A_X		+=X00;
			this.C_SAFETY_A_Y		+=Y00;
			this.C_SAFETY_P_X		+=X00;
			this.C_SAFETY_P_Y		+=Y00;
			this.C_SAFETY_E_X		+=X00;
			this.C_SAFETY_E_Y		+=Y00;
			this.C_SAFETY_G_X		+=X00;
			this.C_SAFETY_G_Y		+=Y00;
			this.C_DISTANCE_X		+=X00;
			this.C_DISTANCE_Y		+=Y00;
			this.C_BIG_DISTANCE_INDICATOR_X		+=X00;
			this.C_BIG_DISTANCE_INDICATOR_Y		+=Y00;
			this.C_SMALL_DISTANCE_INDICATOR_X	+=X00;
			this.C_SMALL_DISTANCE_INDICATOR_Y	+=Y00;
			this.C_STATUS_INDICATOR_X			+=X00;
			this.C_STATUS_INDICATOR_Y			+=Y00;
			this.C_PLAYER_2_X					+=X00;
			this.C_PLAYER_2_Y					+=Y00;
			this.C_PLAYER_4_X					+=X00;
			this.C_PLAYER_4_Y					+=Y00;
			this.DROP_ZONE_X					+=X00;
			this.DROP_ZONE_Y					+=Y00;
			this.H_BIG_DISTANCE_INDICATOR_X		+=X00;
			this.H_BIG_DISTANCE_INDICATOR_Y		+=Y00;
			this.H_SMALL_DISTANCE_INDICATOR_X	+=X00;
			this.H_SMALL_DISTANCE_INDICATOR_Y	+=Y00;
			this.H_STATUS_INDICATOR_X			+=X00;
			this.H_STATUS_INDICATOR_Y			+=Y00;

			// Extra height beyond 180 pushes the lower band down. With the client height of 268
			// set in InitializeComponent, ddy is 88, Y02 = 0 + 88 + 87 = 175, and H_HAND_Y becomes
			// 228.
			int ddy = this.ClientSize.Height - WORKAREA_HEIGHT;
			this.Y02	=Y00+ddy+AH1;

			this.H_BATTLE_X			+=X00;
			this.H_BATTLE_Y			+=ddy;
			this.H_LIMIT_X			+=X00;
			this.H_LIMIT_Y			+=ddy;
			this.H_SAFETY_X			+=X00;
			this.H_SAFETY_Y			+=ddy;
			this.H_SAFETY_A_X		+=X00;
			this.H_SAFETY_A_Y		+=ddy;
			this.H_SAFETY_P_X		+=X00;
			this.H_SAFETY_P_Y		+=ddy;
			this.H_SAFETY_E_X		+=X00;
			this.H_SAFETY_E_Y		+=ddy;
			this.H_SAFETY_G_X		+=X00;
			this.H_SAFETY_G_Y		+=ddy;
			this.H_DISTANCE_X		+=X00;
			this.H_DISTANCE_Y		+=ddy;
			this.H_PLAYER_1_X		+=X00;
			this.H_PLAYER_1_Y		+=ddy;
			this.H_PLAYER_3_X		+=X00;
			this.H_PLAYER_3_Y		+=ddy;
			this.H_HAND_X			+=X00;
			this.H_HAND_Y			+=ddy;
		}

		/// <summary>
		/// Order matters here. Layout and menus come first. SaveOptions then applies the locale,
		/// which Localize and OnSelectChanged read from Locale.Current. _Initialize creates the
		/// back buffer last.
		/// </summary>
		public MainForm() {
			InitializeConstants();
			//
			// Required for Windows Form Designer support
			//

			this.InitializeComponent();
			// The low and high keys are the same, so only exact magenta (255, 0, 255) is left out.
			attrMagentaMagenta = new System.Drawing.Imaging.ImageAttributes();
			attrMagentaMagenta.SetColorKey(
				Color.FromArgb(255, 0xff, 0, 255),
				Color.FromArgb(255, 0xff, 0, 255));

			string workDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			this.path = workDir + Path.DirectorySeparatorChar;

			// Fallback values; LoadOptions overwrites all four.
			string locale = null;
			int maxPoints = 5000;
			Game.GameDifficulty difficulty = Game.GameDifficulty.DIFFICULTY_EASY;
			int animationSpeed = MoveSpeedNormal;
			this.LoadOptions(ref locale, ref maxPoints, ref difficulty, ref animationSpeed);

			// A null locale (stored as "Default") or an unknown code falls back to "eo", and
			// Esperanto is checked.
			bool localeFound = false;
			if ("eo".Equals(locale)) {
				this.miEsperanto.Checked = true;
				localeFound = true;
			} else if ("en".Equals(locale)) {
				this.miEnglish.Checked = true;
				localeFound = true;
			} else if ("ru".Equals(locale)) {
				this.miRussian.Checked = true;
				localeFound = true;
			} else if ("fr".Equals(locale)) {
				this.miFrench.Checked = true;
				localeFound = true;
			}
			if (!localeFound) {
				locale = "eo";
				this.miEsperanto.Checked = true;
			}

			// Clears every max points item and then checks one. Any value other than the four menu
			// values becomes 5000.
			foreach (MenuItem mi in this.miMaxPoints.MenuItems)
				mi.Checked = false;
			switch (maxPoints) {
				case 5000:
					this.miMaxPoints5000.Checked = true;
					break;
				case 10000:
					this.miMaxPoints10000.Checked = true;
					break;
				case 20000:
					this.miMaxPoints20000.Checked = true;
					break;
				case 50000:
					this.miMaxPoints50000.Checked = true;
					break;
				default :
					this.miMaxPoints5000.Checked = true;
					maxPoints = 5000;
					break;
			}

			// Passing false skips OnUpdateGame, so no repaint is asked for while the form is still
			// being built.
			this.ApplyDifficulty(difficulty, false);

			this.ApplyMaxPoints(maxPoints);

			// Only the slow and fast values are kept as they are; any other stored number becomes
			// the normal speed.
			switch (animationSpeed) {
				case MoveSpeedSlow:
					this.miAnimationSlow.Checked = true;
					this.miAnimationNormal.Checked = false;
					this.miAnimationFast.Checked = false;
					break;
				case MoveSpeedFast:
					this.miAnimationSlow.Checked = false;
					this.miAnimationNormal.Checked = false;
					this.miAnimationFast.Checked = true;
					break;
				default :
					this.miAnimationSlow.Checked = false;
					this.miAnimationNormal.Checked = true;
					this.miAnimationFast.Checked = false;
					animationSpeed = MoveSpeedNormal;
					break;
			}
			// Writes the corrected values back, so a bad registry entry is replaced. It also
			// applies the locale, the max points and the animation speed; MoveSpeed gets its value
			// here.
			this.SaveOptions(locale, maxPoints, this.Difficulty, animationSpeed);

			this.Localize();
			this.OnSelectChanged();

			_Initialize();
		}

		/// <summary>
		/// Creates the key with default values on first run. Each value is read through ToString
		/// and int.Parse, so a string or a number in the registry both work, but text that is not a
		/// number throws FormatException.
		/// </summary>
		private void LoadOptions(ref string optLocale, ref int optMaxPoints, ref Game.GameDifficulty optDifficulty, ref int optAnimSpeed) {
			// CreateSubKey opens the key if it exists, otherwise it creates it.
			RegistryKey softwareKey = Registry.CurrentUser.CreateSubKey("Software");
			RegistryKey pocketMilleBornesKey = softwareKey.OpenSubKey("PocketMilleBornes");
			if (pocketMilleBornesKey == null) {
				pocketMilleBornesKey = softwareKey.CreateSubKey("PocketMilleBornes");
				pocketMilleBornesKey.SetValue("Locale", "Default");
				pocketMilleBornesKey.SetValue("MaxPoints", 5000);
				pocketMilleBornesKey.SetValue("Difficulty", 1);
				pocketMilleBornesKey.SetValue("AnimSpeed", MoveSpeedNormal);
			}

			// The stored "Default" is turned into null, and the constructor then picks Esperanto.
			optLocale = pocketMilleBornesKey.GetValue("Locale", "Default").ToString();
			if (optLocale == "Default")
				optLocale = null;
			optMaxPoints = int.Parse(pocketMilleBornesKey.GetValue("MaxPoints", 5000).ToString());
			// The stored integer is cast to the enum unchecked; ApplyDifficulty turns an unknown
			// value into Easy.
			optDifficulty = (Game.GameDifficulty)int.Parse(pocketMilleBornesKey.GetValue("Difficulty", 1).ToString());
			optAnimSpeed = int.Parse(pocketMilleBornesKey.GetValue("AnimSpeed", MoveSpeedNormal).ToString());

			pocketMilleBornesKey.Close();
			softwareKey.Close();
		}

		/// <summary>
		/// Applies the locale, then saves each setting through helpers that also apply their value
		/// to the form.
		/// </summary>
		private void SaveOptions(string optLocale, int optMaxPoints, Game.GameDifficulty optDifficulty, int optAnimSpeed) {
			Locale.applyLocale(optLocale);
			this.SaveOptionsLocale(optLocale);
			this.SaveOptionsMaxPoints(optMaxPoints);
			this.SaveOptionsDifficulty(optDifficulty);
			this.SaveOptionsAnimSpeed(optAnimSpeed);
		}

		/// <summary>
		/// A null locale is stored as "eo", so after the first save the key no longer holds
		/// "Default".
		/// </summary>
		private void SaveOptionsLocale(string optLocale) {
			RegistryKey softwareKey = Registry.CurrentUser.CreateSubKey("Software");
			RegistryKey pocketMilleBornesKey = softwareKey.CreateSubKey("PocketMilleBornes");
			if (optLocale == null)
				optLocale = "eo";
			pocketMilleBornesKey.SetValue("Locale", optLocale);
			pocketMilleBornesKey.Close();
			softwareKey.Close();
		}

		/// <summary>
		/// Applies the value to gameMaxScore before saving; a game already running keeps its own
		/// max score until NewGame.
		/// </summary>
		private void SaveOptionsMaxPoints(int optMaxPoints) {
			this.ApplyMaxPoints(optMaxPoints);
			RegistryKey softwareKey = Registry.CurrentUser.CreateSubKey("Software");
			RegistryKey pocketMilleBornesKey = softwareKey.CreateSubKey("PocketMilleBornes");
			pocketMilleBornesKey.SetValue("MaxPoints", optMaxPoints);
			pocketMilleBornesKey.Close();
			softwareKey.Close();
		}

		/// <summary>
		/// Updates the menu checks and the current game, and repaints, before saving.
		/// </summary>
		private void SaveOptionsDifficulty(Game.GameDifficulty optDifficulty) {
			this.ApplyDifficulty(optDifficulty, true);
			RegistryKey softwareKey = Registry.CurrentUser.CreateSubKey("Software");
			RegistryKey pocketMilleBornesKey = softwareKey.CreateSubKey("PocketMilleBornes");
			pocketMilleBornesKey.SetValue("Difficulty", (int)optDifficulty);
			pocketMilleBornesKey.Close();
			softwareKey.Close();
		}

		private void SaveOptionsAnimSpeed(int optAnimSpeed) {
			this.ApplyAnimSpeed(optAnimSpeed);
			RegistryKey softwareKey = Registry.CurrentUser.CreateSubKey("Software");
			RegistryKey pocketMilleBornesKey = softwareKey.CreateSubKey("PocketMilleBornes");
			pocketMilleBornesKey.SetValue("AnimSpeed", optAnimSpeed);
			pocketMilleBornesKey.Close();
			softwareKey.Close();
		}

		private void ApplyMaxPoints(int points) {
			this.gameMaxScore = points;
		}

		/// <summary>
		/// Keeps exactly one difficulty item checked and turns any unknown value into Easy. It then
		/// sets Difficulty and passes it to the current game. When updateGame is true it repaints
		/// and refreshes the action text, because OnSelectChanged shows that text only in Easy.
		/// </summary>
		private void ApplyDifficulty(Game.GameDifficulty dif, bool updateGame) {
			switch (dif) {
				case Game.GameDifficulty.DIFFICULTY_AVERAGE:
					this.miDifficultyEasy.Checked = false;
					this.miDifficultyNormal.Checked = false;
					this.miDifficultyAverage.Checked = true;
					break;
				case Game.GameDifficulty.DIFFICULTY_NORMAL:
					this.miDifficultyEasy.Checked = false;
					this.miDifficultyNormal.Checked = true;
					this.miDifficultyAverage.Checked = false;
					break;
				case Game.GameDifficulty.DIFFICULTY_EASY :
				default :
					dif = Game.GameDifficulty.DIFFICULTY_EASY;
					this.miDifficultyEasy.Checked = true;
					this.miDifficultyNormal.Checked = false;
					this.miDifficultyAverage.Checked = false;
					break;
			}
			this.Difficulty = dif;
			game.applyDifficulty(this.Difficulty);
			if (updateGame) {
				this.OnUpdateGame();
			}
		}

		/// <summary>
		/// For example, the normal value 20 gives 0.1 * 20 = 2.0 pixels per frame.
		/// </summary>
		private void ApplyAnimSpeed(float speed) {
			this.MoveSpeed = 0.1f * speed;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// The locale is closed and the image resources released before _Release frees the back
			// buffer and window Graphics. base.Dispose runs last. Application.Exit closes the form
			// and then disposes it again, and the locale can be closed only once.
			if (this.IsDisposed)
				return;
			Locale.Current.Close();

			this.digitalsImage.Dispose();
			this.digitalsImageStream.Close();

			this.playersImage.Dispose();
			this.playersImageStream.Close();

			// The road and car images exist only when isShowRoad was set at load time.
			if (this.roadImage != null) {
				this.roadImage.Dispose();
				this.roadImageStream.Close();
			}
			if (this.carsImage != null) {
				this.carsImage.Dispose();
				this.carsImageStream.Close();
			}

			_Release();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.mainMenu1 = new System.Windows.Forms.MainMenu();

			this.miMenu = new System.Windows.Forms.MenuItem();
			this.miNewGame4 = new System.Windows.Forms.MenuItem();
			this.miNewGame3 = new System.Windows.Forms.MenuItem();
			this.miNewGame2 = new System.Windows.Forms.MenuItem();
			this.miH2 = new System.Windows.Forms.MenuItem();
			this.miOptions = new System.Windows.Forms.MenuItem();
			this.miLanguage = new System.Windows.Forms.MenuItem();
			this.miEsperanto = new System.Windows.Forms.MenuItem();
			this.miRussian = new System.Windows.Forms.MenuItem();
			this.miEnglish = new System.Windows.Forms.MenuItem();

			this.miDifficulty = new System.Windows.Forms.MenuItem();
			this.miDifficultyEasy = new System.Windows.Forms.MenuItem();
			this.miDifficultyNormal = new System.Windows.Forms.MenuItem();
			this.miDifficultyAverage = new System.Windows.Forms.MenuItem();

			this.miMaxPoints = new System.Windows.Forms.MenuItem();

			this.miMaxPoints5000 = new System.Windows.Forms.MenuItem();
			this.miMaxPoints10000 = new System.Windows.Forms.MenuItem();
			this.miMaxPoints20000 = new System.Windows.Forms.MenuItem();
			this.miMaxPoints50000 = new System.Windows.Forms.MenuItem();

			this.miAnimationSpeed = new System.Windows.Forms.MenuItem();
			this.miAnimationSlow = new System.Windows.Forms.MenuItem();
			this.miAnimationNormal = new System.Windows.Forms.MenuItem();
			this.miAnimationFast = new System.Windows.Forms.MenuItem();

			this.miH3 = new System.Windows.Forms.MenuItem();
			this.miStatistiko = new System.Windows.Forms.MenuItem();
			this.miRegularo = new System.Windows.Forms.MenuItem();
			this.miAboutEsperanto = new System.Windows.Forms.MenuItem();
			this.miExit = new System.Windows.Forms.MenuItem();
			this.miAction = new MenuItem();
			this.miFrench = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();

			this.mainMenu1.MenuItems.Add(this.miMenu);
			this.mainMenu1.MenuItems.Add(this.miAction);

			this.miMenu.MenuItems.Add(this.miNewGame4);
			this.miMenu.MenuItems.Add(this.miNewGame3);
			this.miMenu.MenuItems.Add(this.miNewGame2);
			this.miMenu.MenuItems.Add(this.miH2);
			this.miMenu.MenuItems.Add(this.miOptions);
			this.miMenu.MenuItems.Add(this.miH3);
			this.miMenu.MenuItems.Add(this.miStatistiko);
			this.miMenu.MenuItems.Add(this.miRegularo);
			this.miMenu.MenuItems.Add(this.miAboutEsperanto);
			this.miMenu.MenuItems.Add(this.miExit);

			this.miMenu.Text = "Menu";
			this.miMenu.Click += new EventHandler(this.miMenu_Click);

			this.miNewGame4.Text = "4 players";
			this.miNewGame4.Click += new EventHandler(this.miNewGame4_Click);
			this.miNewGame3.Text = "3 players";
			this.miNewGame3.Click += new EventHandler(this.miNewGame3_Click);
			this.miNewGame2.Text = "2 players";
			this.miNewGame2.Click += new EventHandler(this.miNewGame2_Click);
			this.miH2.Text = "-";

			this.miOptions.MenuItems.Add(this.miLanguage);
			this.miOptions.MenuItems.Add(this.miDifficulty);
			this.miOptions.MenuItems.Add(this.miMaxPoints);
			this.miOptions.MenuItems.Add(this.miAnimationSpeed);
			this.miOptions.Text = "Options";

			this.miLanguage.MenuItems.Add(this.miEsperanto);
			this.miLanguage.MenuItems.Add(this.miRussian);
			this.miLanguage.MenuItems.Add(this.miEnglish);
			this.miLanguage.MenuItems.Add(this.miFrench);
			this.miLanguage.Text = "Language";

			this.miEsperanto.Text = "Esperanto";
			this.miEsperanto.Click += new EventHandler(this.miDefaultLanguage_Click);
			this.miRussian.Text = "Русский";
			this.miRussian.Click += new EventHandler(this.miRussian_Click);
			this.miEnglish.Text = "English";
			this.miEnglish.Click += new EventHandler(this.miEnglish_Click);

			this.miDifficulty.MenuItems.Add(this.miDifficultyEasy);
			this.miDifficulty.MenuItems.Add(this.miDifficultyNormal);
			this.miDifficulty.MenuItems.Add(this.miDifficultyAverage);
			this.miDifficulty.Text = "Difficulty";

			this.miDifficultyEasy.Text = "Easy";
			this.miDifficultyEasy.Click += new EventHandler(this.miDifficultyEasy_Click);
			this.miDifficultyNormal.Text = "Normal";
			this.miDifficultyNormal.Click += new EventHandler(this.miDifficultyNormal_Click);
			this.miDifficultyAverage.Text = "Average";
			this.miDifficultyAverage.Click += new EventHandler(this.miDifficultyAverage_Click);

			this.miMaxPoints.MenuItems.Add(this.miMaxPoints5000);
			this.miMaxPoints.MenuItems.Add(this.miMaxPoints10000);
			this.miMaxPoints.MenuItems.Add(this.miMaxPoints20000);
			this.miMaxPoints.MenuItems.Add(this.miMaxPoints50000);
			this.miMaxPoints.Text = "Max Points";

			this.miMaxPoints5000.Text = "5000";
			this.miMaxPoints5000.Click += new EventHandler(this.miMaxPoints_Click);
			this.miMaxPoints10000.Text = "10000";
			this.miMaxPoints10000.Click += new EventHandler(this.miMaxPoints_Click);
			this.miMaxPoints20000.Text = "20000";
			this.miMaxPoints20000.Click += new EventHandler(this.miMaxPoints_Click);
			this.miMaxPoints50000.Text = "50000";
			this.miMaxPoints50000.Click += new EventHandler(this.miMaxPoints_Click);

			this.miAnimationSpeed.MenuItems.Add(this.miAnimationSlow);
			this.miAnimationSpeed.MenuItems.Add(this.miAnimationNormal);
			this.miAnimationSpeed.MenuItems.Add(this.miAnimationFast);
			this.miAnimationSpeed.Text = "Animation Speed";

			this.miAnimationSlow.Text = "Slow";
			this.miAnimationSlow.Click += new EventHandler(this.miAnimationSlow_Click);
			this.miAnimationNormal.Text = "Normal";
			this.miAnimationNormal.Click += new EventHandler(this.miAnimationNormal_Click);
			this.miAnimationFast.Text = "Fast";
			this.miAnimationFast.Click += new EventHandler(this.miAnimationFast_Click);

			this.miH3.Text = "-";

			this.miStatistiko.Text = "Statistiko";
			this.miStatistiko.Click += new System.EventHandler(this.miStatistiko_Click);
			this.miRegularo.Text = "Regularo";
			this.miRegularo.Click += new EventHandler(this.miRegularo_Click);
			this.miAboutEsperanto.Text = "ESPERANTO";
			this.miAboutEsperanto.Click += new EventHandler(this.miAboutEsperanto_Click);
			this.miExit.Text = "Exit";
			this.miExit.Click += new EventHandler(this.miExit_Click);

			this.miAction.Text = "";
			this.miAction.Click += new EventHandler(this.miAction_Click);

			this.miFrench.Text = "Français";
			this.miFrench.Click += new EventHandler(this.miFrench_Click);

			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(WORKAREA_WIDTH, WORKAREA_HEIGHT+88);
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.Text = "Pocket Mille Bornes QVGA";
			this.Load += new EventHandler(this.MainForm_Load);
			this.Paint += new PaintEventHandler(this.MainForm_Paint);
			this.MouseDown += new MouseEventHandler(this.MainForm_MouseDown);
			this.Resize += new EventHandler(this.MainForm_Resize);
			this.KeyDown += new KeyEventHandler(this.MainForm_KeyDown);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The form's message loop runs on a single-threaded apartment thread.
		/// </summary>
		[STAThread]
		static void Main() {
			Application.Run(new MainForm());
		}

		/// <summary>
		/// The using block disposes the dialog after it closes.
		/// </summary>
		private void miAboutEsperanto_Click(object sender, EventArgs e) {
			using(AboutDlg dlg = new AboutDlg()) {
				dlg.ShowDialog();
			}
		}
		/// <summary>
		/// Marks a key as handled and does nothing else.
		/// </summary>
		private void MainForm_KeyDownStub(object sender, System.Windows.Forms.KeyEventArgs e) {
			e.Handled = true;
		}

		/// <summary>
		/// Return starts a 4-player game when none is running; in Easy it otherwise plays the
		/// selected card. Left and Right step the selection, digits 1 to 7 jump to slots 0 to 6,
		/// and Up or Down switch drop mode on or off. Every key is marked as handled.
		/// </summary>
		private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.KeyCode == Keys.Return)
				if (!game.GameStarted) {
					this.NewGame(Game.GameRule.GAME_RULE_4_PLAYERS, this.Difficulty, this.gameMaxScore);
				} else {
					if (Difficulty == Game.GameDifficulty.DIFFICULTY_EASY)
						this.game.HumanTurn(this.Human);
				}
			else if (e.KeyCode == Keys.Left) {
				Human.SelectedCard--;
				this.invalidateHand();
			} else if (e.KeyCode == Keys.Right) {
				Human.SelectedCard++;
				this.invalidateHand();
			} else if (e.KeyCode == Keys.D1) {
				Human.SelectedCard = 0;
				this.invalidateHand();
			} else if (e.KeyCode == Keys.D2) {
				Human.SelectedCard = 1;
				this.invalidateHand();
			} else if (e.KeyCode == Keys.D3) {
				Human.SelectedCard = 2;
				this.invalidateHand();
			} else if (e.KeyCode == Keys.D4) {
				Human.SelectedCard = 3;
				this.invalidateHand();
			} else if (e.KeyCode == Keys.D5) {
				Human.SelectedCard = 4;
				this.invalidateHand();
			} else if (e.KeyCode == Keys.D6) {
				Human.SelectedCard = 5;
				this.invalidateHand();
			} else if (e.KeyCode == Keys.D7) {
				Human.SelectedCard = 6;
				this.invalidateHand();
			} else if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up) {
				// Drop mode changes the action the selected card would take, so the action text is
				// refreshed too.
				Human.IsDropCard = !Human.IsDropCard;
				this.invalidateHand();
				this.OnSelectChanged();
			}
			e.Handled = true;
		}

		/// <summary>
		/// Invalidates the hand with a 5-pixel margin on each side: 217 x 46 pixels starting 5
		/// pixels above and left of the first slot.
		/// </summary>
		private void invalidateHand() {
			this.Invalidate(new Rectangle(H_HAND_X - 5, H_HAND_Y - 5, H_HAND_WIDTH + 10, CARD_HEIGHT + 10));
		}

		/// <summary>
		/// The human is player 0 of the current game, so after NewGame this refers to the new
		/// game's player.
		/// </summary>
		private Player Human {
			get {
				return game[0];
			}
		}

		/// <summary>
		/// This is left empty on purpose. MainForm_Paint covers the whole client area from
		/// imgMemory, so erasing first would only add flicker.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
		}

		/// <summary>
		/// Draws the last count digits of distance. Prepending "0000" pads short numbers: 725 with
		/// count 4 gives "0000725", and the loop reads "0725" from the right. A number longer than
		/// count shows only its low digits, so 12345 with count 4 shows 2345.
		/// </summary>
		private void DrawDistance(Graphics g, int x, int y, int distance, Color foreColor, Color backColor, int dWidth, int dHeight, int count, int dImgY) {
			string str = "0000" + distance.ToString();

			// The digits are built in a scratch image filled with foreColor. Glyphs are drawn with
			// white left out, so white parts of a glyph keep foreColor.
			Bitmap memoryImage = new Bitmap(count * dWidth, dHeight);
			Graphics gImg = Graphics.FromImage(memoryImage);
			using (SolidBrush sb = new SolidBrush(foreColor)) {
				gImg.FillRectangle(sb, 0, 0, memoryImage.Width, memoryImage.Height);
			}

			ImageAttributes attrs = new ImageAttributes();
			attrs.SetColorKey(Color.White, Color.White);

			int i = count - 1;
			int j = str.Length - 1;
			while (i >= 0) {
				String sDigit = str.Substring(j, 1);
				int digitNum = int.Parse(sDigit);
				Rectangle destRect = new Rectangle(i * dWidth, 0, dWidth, dHeight);
				// Glyph d starts at x = d * dWidth in the row at dImgY; for example, a large 7 is
				// read from x 119.
				gImg.DrawImage(this.digitalsImage, destRect, digitNum * dWidth, dImgY, dWidth, dHeight, GraphicsUnit.Pixel, attrs);
				--i;
				--j;
			}

			// The target is filled with backColor, and the scratch image is drawn with black left
			// out. Black parts of a glyph therefore show backColor and white parts show foreColor.
			ImageAttributes attrs2 = new ImageAttributes();
			attrs2.SetColorKey(Color.Black, Color.Black);
			Rectangle blitRect = new Rectangle(x, y, count * dWidth, dHeight);
			using (SolidBrush sb = new SolidBrush(backColor)) {
				g.FillRectangle(sb, blitRect);
			}
			g.DrawImage(memoryImage, blitRect, 0, 0, memoryImage.Width, memoryImage.Height, GraphicsUnit.Pixel, attrs2);
			attrs.Dispose();
			attrs2.Dispose();
			gImg.Dispose();
			memoryImage.Dispose();
		}

		private void MoveCard(int x0, int y0, int x1, int y1, Card c) {
			this.MoveCard(x0, y0, x1, y1, GetCardRect(c.Type));
		}
		
		/// <summary>
		/// Refresh first brings the window and the back buffer up to date. Each frame covers the
		/// union of the old and new card rectangles. It starts with magenta, copies the back buffer
		/// at the old position to erase the previous frame, draws the card at the new position, and
		/// blits to the window with magenta left out.
		/// </summary>
		private void MoveCard(int x0, int y0, int x1, int y1, Rectangle srcRect) {
			Refresh();
			SolidBrush magentaBrush = new SolidBrush(Color.Magenta);
			Rectangle oldRect = new Rectangle(x0, y0, CARD_WIDTH, CARD_HEIGHT);
			float currX = x0, currY = y0;
			float dist = (float)System.Math.Sqrt((x0-x1)*(x0-x1) + (y0-y1)*(y0-y1));
			float _sin = (y1-y0)/dist;
			float _cos = (x1-x0)/dist;
			// The step grows with distance. For a 100-pixel move at normal speed, step = 2 + 2 =
			// 4, so stepCount = 25 and 26 frames are drawn 10 ms apart, the last one placed
			// exactly on the target.
			float step = MoveSpeed + (float)System.Math.Floor(dist/50);
			float dX = step * _cos;
			float dY = step * _sin;
			int stepCount = (int)System.Math.Round(dist/step);
			int x=x0, y=y0;
			while (stepCount >= 0) {
				// The last frame snaps to (x1, y1) so rounding in the float path cannot leave the
				// card off target. It stays on screen until the next Paint redraws from game
				// state.
				if (stepCount == 0) {
					x = x1;
					y = y1;
				} else {
					x = (int)currX;
					y = (int)currY;
				}
				Rectangle newRect = new Rectangle(x, y, CARD_WIDTH, CARD_HEIGHT);
				Rectangle unionRect = Rectangle.Union(oldRect, newRect);
				Bitmap stepImage = new Bitmap(unionRect.Width, unionRect.Height);
				Graphics gStep = Graphics.FromImage(stepImage);
				gStep.FillRectangle(magentaBrush, 0,0,unionRect.Width,unionRect.Height);
				Rectangle rt1 = new Rectangle(oldRect.X-unionRect.X,oldRect.Y-unionRect.Y,oldRect.Width,oldRect.Height);
				Rectangle rt2 = new Rectangle(newRect.X-unionRect.X,newRect.Y-unionRect.Y,newRect.Width,newRect.Height);
				gStep.DrawImage(imgMemory,rt1,oldRect,GraphicsUnit.Pixel);
				gStep.DrawImage(Locale.Current.CardsImageBitmap,rt2,srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height, GraphicsUnit.Pixel, attrMagentaMagenta);
				gPhys.DrawImage(stepImage,unionRect,0,0,stepImage.Width,stepImage.Height,GraphicsUnit.Pixel, attrMagentaMagenta);

				gStep.Dispose();
				stepImage.Dispose();

				oldRect = new Rectangle(x, y, CARD_WIDTH, CARD_HEIGHT);
				currX += dX;
				currY += dY;
				--stepCount;
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// The back buffer matches the client size at the moment of the call. _Release must run
		/// before this is called again.
		/// </summary>
		private void _Initialize() {
			this.imgMemory = new System.Drawing.Bitmap(this.ClientSize.Width, this.ClientSize.Height);
			this.gImg = Graphics.FromImage(this.imgMemory);
			this.gPhys = this.CreateGraphics();
		}

		/// <summary>
		/// Frees what _Initialize created and clears the fields.
		/// </summary>
		private void _Release() {
			this.gPhys.Dispose();
			this.gImg.Dispose();
			this.imgMemory.Dispose();
			this.gPhys = null;
			this.gImg = null;
			this.imgMemory = null;
		}

		#region DrawFunctions

		private Rectangle GetCardRect(Card.CardType ct) {
			return GetCardRect((int)ct);
		}
		
		/// <summary>
		/// Cells are read row by row, five per row. Card 7 gives row 1, column 2, so the source
		/// rectangle is (54, 36, 27, 36).
		/// </summary>
		private Rectangle GetCardRect(int cardNum) {
			int i = cardNum / 5;
			int j = cardNum - i * 5;
			return new Rectangle(j*CARD_WIDTH, i*CARD_HEIGHT, CARD_WIDTH, CARD_HEIGHT);
		}

		/// <summary>
		/// A null card draws nothing, so empty piles and empty hand slots stay blank.
		/// </summary>
		private void DrawCard(Graphics g, int x, int y, Card c) {
			if (c==null)
				return;

			Rectangle rect = GetCardRect(c.Type);
			Rectangle destRect = new Rectangle(x,y,CARD_WIDTH,CARD_HEIGHT);
			g.DrawImage(Locale.Current.CardsImageBitmap,destRect,
				rect.X, rect.Y, rect.Width, rect.Height, GraphicsUnit.Pixel, attrMagentaMagenta);
		}

		/// <summary>
		/// Draws an X inset 2 pixels from each corner of a card position; used for invalid piles
		/// and for drop mode.
		/// </summary>
		private void DrawInvalidCard(Graphics g, int x, int y) {
			Pen penInvalidMove = new Pen(Color.Black);
			g.DrawLine(penInvalidMove, x+2, y+2, x+CARD_WIDTH-2, y+CARD_HEIGHT-2);
			g.DrawLine(penInvalidMove, x+CARD_WIDTH-2, y+2, x+2, y+CARD_HEIGHT-2);
			penInvalidMove.Dispose();
		}

		private void DrawSafetyState(Graphics g, int x, int y, bool state, Card.CardType ct) {
			if (!state)
				return;
			// The small safety icons are taken from the card cell at index 19, just after the last
			// safety, which is row 3, column 4 of the sheet, at source (108, 108).
			Rectangle rect = GetCardRect(19);
			// k counts the safeties from Driving Ace. For k in 0..3 it picks a tile in a 2 x 2
			// grid of 14 x 18 icons: k 0 and 1 are the top row, k 2 and 3 the bottom row. A
			// right-hand tile is read one pixel further left.
			int k = ct-Card.CardType.SAFETY_CARD_DRIVING_ACE;
			// For example, k = 3 gives row 1, column 1, so the source is (108 + 14 - 1, 108 + 18)
			// = (121, 126).
			int i1 = k/2, j1 = k-2*i1;
			Rectangle destRect = new Rectangle(x, y, CARD_SMALL_SAFETY_WIDTH, CARD_SMALL_SAFETY_HEIGHT);
			g.DrawImage(Locale.Current.CardsImageBitmap,destRect,
				rect.X + j1*CARD_SMALL_SAFETY_WIDTH - ((j1>0)?1:0), rect.Y + i1*CARD_SMALL_SAFETY_HEIGHT, 
				CARD_SMALL_SAFETY_WIDTH, CARD_SMALL_SAFETY_HEIGHT, GraphicsUnit.Pixel, attrMagentaMagenta);
		}

		/// <summary>
		/// Picks an avatar column. Team 1 human is 0, team 1 computer is 2 and team 2 is 4, and
		/// selected adds 1. The selected team 2 avatar is read from x 75.
		/// </summary>
		private void DrawPlayer(Graphics g, int x, int y, int team, bool human, bool selected) {
			int k = 0;
			// isHuman => 0
			// isFirstTeam => 2
			// isSelected++
			if (team == 2)
				k = 4;
			else if (!human)
				k = 2;
			if (selected)
				k++;

			Rectangle srcRect = new Rectangle(k*AVATAR_WIDTH, 0, AVATAR_WIDTH, AVATAR_HEIGHT);
			Rectangle destRect = new Rectangle(x,y,AVATAR_WIDTH,AVATAR_HEIGHT);
			g.DrawImage(this.playersImage,destRect, srcRect, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Рисует игровое поле
		/// </summary>
		private void _DrawTable() {
			using (SolidBrush sb = new SolidBrush(humanTableColor)) {
				gImg.FillRectangle(sb, 0, 0, this.Width, this.Height);
			}
			using (SolidBrush sb = new SolidBrush(compTableColor)) {
				gImg.FillRectangle(sb, 0, 0, this.Width, Y00);
				gImg.FillRectangle(sb, 0, Y00, X00, HH1);
				gImg.FillRectangle(sb, X00+WORKAREA_WIDTH, 0, this.Width - X00 - WORKAREA_WIDTH, Y00 + HH2);
			}

			using (Pen pen = new Pen(Color.Black)) {
				// The left and right halves of the divider sit at different heights, HH1 and HH2.
				gImg.DrawLine(pen,0,Y00+HH1,this.Width/2,Y00+HH1);
				gImg.DrawLine(pen,this.Width/2,Y00+HH2,this.Width,Y00+HH2);
			}
				

			gImg.DrawImage(Locale.Current.TableImageBitmap,
				new Rectangle(X00,Y00,WORKAREA_WIDTH,AH1),
				new Rectangle(0,0,Locale.Current.TableImageBitmap.Width,AH1),
				GraphicsUnit.Pixel);

			if (this.isShowRoad) {
				if (this.isLandscape) {
					// In landscape the road is centred in the space right of the work area; a
					// client width of 320 gives x0 = 240 + 40 = 280. In portrait it is centred
					// vertically in the spare height below the top band.
					int x0 = WORKAREA_WIDTH + (this.ClientSize.Width-WORKAREA_WIDTH)/2;
					gImg.DrawImage(this.roadImage,x0,0);
					this._DrawCars(x0, 0);
				} else {
					int y0 = Y00 + AH1 + (this.ClientSize.Height-WORKAREA_HEIGHT - this.roadImage.Height)/2;
					gImg.DrawImage(this.roadImage, 0, y0);
					this._DrawCars(0, y0);
				}
			}

			gImg.DrawImage(Locale.Current.TableImageBitmap,
				new Rectangle(X00,Y02,WORKAREA_WIDTH,WORKAREA_HEIGHT - AH1),
				new Rectangle(0,AH1,Locale.Current.TableImageBitmap.Width,Locale.Current.TableImageBitmap.Height-AH1),
				GraphicsUnit.Pixel);

			DrawPlayer(gImg, H_PLAYER_1_X, H_PLAYER_1_Y, 1, true,
				game.TurnPlayer==1);
			DrawPlayer(gImg, C_PLAYER_2_X, C_PLAYER_2_Y, 2, false,
				game.TurnPlayer==2);
			// Comparing the rule enums adds player 4 (team 2) from three players up and player 3
			// (team 1) only from four players up.
			if (game.Rule > Game.GameRule.GAME_RULE_2_PLAYERS) {
				DrawPlayer(this.gImg, C_PLAYER_4_X, C_PLAYER_4_Y, 2, false,
					game.TurnPlayer==4);
				if (game.Rule > Game.GameRule.GAME_RULE_3_PLAYERS) {
					DrawPlayer(this.gImg, H_PLAYER_3_X, H_PLAYER_3_Y, 1, false,
						game.TurnPlayer==3);
				}
			}

			this.DrawCard(this.gImg, DROP_ZONE_X, DROP_ZONE_Y, game.DropCard);
		}

		/// <summary>
		/// Draws the human and computer cars on the road. In landscape they are 9 x 15 sprites in
		/// lanes 3 and 18 pixels across and move vertically. In portrait they are 15 x 9 sprites in
		/// lanes 3 and 18 pixels down and move horizontally.
		/// </summary>
		private void _DrawCars(int x, int y) {
			Rectangle rHuman, rComp;
			if (this.isLandscape) {
				rHuman = new Rectangle(0,0,9,15);
				rComp = new Rectangle(9,0,9,15);

				int xHuman = x+3;
				int yHuman = calculateDistPixels(y, this.ClientSize.Height, this.totalHScore + this.game.TemporaryTurnHumanScore.Score);
				this._DrawCar(xHuman, yHuman, rHuman);
				int xComp = x + 18;
				int yComp = calculateDistPixels(y, this.ClientSize.Height, this.totalCScore + this.game.TemporaryTurnCompScore.Score);
				this._DrawCar(xComp, yComp, rComp);
			} else {
				rHuman = new Rectangle(0,15,15,9);
				rComp = new Rectangle(0,24,15,9);

				int yHuman = y+3;
				int xHuman = calculateDistPixels(x, this.ClientSize.Width, this.totalHScore + this.game.TemporaryTurnHumanScore.Score);
				this._DrawCar(xHuman, yHuman, rHuman);
				int yComp = y + 18;
				int xComp = calculateDistPixels(x, this.ClientSize.Width, this.totalCScore + this.game.TemporaryTurnCompScore.Score);
				this._DrawCar(xComp, yComp, rComp);
			}
		}

		/// <summary>
		/// Maps a score to a car position along length d, keeping 3 pixels at each end and 15 for
		/// the car. A score of 0 puts the car at the far end and the max score at c0 + 3. With d =
		/// 320, max 5000 and score 2500: w = 299 and 2500 * 299 / 5000 = 149, so the car is at c0 +
		/// 153. Scores above the max are capped.
		/// </summary>
		private int calculateDistPixels(int c0, int d, int score) {
			int MILESTONE_SAFETY = 3;
			int w = d - 2 * MILESTONE_SAFETY - 15;
			return c0 + MILESTONE_SAFETY + w - (score < game.GameMaxScore ? score : game.GameMaxScore) * w / game.GameMaxScore;
		}

		private void _DrawCar(int x, int y, Rectangle carRect) {
			this.gImg.DrawImage(this.carsImage, new Rectangle(x,y,carRect.Width,carRect.Height), 
				carRect.X, carRect.Y, carRect.Width, carRect.Height, GraphicsUnit.Pixel, attrMagentaMagenta);
		}
		/// <summary>
		/// Рисует стол компьютера
		/// </summary>
		private void _DrawCompTable() {
			Table table2 = this.game.TableTwo;
			DrawCard(this.gImg, C_BATTLE_X, C_BATTLE_Y, table2.BattleCard);
			if (table2.isInvalidBattleCard) {
				DrawInvalidCard(this.gImg, C_BATTLE_X, C_BATTLE_Y);
			}

			DrawCard(this.gImg, C_LIMIT_X, C_LIMIT_Y, table2.SpeedLimitCard);
			if (table2.isInvalidSpeedLimitCard) {
				DrawInvalidCard(this.gImg, C_LIMIT_X, C_LIMIT_Y);
			}

			DrawSafetyState(gImg, C_SAFETY_A_X, C_SAFETY_A_Y, 	table2.hasDrivingAce, Card.CardType.SAFETY_CARD_DRIVING_ACE);
			DrawSafetyState(gImg, C_SAFETY_P_X, C_SAFETY_P_Y, 	table2.hasPunctureProof, Card.CardType.SAFETY_CARD_PUNCTURE_PROOF);
			DrawSafetyState(gImg, C_SAFETY_E_X, C_SAFETY_E_Y, 	table2.hasExtraTank, Card.CardType.SAFETY_CARD_EXTRA_TANK);
			DrawSafetyState(gImg, C_SAFETY_G_X, C_SAFETY_G_Y, 	table2.hasRightOfWay, Card.CardType.SAFETY_CARD_RIGHT_OF_WAY);

			DrawCard(this.gImg, C_DISTANCE_X, C_DISTANCE_Y, table2.DistanceCard);

			DrawDistance(this.gImg, C_BIG_DISTANCE_INDICATOR_X, C_BIG_DISTANCE_INDICATOR_Y, table2.Distance 					
				,compForeColor, compBackColor, DIGITAL_BIG_WIDTH, DIGITAL_BIG_HEIGHT, 4, 0);
			DrawDistance(this.gImg, C_SMALL_DISTANCE_INDICATOR_X, C_SMALL_DISTANCE_INDICATOR_Y, this.game.TotalCompScore	
				,compForeColor, compBackColor, DIGITAL_SMALL_WIDTH, DIGITAL_SMALL_HEIGHT, 5, DIGITAL_BIG_HEIGHT);

			DrawStatus(this.gImg, C_STATUS_INDICATOR_X, C_STATUS_INDICATOR_Y, table2);
		}

		/// <summary>
		/// Рисует стол человека
		/// </summary>
		private void _DrawHumanTable() {
			Table table = this.game.TableOne;
			Player human = this.game[0];
			DrawCard(this.gImg, H_BATTLE_X, H_BATTLE_Y, table.BattleCard);
			if (table.isInvalidBattleCard) {
				DrawInvalidCard(this.gImg, H_BATTLE_X, H_BATTLE_Y);
			}
			DrawCard(this.gImg, H_LIMIT_X, H_LIMIT_Y, table.SpeedLimitCard);
			if (table.isInvalidSpeedLimitCard) {
				DrawInvalidCard(this.gImg, H_LIMIT_X, H_LIMIT_Y);
			}

			DrawSafetyState(gImg, H_SAFETY_A_X, H_SAFETY_A_Y, 	table.hasDrivingAce, Card.CardType.SAFETY_CARD_DRIVING_ACE);
			DrawSafetyState(gImg, H_SAFETY_P_X, H_SAFETY_P_Y, 	table.hasPunctureProof, Card.CardType.SAFETY_CARD_PUNCTURE_PROOF);
			DrawSafetyState(gImg, H_SAFETY_E_X, H_SAFETY_E_Y, 	table.hasExtraTank, Card.CardType.SAFETY_CARD_EXTRA_TANK);
			DrawSafetyState(gImg, H_SAFETY_G_X, H_SAFETY_G_Y, 	table.hasRightOfWay, Card.CardType.SAFETY_CARD_RIGHT_OF_WAY);

			DrawCard(this.gImg, H_DISTANCE_X, H_DISTANCE_Y, table.DistanceCard);

			DrawDistance(this.gImg, H_BIG_DISTANCE_INDICATOR_X, H_BIG_DISTANCE_INDICATOR_Y, table.Distance 					
				,humanForeColor, humanBackColor, DIGITAL_BIG_WIDTH, DIGITAL_BIG_HEIGHT, 4, 0);
			DrawDistance(this.gImg, H_SMALL_DISTANCE_INDICATOR_X, H_SMALL_DISTANCE_INDICATOR_Y, this.game.TotalHumanScore,	
				humanForeColor, humanBackColor, DIGITAL_SMALL_WIDTH, DIGITAL_SMALL_HEIGHT, 5, DIGITAL_BIG_HEIGHT);

			Card[] cards = human.Hand;
			for (int i=0; i<cards.Length; i++) {
				Card c = cards[i];
				if (c==null)
					continue;
				this.DrawCard(this.gImg, H_HAND_X + i*30, H_HAND_Y, c);
			}

			Pen penSelectedCard = new Pen(this.selectedColor, 2);
			// The frame starts 1 pixel outside the card; SelectedCard 2 puts it at H_HAND_X + 59.
			int selCardX = H_HAND_X - 1 + Human.SelectedCard*30;
			int selCardY = H_HAND_Y - 1;
			Rectangle rtSelCard = new Rectangle(selCardX, selCardY, CARD_WIDTH+1, CARD_HEIGHT+1);
			gImg.DrawRectangle(penSelectedCard, rtSelCard);
			penSelectedCard.Dispose();

			// In drop mode the selected card is crossed out to show it will be discarded.
			if (this.Human.IsDropCard) {
				DrawInvalidCard(this.gImg, selCardX, selCardY);
			}

			DrawStatus(this.gImg, H_STATUS_INDICATOR_X, H_STATUS_INDICATOR_Y, table);
		}

		/// <summary>
		/// Рисует индикатор возможности движения
		/// </summary>
		private void DrawStatus(Graphics g, int x, int y, Table t) {
			Color c = Color.Black;
			if (t.canMove) {
				c = Color.Lime;
			} else if (t.BattleCard != null) {
				if (t.BattleCard.isRemedy || t.isInvalidBattleCard) {
					c = Color.Yellow;
				} else {
					c = Color.Red;
				}
			} else if (t.hasRightOfWay) {
				c = Color.Lime;
			} else {
				c = Color.Red;
			}
			using (Pen semaphor = new Pen(c,1)) {
				g.DrawLine(semaphor, x, y, x, y+18-6);
				g.DrawLine(semaphor, x+1, y, x+1, y+18-6);
			}
			
		}

		/// <summary>
		/// The table is drawn first because it covers the whole buffer; the two sides are then
		/// drawn over it.
		/// </summary>
		private void _RefreshScreen() {
			_DrawTable();
			_DrawCompTable();
			_DrawHumanTable();
		}
		
		#endregion

		/// <summary>
		/// Sets the action menu text from the decision the selected card would cause. The text is
		/// shown only in Easy, and other difficulties get a single space.
		/// </summary>
		public void OnSelectChanged() {
			//update menu string
			string res = Locale.Current.GetString("ACTION_NONE");
			Player.CardDecision di = this.Human.SelectedCardAvailableDecision;
			if (di == Player.CardDecision.CARD_DECISION_ATTACK) {
				res = Locale.Current.GetString("ACTION_ATTACK");
			} else if (di == Player.CardDecision.CARD_DECISION_DISTANCE) {
				res =Locale.Current.GetString("ACTION_MOVE");
			} else if (di == Player.CardDecision.CARD_DECISION_DROP) {
				res =Locale.Current.GetString("ACTION_DROP");
			} else if (di == Player.CardDecision.CARD_DECISION_REMEDY) {
				res =Locale.Current.GetString("ACTION_REMEDY");
			} else if (di == Player.CardDecision.CARD_DECISION_SAFETY) {
				res =Locale.Current.GetString("ACTION_SAFETY");
			}
			if (this.Difficulty == Game.GameDifficulty.DIFFICULTY_EASY) {
				this.miAction.Text = res;
			} else {
				this.miAction.Text = " ";
			}
		}

		public void OnUpdateGame() {
			this.Refresh();
			this.OnSelectChanged();
		}

		/// <summary>
		/// Yes continues with the running totals. Any other answer starts a new game with the same
		/// rule, difficulty and max score. It returns true in both cases.
		/// </summary>
		public bool OnEndGame() {
			this.OnUpdateGame();
			using(EndGameDialog dlg = new EndGameDialog(this, this.game)) {
				DialogResult res = dlg.ShowDialog();
				if (res == DialogResult.Yes)
					this.ContinueGame();
				else 
					this.NewGame(this.game.Rule, this.game.Difficulty, this.game.GameMaxScore);
				return true;
			}
		}

		/// <summary>
		/// Repaints, draws message sprite messageNum straight onto the window (message 2 is read
		/// from y 38), then blocks the UI thread for time milliseconds.
		/// </summary>
		private void ShowTextMessage(int messageNum, int time) {
			this.OnUpdateGame();
			using (Graphics g = CreateGraphics()) {
				g.DrawImage(Locale.Current.MessagesImageBitmap, this.MESSAGE_X,this.MESSAGE_Y,
					new Rectangle(0,messageNum*MESSAGE_H,MESSAGE_W,MESSAGE_H),
					GraphicsUnit.Pixel);
			}
			System.Threading.Thread.Sleep(time);
		}

		/// <summary>
		/// The totals are reset, and the handlers are hooked before game.NewGame, so events raised
		/// while it runs reach this form.
		/// </summary>
		public void NewGame(Game.GameRule gameRule, Game.GameDifficulty gameDifficulty, int gameMaxScore) {
			game = new Game(gameRule, gameDifficulty, gameMaxScore);
			this.totalHScore = 0;
			this.totalCScore = 0;
			_InitializeGame();
			game.NewGame();
			this.OnUpdateGame();
		}

		/// <summary>
		/// Copies the totals before the next hand so the cars start from the scores reached so far.
		/// </summary>
		public void ContinueGame() {
			this.totalHScore = this.game.TotalHumanScore;
			this.totalCScore = this.game.TotalCompScore;
			this.OnUpdateGame();
			game.ContinueGame();
			this.OnUpdateGame();
		}
		
		public void OnAnimateCoupFourre() {
			this.OnUpdateGame();
			// Message 2 is shown for one second between two repaints.
			ShowTextMessage(2,1000);
			this.OnUpdateGame();
		}

		/// <summary>
		/// Animates a played card from where it came from to the pile it lands on. The human's card
		/// starts at the selected hand slot; other players' cards start at their avatar. Distance,
		/// remedy and safety cards go to the player's own team side, attacks go to the other side,
		/// and drops go to the drop zone. Any other decision leaves the target at (0, 0).
		/// </summary>
		public void OnAnimateDecision(Player p, Card c, Player.CardDecision decision) {
			int cardX = 0, cardY = 0;
			if (p.isHumanPlayer) {
				cardX = H_HAND_X + Human.SelectedCard*30;
				cardY = H_HAND_Y;
			} else {
				if (p.Team == 1) {
					cardX = H_PLAYER_3_X;
					cardY = H_PLAYER_3_Y;
				} else {
					if (p.PlayerNum ==2) {
						cardX = C_PLAYER_2_X;
						cardY = C_PLAYER_2_Y;
					} else {
						cardX = C_PLAYER_4_X;
						cardY = C_PLAYER_4_Y;
					}
				}
			}

			int buddyX = 0, buddyY = 0;
			if (decision == Player.CardDecision.CARD_DECISION_DISTANCE) {
				buddyX = (p.Team==1?H_DISTANCE_X:C_DISTANCE_X);
				buddyY = (p.Team==1?H_DISTANCE_Y:C_DISTANCE_Y);
			} else if (decision == Player.CardDecision.CARD_DECISION_ATTACK) {
				if (c.isHazardSpeedLimit) {
					buddyX = (p.Team==1?C_LIMIT_X:H_LIMIT_X);
					buddyY = (p.Team==1?C_LIMIT_Y:H_LIMIT_Y);
				} else {
					buddyX = (p.Team==1?C_BATTLE_X:H_BATTLE_X);
					buddyY = (p.Team==1?C_BATTLE_Y:H_BATTLE_Y);
				}
			} else if (decision == Player.CardDecision.CARD_DECISION_REMEDY) {
				if (c.isRemedyEndOfLimit) {
					buddyX = (p.Team==1?H_LIMIT_X:C_LIMIT_X);
					buddyY = (p.Team==1?H_LIMIT_Y:C_LIMIT_Y);
				} else {
					buddyX = (p.Team==1?H_BATTLE_X:C_BATTLE_X);
					buddyY = (p.Team==1?H_BATTLE_Y:C_BATTLE_Y);
				}
			} else if (decision == Player.CardDecision.CARD_DECISION_SAFETY) {
				buddyX = (p.Team==1?H_SAFETY_X:C_SAFETY_X);
				buddyY = (p.Team==1?H_SAFETY_Y:C_SAFETY_Y);
			} else if (decision == Player.CardDecision.CARD_DECISION_DROP) {
				buddyX = DROP_ZONE_X;
				buddyY = DROP_ZONE_Y;
			}
			MoveCard(cardX, cardY, buddyX, buddyY, c);
		}

		/// <summary>
		/// Redraws the full scene on every paint, whatever the clip rectangle, so imgMemory must
		/// exist before the first paint.
		/// </summary>
		private void MainForm_Paint(object sender, PaintEventArgs e) {
			this._RefreshScreen();
			e.Graphics.DrawImage(this.imgMemory, 0, 0);
		}

		/// <summary>
		/// Loads the sprite sheets embedded in the assembly. The road variant follows the
		/// orientation chosen when the layout was computed.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e) {
			this.digitalsImageStream = System.Reflection.Assembly.GetExecutingAssembly().
				GetManifestResourceStream("PocketMilleBornes.images.digitals.gif");
			this.digitalsImage = new System.Drawing.Bitmap(this.digitalsImageStream);
			this.playersImageStream = System.Reflection.Assembly.GetExecutingAssembly().
				GetManifestResourceStream("PocketMilleBornes.images.players.gif");
			this.playersImage = new System.Drawing.Bitmap(this.playersImageStream);

			if (isShowRoad) {
				this.roadImageStream = System.Reflection.Assembly.GetExecutingAssembly().
					GetManifestResourceStream("PocketMilleBornes.images."+(this.isLandscape?"road_L":"road_N")+".gif");
				this.roadImage = new System.Drawing.Bitmap(this.roadImageStream);
				this.carsImageStream = System.Reflection.Assembly.GetExecutingAssembly().
					GetManifestResourceStream("PocketMilleBornes.images.cars.gif");
				this.carsImage = new System.Drawing.Bitmap(this.carsImageStream);
			}
		}

		/// <summary>
		/// Connects the game's callbacks and the human's selection changes to this form; NewGame
		/// calls it for each new Game.
		/// </summary>
		private void _InitializeGame() {
			this.game.EndGame += new Game.EndGameHandler(this.OnEndGame);
			this.game.UpdateGame += new Game.UpdateGameHandler(this.OnUpdateGame);
			this.game.AnimateDecision += new Game.AnimateDecisionHandler(this.OnAnimateDecision);
			this.game.AnimateCoupFourre += new Game.AnimateCoupFourreHandler(this.OnAnimateCoupFourre);
			this.game.SaveWinStatistics += new Game.SaveWinStatisticsHandler(this.OnSaveWinStatistics);
			this.Human.SelectedCardChanged += new Player.SelectedCardChangedHandler(OnSelectChanged);
		}

		private void miExit_Click(object sender, System.EventArgs e) {
			Application.Exit();
		}

		private void miNewGame_Click(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// Relabels menus from Locale.Current. The action item gets its empty text, and the
		/// language items other than Esperanto keep their own-language names from
		/// InitializeComponent.
		/// </summary>
		public void Localize()
		{
			miMenu.Text = Locale.Current.GetString("MENU_MENU");
			miAction.Text = Locale.Current.GetString("MENU_ACTION_EMPTY");
			miNewGame2.Text = Locale.Current.GetString("MENU_NEW_GAME_2");
			miNewGame3.Text = Locale.Current.GetString("MENU_NEW_GAME_3");
			miNewGame4.Text = Locale.Current.GetString("MENU_NEW_GAME_4");
			miExit.Text = Locale.Current.GetString("MENU_EXIT");
			miOptions.Text = Locale.Current.GetString("MENU_OPTIONS");
			miLanguage.Text = Locale.Current.GetString("MENU_LANGUAGE");
			miMaxPoints.Text = Locale.Current.GetString("MENU_MAXPOINTS");
			miDifficulty.Text = Locale.Current.GetString("MENU_DIFFICULTY");
			miDifficultyEasy.Text = Locale.Current.GetString("MENU_DIFFICULTY_EASY");
			miDifficultyNormal.Text = Locale.Current.GetString("MENU_DIFFICULTY_NORMAL");
			miDifficultyAverage.Text = Locale.Current.GetString("MENU_DIFFICULTY_AVERAGE");
			miEsperanto.Text = Locale.Current.GetString("DEFAULT_LOCALE_NAME");
			miAboutEsperanto.Text = Locale.Current.GetString("MENU_ABOUT");
			miStatistiko.Text = Locale.Current.GetString("MENU_STATS");
			miRegularo.Text = Locale.Current.GetString("MENU_RULES");
			miAnimationSpeed.Text = Locale.Current.GetString("MENU_ANIMATION_SPEED");
			miAnimationSlow.Text = Locale.Current.GetString("MENU_ANIMATION_SPEED_SLOW");
			miAnimationNormal.Text = Locale.Current.GetString("MENU_ANIMATION_SPEED_NORMAL");
			miAnimationFast.Text = Locale.Current.GetString("MENU_ANIMATION_SPEED_FAST");
		}

		/// <summary>
		/// The Paint handler is detached while the locale is switched and reattached before
		/// Refresh. The locale code actually applied is returned so the caller can save it.
		/// </summary>
		private string ApplyLocale(string localeFile, MenuItem sender) {
			Paint -= new PaintEventHandler(this.MainForm_Paint);
			try {
				Locale.applyLocale(localeFile);
			} catch (BadSkinFormatException bsfe) {
				MessageBox.Show( bsfe.Message );
				// A locale whose files fail to load falls back to applyLocale(null) before the
				// menus are relabelled, and null is returned to be stored as the default.
				localeFile = null;
				Locale.applyLocale(null);
			}
			Localize();
			checkSelectedLocale(sender);
			OnSelectChanged();
			Paint += new PaintEventHandler(this.MainForm_Paint);
			this.Refresh();
			return localeFile;
		}

		private void miDefaultLanguage_Click(object sender, System.EventArgs e) {
			this.SaveOptionsLocale(this.ApplyLocale("eo", (MenuItem)sender));
		}

		/// <summary>
		/// Checks only the chosen language item.
		/// </summary>
		private void checkSelectedLocale(MenuItem mi) {
			foreach (MenuItem item in this.miLanguage.MenuItems) {
				item.Checked = (item == mi);
			}
		}

		private void miNewGame2_Click(object sender, System.EventArgs e) {
			this.NewGame(Game.GameRule.GAME_RULE_2_PLAYERS, this.Difficulty, this.gameMaxScore);
		}

		private void miNewGame3_Click(object sender, System.EventArgs e) {
			this.NewGame(Game.GameRule.GAME_RULE_3_PLAYERS, this.Difficulty, this.gameMaxScore);
		}

		private void miNewGame4_Click(object sender, System.EventArgs e) {
			this.NewGame(Game.GameRule.GAME_RULE_4_PLAYERS, this.Difficulty, this.gameMaxScore);
		}

		/// <summary>
		/// The max points value comes from the item's text. Localize never changes these four
		/// items, so their text stays a number.
		/// </summary>
		private void miMaxPoints_Click(object sender, System.EventArgs e) {
			MenuItem mi = (MenuItem)sender;
			foreach (MenuItem item in this.miMaxPoints.MenuItems)
				item.Checked = false;
			mi.Checked = true;
			int maxPoints = int.Parse(mi.Text);
			this.SaveOptionsMaxPoints(maxPoints);
		}

		private void miDifficultyEasy_Click(object sender, System.EventArgs e) {
			this.SaveOptionsDifficulty(Game.GameDifficulty.DIFFICULTY_EASY);
		}
		
		private void miDifficultyNormal_Click(object sender, System.EventArgs e) {
			this.SaveOptionsDifficulty(Game.GameDifficulty.DIFFICULTY_NORMAL);
		}

		private void miDifficultyAverage_Click(object sender, System.EventArgs e) {
			this.SaveOptionsDifficulty(Game.GameDifficulty.DIFFICULTY_AVERAGE);
		}

		private Game.GameDifficulty Difficulty {
			get { return this.gameDifficulty; }
			set { this.gameDifficulty = value; }
		}

		/// <summary>
		/// Adds one to the human, computer or draw counter by comparing the two scores. It also
		/// adds one to a counter named after the computer players' strategies joined with dots, in
		/// the order the game lists its players, so each line-up of opponents has its own count.
		/// </summary>
		private void OnSaveWinStatistics(int humanScore, int compScore) {
			RegistryKey softwareKey = Registry.CurrentUser.CreateSubKey("Software");
			RegistryKey pocketMilleBornesKey = softwareKey.CreateSubKey("PocketMilleBornes");
			int compWin = int.Parse(pocketMilleBornesKey.GetValue("CompWin", 0).ToString());
			int humanWin = int.Parse(pocketMilleBornesKey.GetValue("HumanWin", 0).ToString());
			int nobodyWin = int.Parse(pocketMilleBornesKey.GetValue("NobodyWin", 0).ToString());
			if (humanScore > compScore)
				humanWin++;
			else if (compScore > humanScore)
				compWin++;
			else
				nobodyWin++;
			pocketMilleBornesKey.SetValue("CompWin", compWin);
			pocketMilleBornesKey.SetValue("HumanWin", humanWin);
			pocketMilleBornesKey.SetValue("NobodyWin", nobodyWin);
			string gameId = "";
			foreach (Player p in this.game)
				if (!p.isHumanPlayer) {
					if (gameId.Length>0)
						gameId += ".";
					gameId += p.Strategy.Name;
				}
			int value = int.Parse(pocketMilleBornesKey.GetValue(gameId, 0).ToString());
			pocketMilleBornesKey.SetValue(gameId, ++value);
			pocketMilleBornesKey.Close();
			softwareKey.Close();
		}
		/// <summary>
		/// The three animation handlers keep one speed item checked, then save and apply the speed.
		/// </summary>
		private void miAnimationSlow_Click(object sender, System.EventArgs e) {
			this.miAnimationSlow.Checked = true;
			this.miAnimationNormal.Checked = false;
			this.miAnimationFast.Checked = false;
			this.SaveOptionsAnimSpeed(MoveSpeedSlow);
		}

		private void miAnimationNormal_Click(object sender, System.EventArgs e) {
			this.miAnimationSlow.Checked = false;
			this.miAnimationNormal.Checked = true;
			this.miAnimationFast.Checked = false;
			this.SaveOptionsAnimSpeed(MoveSpeedNormal);
		}

		private void miAnimationFast_Click(object sender, System.EventArgs e) {
			this.miAnimationSlow.Checked = false;
			this.miAnimationNormal.Checked = false;
			this.miAnimationFast.Checked = true;
			this.SaveOptionsAnimSpeed(MoveSpeedFast);
		}

		/// <summary>
		/// Puts a Right of Way safety straight onto the human's table without going through a turn.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e) {
			game[0].Table.applyCard(new Card(Card.CardType.SAFETY_CARD_RIGHT_OF_WAY));
		}

		/// <summary>
		/// Puts a Right of Way safety straight onto the opposing table and repaints.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e) {
			game[0].EnemyTable.applyCard(new Card(Card.CardType.SAFETY_CARD_RIGHT_OF_WAY));
			this.Refresh();
		}

		/// <summary>
		/// Opens the English rules page from the program folder in Internet Explorer.
		/// </summary>
		private void miRegularo_Click(object sender, System.EventArgs e) {
			Process.Start("IExplore.exe", "file://"+path+"rules_en.htm");
		}

		/// <summary>
		/// Recomputes the layout for the new size, rebuilds the back buffer and window Graphics,
		/// and reloads the road image for the current orientation. Any exception is caught and
		/// ignored, and the form is then invalidated.
		/// </summary>
		private void MainForm_Resize(object sender, EventArgs e) {
			try {
				InitializeConstants();
				_Release();
				_Initialize();
				if (isShowRoad) {
					roadImageStream.Close();
					roadImage.Dispose();
					this.roadImageStream = null;
					this.roadImage = null;

					roadImageStream = System.Reflection.Assembly.GetExecutingAssembly().
						GetManifestResourceStream("PocketMilleBornes.images."+(this.isLandscape?"road_L":"road_N")+".gif");

					this.roadImage = new System.Drawing.Bitmap(this.roadImageStream);
				}
				Invalidate();
			} catch (Exception) {
			}
		}

		/// <summary>
		/// A click in the hand selects a card; a second click on the selected card plays it in Easy
		/// while a game runs. Clicks inside the hand area but between cards do nothing. Outside the
		/// hand, clicking a pile plays the selected card only when its kind fits that pile and the
		/// target table accepts it. A click on the drop zone switches on drop mode and plays.
		/// </summary>
		private void MainForm_MouseDown(object sender, MouseEventArgs e) {
			Table tableHuman = game.TableOne;
			Table tableComp = game.TableTwo;
			Rectangle cardHandRect = new Rectangle(H_HAND_X - 5, H_HAND_Y - 5, H_HAND_WIDTH + 10, CARD_HEIGHT + 10);
			if (cardHandRect.Contains(e.X, e.Y)) {
				for (int i=0; i<7; i++) {
					Rectangle cardRectPlayer = new Rectangle(H_HAND_X + 30*i, H_HAND_Y, CARD_WIDTH, CARD_HEIGHT);
					if (cardRectPlayer.Contains(e.X,e.Y)) {
						if (Human.SelectedCard == i) {
							if (this.Difficulty==Game.GameDifficulty.DIFFICULTY_EASY && this.game.GameStarted) {
								this.game.HumanTurn(this.Human);
								return;
							}
						} else {
							Human.SelectedCard = i;
							Invalidate(cardHandRect);
						}
						return;
					}
				}
				return;
			}
			if (game.GameStarted && inCardRect(DROP_ZONE_X,DROP_ZONE_Y, e.X, e.Y)) {
				Human.IsDropCard = true;
				game.HumanTurn(this.Human);
			} else if (game.GameStarted && inCardRect(H_BATTLE_X,H_BATTLE_Y, e.X, e.Y)) {
				Card c = Human.Hand[Human.SelectedCard];
				if (c != null)
					if (c.isRemedy && tableHuman.canApplyRemedyCard(c)) {
						game.HumanTurn(this.Human);
					}
			} else if (game.GameStarted && inCardRect(C_BATTLE_X,C_BATTLE_Y, e.X, e.Y)) {
				Card c = Human.Hand[Human.SelectedCard];
				if (c != null)
					if (c.isHazard && tableComp.canApplyHazardCard(c)) {
						game.HumanTurn(this.Human);
					}
			} else if (game.GameStarted && inCardRect(H_LIMIT_X,H_LIMIT_Y, e.X, e.Y)) {
				Card c = Human.Hand[Human.SelectedCard];
				if (c != null)
					if (c.isRemedyEndOfLimit && tableHuman.canApplyRemedyCard(c)) {
						game.HumanTurn(Human);
					}
			} else if (game.GameStarted && inCardRect(C_LIMIT_X,C_LIMIT_Y, e.X, e.Y)) {
				Card c = Human.Hand[Human.SelectedCard];
				if (c != null)
					if (c.isHazardSpeedLimit && tableComp.canApplyHazardCard(c)) {
						game.HumanTurn(this.Human);
					}
			} else if (game.GameStarted && inCardRect(H_SAFETY_X,H_SAFETY_Y, e.X, e.Y)) {
				Card c = Human.Hand[Human.SelectedCard];
				if (c != null)
					if (c.isSafety) {
						game.HumanTurn(this.Human);
					}
			} else if (game.GameStarted && inCardRect(H_DISTANCE_X,H_DISTANCE_Y, e.X, e.Y)) {
				Card c = Human.Hand[Human.SelectedCard];
				if (c != null)
					if (c.isDistance && tableHuman.canApplyDistanceCard(c)) {
						game.HumanTurn(this.Human);
					}
			}
		}

		/// <summary>
		/// The edges are excluded: for cx = 122, only x from 123 to 148 counts as a hit.
		/// </summary>
		private bool inCardRect(int cx, int cy, int x, int y) {
			return x > cx && x < cx + CARD_WIDTH && y > cy && y < cy + CARD_HEIGHT;
		}

		/// <summary>
		/// The using block disposes the dialog after it closes.
		/// </summary>
		private void miStatistiko_Click(object sender, EventArgs e) {
			using(StatisticsDlg dlg = new StatisticsDlg()) {
				dlg.ShowDialog();
			}
		}

		private void miRussian_Click(object sender, EventArgs e) {
			this.SaveOptionsLocale(this.ApplyLocale("ru", (MenuItem)sender));
		}

		private void miEnglish_Click(object sender, EventArgs e) {
			this.SaveOptionsLocale(this.ApplyLocale("en", (MenuItem)sender));
		}

		/// <summary>
		/// Plays the selected card only in Easy, and only when it has some action other than none.
		/// </summary>
		private void miAction_Click(object sender, EventArgs e) {
			if ( this.Difficulty == Game.GameDifficulty.DIFFICULTY_EASY) {
				Player.CardDecision cd = this.Human.SelectedCardAvailableDecision;
				if (cd!=Player.CardDecision.CARD_DECISION_NONE) {
					this.game.HumanTurn(this.Human);
				}
			}
		}

		private void miMenu_Click(object sender, EventArgs e) {
			
		}

		private void miFrench_Click(object sender, EventArgs e) {
			this.SaveOptionsLocale(this.ApplyLocale("fr", (MenuItem)sender));
		}

	}
}
