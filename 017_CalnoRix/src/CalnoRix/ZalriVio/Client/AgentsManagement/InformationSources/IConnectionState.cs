/*
 * State of one connection to a computer tree item. It holds the ids and the tree item, and a
 * client state that is updated with an optional connection type and an optional records database.
 * It also keeps the last error, set from a message or an exception, along with the agent version
 * and a settable connection exception.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public interface IConnectionState 
    {
        Guid oGuid { get; }
        Guid? ExtensionConnectionGuid { get; }
        cuComputerTreeItem TreeItem { get; }
        void UpdateState(eClientState state, ConnectionType? connectionType, IRecordsDB recordsDB = null);
        void SetLastError(string error);
        void SetLastError(Exception e);

        void ApplyVersion(Version version);
        Exception ConnectionException { get; set; }
    }
}
