/*
 * Holds a string table and three bitmaps, each kept with the stream it was decoded from, for a
 * subclass to fill. Close releases all of them and nulls the fields, so the getters and GetString
 * cannot be used afterwards.
 */
using System;
using System.IO;
using System.Drawing;

namespace PocketMilleBornes
{
	/// <summary>
	/// Abstract Class containing Locale resources (UI Strings, Images, Sounds, etc...)
	/// </summary>
	public abstract class LocaleResource
	{
		protected Bitmap cardsImage;
		protected Stream cardsImageStream;
		protected Bitmap tableImage;
		protected Stream tableImageStream;
		protected Bitmap messagesImage;
		protected Stream messagesImageStream;
		protected XMLConfig strings;
		public virtual void Close() 
		{
			strings.Clear();
			strings = null;
			// Each bitmap is disposed before the stream it was built from is closed.
			cardsImage.Dispose();
			cardsImageStream.Close();
			tableImage.Dispose();
			tableImageStream.Close();
			messagesImage.Dispose();
			messagesImageStream.Close();
			cardsImage = null;
			cardsImageStream = null;
			tableImage = null;
			tableImageStream = null;
			messagesImage = null;
			messagesImageStream = null;
		}

		public virtual Bitmap CardsImageBitmap 
		{
			get{ return cardsImage; }
		}
		public virtual Bitmap TableImageBitmap 
		{
			get{ return tableImage; }
		}
		public virtual Bitmap MessagesImageBitmap
		{
			get{ return messagesImage; }
		}
		public virtual string GetString(string key)
		{
			// Passes the key in angle brackets, e.g. "<TITLE_STATISTICS>", as the fallback, and
			// turns the two characters backslash-n in stored text into a CR LF line break.
			return strings.getString(key, "<" + key + ">").Replace("\\n", "\r\n");
		}
	}
}
