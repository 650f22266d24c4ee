/*
 * Reports a folder name and whether verbose mode is on for an agent or for an extension, each
 * looked up by source id.
 */
using System;
using System.Reflection.Emit;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public interface IVerboseSettingsProvider
    {

        String FolderName { get; }

        bool AgentIsVerbose(Guid sourceId);
        bool ExtensionIsVerbose(Guid sourceId);
    }
}
