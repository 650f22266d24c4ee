/*
 * Implements IOutboundConnectionsService by passing the desired usage value unchanged to the
 * injected manager's R method. The manager is required at construction.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;

namespace A;

internal class OutboundConnectionsService : IOutboundConnectionsService
{
    private readonly ARB outboundConnectionsManager;

    public OutboundConnectionsService(ARB outboundConnectionsManager)
    {
        this.outboundConnectionsManager = outboundConnectionsManager ?? throw new System.ArgumentNullException("outboundConnectionsManager");
    }

    public void DisconnectOutboundAgents(float desiredUsage)
    {
        outboundConnectionsManager.R(desiredUsage);
    }
}
