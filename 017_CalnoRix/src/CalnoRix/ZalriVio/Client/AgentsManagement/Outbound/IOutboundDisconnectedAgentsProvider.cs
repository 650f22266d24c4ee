/*
 * Contract returning disconnected agents as a mutable List of computer tree items.
 */
using System.Collections.Generic; 
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound
{
    public interface IOutboundDisconnectedAgentsProvider
    {
        List<cuComputerTreeItem> GetDisconnectedAgents();
    }
}
