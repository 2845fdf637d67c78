namespace PocketMilleBornes
{
	/// <summary>
	/// A form or dialog that sets its texts from Locale.Current.
	/// </summary>
	public interface ILocalized
	{
		void Localize();
	}
}
