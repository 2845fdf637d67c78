using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using MilleBornes;
using PocketMilleBornes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PocketMilleBornes.Tests
{
	/// <summary>
	/// Keeps the program's registry key as it was before the tests.
	/// </summary>
	public class SavedRegistry : IDisposable
	{
		private Dictionary<string, object> saved = new Dictionary<string, object>();

		public SavedRegistry()
		{
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(FormDriver.AppKey))
				if (key != null)
					foreach (string name in key.GetValueNames())
						saved[name] = key.GetValue(name);
		}

		public void Dispose()
		{
			FormDriver.DeleteAppKey();
			foreach (KeyValuePair<string, object> v in saved)
				FormDriver.SetAppValue(v.Key, v.Value);
		}
	}

	/// <summary>
	/// Drives MainForm and its dialogs through the handlers InitializeComponent wires.
	/// </summary>
	public static class FormDriver
	{
		public const string AppKey = @"Software\PocketMilleBornes";

		public static void DeleteAppKey()
		{
			Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(AppKey, false);
		}

		public static object AppValue(string name)
		{
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(AppKey))
				return key.GetValue(name);
		}

		public static void SetAppValue(string name, object value)
		{
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(AppKey))
				key.SetValue(name, value);
		}

		// A MainForm is never disposed here: its Dispose closes the shared locale, which the next
		// MainForm would close again.
		public static MainForm Start()
		{
			MainForm form = new MainForm();
			form.Show();
			Application.DoEvents();
			return form;
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		public static Game Game(MainForm form)
		{
			return Field<Game>(form, "game");
		}

		public static MenuItem Item(object form, string name)
		{
			return Field<MenuItem>(form, name);
		}

		public static void Click(object form, string item)
		{
			Item(form, item).PerformClick();
		}

		public static void Key(Form form, Keys key)
		{
			Raise(form, "OnKeyDown", new KeyEventArgs(key));
		}

		public static void Tap(Form form, int x, int y)
		{
			Raise(form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x + 1, y + 1, 0));
		}

		private static void Raise(Form form, string method, EventArgs e)
		{
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { e });
		}

		/// <summary>
		/// Runs check on the first shown T once the modal loop of ShowDialog is running.
		/// </summary>
		public static void WhenDialog<T>(Action<T> check) where T : Form
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += delegate {
				foreach (Form f in Application.OpenForms)
					if (f is T && f.Visible) {
						timer.Stop();
						check((T)f);
						return;
					}
			};
			timer.Start();
		}

		/// <summary>
		/// Records every card the game animates, in order.
		/// </summary>
		public static List<Tuple<Player, Card, Player.CardDecision>> Record(Game game)
		{
			List<Tuple<Player, Card, Player.CardDecision>> plays = new List<Tuple<Player, Card, Player.CardDecision>>();
			game.AnimateDecision += delegate(Player p, Card c, Player.CardDecision d) {
				plays.Add(Tuple.Create(p, c, d));
			};
			return plays;
		}

		public static string Text(string key)
		{
			return Locale.Current.GetString(key);
		}
	}
}
