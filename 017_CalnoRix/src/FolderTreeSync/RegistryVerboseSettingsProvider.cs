/*
 * Decides from HKEY_LOCAL_MACHINE registry settings whether agents and extensions are recorded
 * verbosely, and supplies a folder name that is a fresh GUID for each instance. The two record-all
 * flags are read once in the constructor. Per-source checks read the registry on every call, under
 * a subkey named by the source GUID.
 */
using Microsoft.Win32;
using System;
using CalnoRix.ZalriVio.Client.AgentsManagement;

namespace FolderTreeSync
{
	class RegistryVerboseSettingsProvider : IVerboseSettingsProvider
	{
		private const string AgentVerboseSettingsPath = @"SOFTWARE\CalnoRix\ZalriVio\Agents\Verbose";
		private const string ExtensionVerboseSettingsPath = @"SOFTWARE\CalnoRix\ZalriVio\Extensions\Verbose";

		private readonly bool RecordAllAgents;
		private readonly bool RecordAllExtensions;

		private readonly string _folderName = Guid.NewGuid().ToString();

		public RegistryVerboseSettingsProvider()
		{
			RecordAllAgents = IsRegistryKeySubscribed(AgentVerboseSettingsPath, "RecordAllAgents");
			RecordAllExtensions = IsRegistryKeySubscribed(ExtensionVerboseSettingsPath, "RecordAllExtensions");
		}

		public string FolderName
		{
			get => _folderName;
		}

		public bool AgentIsVerbose(Guid sourceId)
		{
			return RecordAllAgents || IsRegistryKeySubscribed(AgentVerboseSettingsPath, sourceId);
		}

		public bool ExtensionIsVerbose(Guid sourceId)
		{
			return RecordAllExtensions || IsRegistryKeySubscribed(ExtensionVerboseSettingsPath, sourceId);
		}

		/// <summary>
		/// Returns true when the key exists and the value converts to 1. A missing value defaults
		/// to 1 and counts as enabled, while a missing key, a value that does not convert, or any
		/// exception gives false.
		/// </summary>
		private static bool IsRegistryKeySubscribed(string path, string parameterName)
		{
			try
			{
				using (RegistryKey myKey = Registry.LocalMachine.OpenSubKey(path))
					return myKey == null
						? false
						: Convert.ToInt32(myKey.GetValue(parameterName, 1)) == 1;
			}
			catch
			{
				return false;
			}
		}

		private static bool IsRegistryKeySubscribed(string path, Guid sourceId)
		{
			// A source is checked through the Enabled value of the subkey path\{sourceId}.
			return IsRegistryKeySubscribed($@"{path}\{sourceId}", "Enabled");
		}
	}
}
