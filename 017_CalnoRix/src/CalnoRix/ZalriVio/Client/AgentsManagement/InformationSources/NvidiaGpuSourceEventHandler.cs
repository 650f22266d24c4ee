/*
 * Records a successful NVIDIA GPU source connection and its initial connection data in one
 * connectivity transaction, and marks the source Connected only after the commit succeeds.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.ExtensionConnections;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public partial class NvidiaGpuSourceEventHandler : IExtensionSourceEventHandler
    {
        async Task OnConnectedAsync(NvidiaGpuSource source, NvidiaGpuSettings settings, Guid channel)
        {
            var transaction = _managementDB.CreateTransaction(DBTransactionType.Connectivity);
            source.OnSuccessfullConnection(transaction, settings.SourceId);
            // The same transaction is passed so both writes commit together.
            InitiateConnectionData(source, channel, transaction);
            transaction.Commit();
            // If any step above throws, the status is never set to Connected.
            source.SetStatus(ExtensionConnectionState.Connected);
        }
    }
}
