/*
 * Returns outbound connection responses for all agents as a string-keyed dictionary, or a single
 * response for a given computer name.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.AgentsManagement;

namespace CalnoRix.ZalriVio.Client.OutboundExtensionConnection
{
    public interface IAgentsOutboundConnectionInfoProvider
        {
        Dictionary<string, OutboundExtensionConnectionManager.ComputerConnectionResponseItem> GetAgentOutboundConnectionsInfo();
        OutboundExtensionConnectionManager.ComputerConnectionResponseItem GetAgentOutboundConnectionInfo(string computerName);
    }
}
