/*
 * Decides from HKLM registry keys whether an agent or extension source is verbose. The global
 * RecordAll flags are read once in the constructor. Per-source Enabled flags are read on every
 * call, from a subkey named after the source GUID. FolderName is a random GUID that stays fixed
 * for the life of the instance.
 */
using System;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client.AgentsManagement;

namespace A;

internal class VerboseSettingsProvider : IVerboseSettingsProvider
{
    private const string AgentsVerboseKey = "SOFTWARE\\CalnoRix\\ZalriVio\\Agents\\Verbose";

    private const string ExtensionsVerboseKey = "SOFTWARE\\CalnoRix\\ZalriVio\\Extensions\\Verbose";

    private readonly bool recordAllAgents;

    private readonly bool recordAllExtensions;

    /// <summary>
    /// A new GUID is created per instance, so two providers report different folder names.
    /// </summary>
    private readonly string folderName = Guid.NewGuid().ToString();

    public VerboseSettingsProvider()
    {
        recordAllAgents = ReadFlag(AgentsVerboseKey, "RecordAllAgents");
        recordAllExtensions = ReadFlag(ExtensionsVerboseKey, "RecordAllExtensions");
    }

    public string FolderName
    {
        get
        {
            return folderName;
        }
    }

    private bool RecordAllAgents
    {
        get
        {
            return recordAllAgents;
        }
    }

    private bool RecordAllExtensions
    {
        get
        {
            return recordAllExtensions;
        }
    }

    /// <summary>
    /// The global flag short-circuits; otherwise the source's own subkey decides, so changes to
    /// that subkey take effect without a restart.
    /// </summary>
    public bool AgentIsVerbose(Guid sourceId)
    {
        if (!RecordAllAgents)
        {
            return IsSourceEnabled(AgentsVerboseKey, sourceId);
        }
        return true;
    }

    public bool ExtensionIsVerbose(Guid sourceId)
    {
        if (!RecordAllExtensions)
        {
            return IsSourceEnabled(ExtensionsVerboseKey, sourceId);
        }
        return true;
    }

    private static bool ReadFlag(string keyPath, string valueName)
    {
        try
        {
            using RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyPath);
            // A missing key gives false. An existing key without the value defaults to 1, which
            // gives true. A value of 0, or any read or conversion error, gives false.
            return registryKey != null && Convert.ToInt32(registryKey.GetValue(valueName, 1)) == 1;
        }
        catch
        {
            return false;
        }
    }

    private static bool IsSourceEnabled(string keyPath, Guid sourceId)
    {
        // For example, the agent path becomes
        // SOFTWARE\CalnoRix\ZalriVio\Agents\Verbose\{sourceId}, read for the value Enabled.
        return ReadFlag($"{keyPath}\\{sourceId}", "Enabled");
    }
}
