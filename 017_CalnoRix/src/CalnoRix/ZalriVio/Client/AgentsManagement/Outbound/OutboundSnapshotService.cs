/*
 * Asks the agent connection for the given computer to produce a snapshot, passing the correlation
 * id through and awaiting completion.
 */
using System;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound
{
    internal partial class OutboundSnapshotService : OutboundSnapshotServiceBase
    {
        public async Task RequestComputerSnapshotAsync(Guid computerGuid, Guid correlationId)
        {
            await GetAgentConnection(computerGuid).GetComputerSnapshotAsync(correlationId);
        }
    }
}
