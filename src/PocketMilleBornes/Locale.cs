/*
 * Loads the string table and three default images for one locale code from resources embedded in
 * the executing assembly, and keeps one shared instance behind Current. applyLocale closes the
 * previous instance before building the next, so Current stays null until applyLocale is first
 * called.
 */
using System.IO;
using System.Reflection;
using System.Drawing;

namespace PocketMilleBornes
{
	/// <summary>
	/// Static class containing Locale object (UI Strings, Images, Sounds, etc...)
	/// </summary>
	public class Locale : LocaleResource
	{
		private static LocaleResource locale = null;

		// Loads locale
		public Locale(string localeCode)
		{
			// For code "fr" the resource name becomes PocketMilleBornes.Strings_fr.xml.
			Stream lIn = Assembly.GetExecutingAssembly().GetManifestResourceStream("PocketMilleBornes.Strings_" + localeCode + ".xml");
			strings = new XMLConfig(lIn);
			loadDefaultImage(ref cardsImageStream, ref cardsImage, "cards.gif");
			loadDefaultImage(ref tableImageStream, ref tableImage, "table2.gif");
			loadDefaultImage(ref messagesImageStream, ref messagesImage, "messages.gif");
		}

		public static void loadDefaultImage(ref Stream imageStream, ref Bitmap image, string fileName)
		{
			imageStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("PocketMilleBornes.images." + fileName);
			image = new Bitmap(imageStream);	   
		}

		// Applies locale resource
		public static void applyLocale(string localeCode)
		{
			if(locale != null){ locale.Close(); locale = null; }

			locale = new Locale(localeCode);

		}

		// Returns the Current locale object
		public static LocaleResource Current
		{
            get { return locale; }
		}
	}
}
