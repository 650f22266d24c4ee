/*
 * Exposes a WCF operation that passes a desired usage value to the agent connection service as its
 * heartbeat interval setting. A single shared instance takes concurrent calls without a
 * synchronization context, so the forwarded call may run in parallel.
 */
using System;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;

namespace FolderTreeSync
{
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class OutboundConnectionsService : IOutboundConnectionsService
    {
        private readonly IAgentConnectionService _outboundConnectionsManager;

        public OutboundConnectionsService(IAgentConnectionService outboundConnectionsManager)
        {
            _outboundConnectionsManager = outboundConnectionsManager ?? throw new ArgumentNullException(nameof(outboundConnectionsManager));
        }


        public void DisconnectOutboundAgents(float desiredUsage)
        {
            // The value is passed through unchanged; nothing else happens here.
            _outboundConnectionsManager.SetHeartbeatInterval(desiredUsage);
        }
    }
}
