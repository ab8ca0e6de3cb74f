/*
 * Keeps string settings under HKCU\Software\VELTETO\BodeWindowSettings and looks up an installed
 * application's folder in the HKLM App Paths list. The get and set methods work on the same key
 * path, and the set method creates the missing levels as needed.
 */
using Microsoft.Win32;

namespace Velteto.BodeAnalyzer
{
	public class RegistryAccess
	{
		// Hold the subkeys here
		private const string SOFTWARE_KEY = "Software";
		private const string COMPANY_NAME = "VELTETO";
		private const string APPLICATION_NAME = "BodeWindowSettings";


		/// <summary>
		/// Reads a string value from HKCU\Software\VELTETO\BodeWindowSettings; any missing key
		/// level or name gives defaultValue.
		/// </summary>
		public static string GetStringRegistryValue(string key, string defaultValue)
		{
			RegistryKey parentKey = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY, false);
			if (parentKey != null)
			{
				parentKey = parentKey.OpenSubKey(COMPANY_NAME, false);
				if (parentKey != null)
				{
					RegistryKey subKey = parentKey.OpenSubKey(APPLICATION_NAME, true);
					if (subKey != null)
					{
						// Names are matched with ordinal, case-sensitive string equality. The cast
						// to string throws if the stored value is of another type.
						foreach (string k in subKey.GetValueNames())
						{
							if (k == key)
							{
								return (string)subKey.GetValue(k);
							}
						}
					}
				}
			}
			return defaultValue;
		}

		public static void SetStringRegistryValue(string key, string stringValue)
		{
			// Get current user registry
			RegistryKey userKey = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY, true);
			// Create company key if it does not exist
			RegistryKey companyKey = userKey.CreateSubKey(COMPANY_NAME);
			if (companyKey != null)
			{
				// Create subkey if it does not exist
				RegistryKey subKey = companyKey.CreateSubKey(APPLICATION_NAME);
				if (subKey != null)
				{
					subKey.SetValue(key, stringValue);
				}
			}
		}

		/// <summary>
		/// Walks HKLM\Software\Microsoft\Windows\CurrentVersion\App Paths\appKey and returns its
		/// "Path" value. A missing key level gives "", but a key without a Path value gives null.
		/// </summary>
		public static string GetApplicationPath(string appKey)
		{
			RegistryKey parentKey = Registry.LocalMachine.OpenSubKey(SOFTWARE_KEY, false);
			RegistryKey microsoftKey = parentKey.OpenSubKey("Microsoft", false);
			if (microsoftKey != null)
			{
				RegistryKey windowsKey = microsoftKey.OpenSubKey("Windows", false);
				if (windowsKey != null)
				{
					RegistryKey currentVersionKey = windowsKey.OpenSubKey("CurrentVersion", false);
					if (currentVersionKey != null)
					{
						RegistryKey appPathsKey = currentVersionKey.OpenSubKey("App Paths", false);
						if (appPathsKey != null)
						{
							RegistryKey subKey = appPathsKey.OpenSubKey(appKey, false);
							if (subKey != null)
							{
								return (string)subKey.GetValue("Path");
							}
						}
					}
				}
			}
			return "";
		}
	}
}
