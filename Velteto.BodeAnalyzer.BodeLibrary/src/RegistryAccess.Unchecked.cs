/*
 * Static helpers that read and write string settings in the current user's registry hive. A
 * further helper looks up an application's folder under the machine-wide App Paths key.
 */
using System;

using System.IO;




using Microsoft.Win32;



namespace Velteto.BodeAnalyzer

{
	/// <summary>
	/// Reads and writes string values under HKCU\Software\VELTETO\BodeWindowSettings.
	/// </summary>
	public class RegistryAccess

	{

		const string SOFTWARE_KEY = "Software";

		const string COMPANY_NAME = "VELTETO";

		const string APPLICATION_NAME = "BodeWindowSettings";



		#region Registry Accesses

		public static string GetStringRegistryValue(string key, string defaultValue)

		{

			RegistryKey rk, sk;

			sk = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY);

			sk = sk.OpenSubKey(COMPANY_NAME);

			if (sk != null)

			{

				rk = sk.OpenSubKey(APPLICATION_NAME, true);

				if (rk != null)

				{

					String[] name_of_keys = rk.GetValueNames();

					// Names are compared exactly, with case, although registry value names ignore
					// case. A name that is not found returns defaultValue.
					foreach (string name in name_of_keys)

					{

						if (name == key)

						{

							return (string)rk.GetValue(name);

						}

					}

				}

			}

			return defaultValue;

		}



		public static void SetStringRegistryValue(string key, string stringValue)

		{

			RegistryKey rk, sk;

			sk = Registry.CurrentUser.OpenSubKey(SOFTWARE_KEY, true);

			// CreateSubKey opens a key that already exists, so repeated calls reuse the same keys
			// and SetValue overwrites the value.
			rk = sk.CreateSubKey(COMPANY_NAME);

			if (rk != null)

			{

				rk = rk.CreateSubKey(APPLICATION_NAME);

				if (rk != null)

				{

					rk.SetValue(key, stringValue);

				}

			}

		}







		public static string GetApplicationPath(string appKey)

		{

			RegistryKey rk, sk;

			sk = Registry.LocalMachine.OpenSubKey(SOFTWARE_KEY);

			sk = sk.OpenSubKey("Microsoft");

			sk = sk.OpenSubKey("Windows");

			sk = sk.OpenSubKey("CurrentVersion");

			sk = sk.OpenSubKey("App Paths");



			if (sk != null)

			{

				rk = sk.OpenSubKey(appKey);

				if (rk != null)

				{

					// Reads the Path value under the application's entry; a missing entry gives an
					// empty string.
					return (string)rk.GetValue("Path");

				}

			}

			return "";



		}
    #endregion

	}





}
