using System;

namespace PocketMilleBornes
{
	/// <summary>
	/// Thrown when images are not located at the right index, and in the right order
	/// </summary>
	public class BadSkinFormatException : Exception
	{
		/// <summary>
		/// Carries only a message, with no inner exception.
		/// </summary>
		public BadSkinFormatException(string message)
			: base(message)
		{
		}
	}
}
