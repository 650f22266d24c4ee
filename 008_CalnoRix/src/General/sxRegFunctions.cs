/*
 * Static helpers over registry keys: a case-insensitive value check, reading a value while writing
 * a default if absent, recursive key copying, and finding the first unused numbered subkey name.
 */
using System;
using Microsoft.Win32;


namespace CalnoRix.General
{
	public class sxRegFunctions
	{
		public sxRegFunctions()
		{
		}

		/// <summary>
		/// Names are compared lowercased, so "Port" matches "PORT"; if listing names throws, the
		/// result is false.
		/// </summary>
		public static bool ValueExists(RegistryKey oKey, string sValueName)
		{
			string[] saNames = null;

			try
			{
				saNames = oKey.GetValueNames();
			}
			catch
			{
				return false;
			}

			for (int i = 0; i < saNames.Length; i++)
			{
				if (saNames[i].ToLower() == sValueName.ToLower())
				{
					return true;
				}
			}

			return false;
		}

		public static object GetRegValueWithDefault(RegistryKey oRegKey, string ValueName, object Default, RegistryValueKind ValKind)
		{
			try
			{
				object oVal = null;

				oVal = oRegKey.GetValue(ValueName, null);
				// A missing value is created with Default and ValKind, so later reads find it; any
				// registry error returns Default.
				if (oVal == null)
				{
					oRegKey.SetValue(ValueName, Default, ValKind);
					return Default;
				}
				else
					return oVal;
			}
			catch (Exception ex)
			{
				return Default;
			}
		}

		public static void CopyRegisryKey (RegistryKey oSource, RegistryKey oTarget, bool OverrideTarget)
		{
			try
			{
				// Deleting every target value and subkey tree first leaves only copied data;
				// exceptions are swallowed.
				if (OverrideTarget)
				{
					foreach (string SName in oTarget.GetValueNames())
					{
						oTarget.DeleteValue(SName);
					}
					foreach (string SName in oTarget.GetSubKeyNames())
					{
						oTarget.DeleteSubKeyTree(SName);
					}
				}
				_CopyRegSubKey(oSource, oTarget);
			}
			catch (Exception oEx)
			{

			}
		}

		static void _CopyRegSubKey(RegistryKey oSource, RegistryKey oTarget)
		{
			try
			{
				// Values keep their original kind; each subkey is then created on the target and
				// copied recursively.
				foreach (string SName in oSource.GetValueNames())
				{
					object oValue = oSource.GetValue(SName);
					RegistryValueKind oValType = oSource.GetValueKind(SName);
					oTarget.SetValue(SName, oValue, oValType);
				}
				foreach (string SKeyName in oSource.GetSubKeyNames())
				{
					RegistryKey oSKeySrc = oSource.OpenSubKey(SKeyName);
					RegistryKey OSKeyTrg = oTarget.CreateSubKey(SKeyName);
					_CopyRegSubKey(oSKeySrc, OSKeyTrg);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public static string GetNonExistingKey(RegistryKey oKey, string sPrefix, int iStartFrom, int iMax)
		{
			bool bUsed = false;

			// Tries sPrefix plus n from iStartFrom up to iMax, case-insensitively: with subkeys
			// Item1 and Item2, prefix "Item" and start 1 gives "Item3"; null if all are taken.
			while (iStartFrom <= iMax)
			{
				bUsed = false;
				foreach (string SK in oKey.GetSubKeyNames())
				{
					if (SK.ToLower() == (sPrefix.ToLower() + iStartFrom.ToString()))
					{
						bUsed = true;
						break;
					}
				}

				if (bUsed)
				{
					iStartFrom++;
				}
				else
					return sPrefix + iStartFrom.ToString();
			}
			return null;
		}
	}
}
