// Stand-in for the OpenNETCF.Win32 registry classes of the device. It keeps only the members the
// program calls and hands them on to Microsoft.Win32.Registry (under Mono a file store in the home
// folder).
namespace OpenNETCF.Win32
{
	public class Registry
	{
		public static readonly RegistryKey CurrentUser = new RegistryKey(Microsoft.Win32.Registry.CurrentUser);
	}

	public class RegistryKey
	{
		private Microsoft.Win32.RegistryKey key;

		internal RegistryKey(Microsoft.Win32.RegistryKey key)
		{
			this.key = key;
		}

		public RegistryKey CreateSubKey(string subkey)
		{
			return new RegistryKey(key.CreateSubKey(subkey));
		}

		// Null when the subkey does not exist.
		public RegistryKey OpenSubKey(string name)
		{
			Microsoft.Win32.RegistryKey sub = key.OpenSubKey(name);
			return sub == null ? null : new RegistryKey(sub);
		}

		public object GetValue(string name, object defaultValue)
		{
			return key.GetValue(name, defaultValue);
		}

		public void SetValue(string name, object value)
		{
			key.SetValue(name, value);
		}

		public void Close()
		{
			key.Close();
		}
	}
}
