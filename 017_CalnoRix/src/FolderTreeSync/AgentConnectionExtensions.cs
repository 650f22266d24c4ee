/*
 * Converts a connection into an identity value, using its DNS name as the computer name and
 * copying its Id and ConnectionType.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;

namespace FolderTreeSync
{
    internal static class AgentConnectionExtensions
    {
        public static AgentConnectionIdentity ToIdentity(this CalnoRix.ZalriVio.Client.AgentsManagement.Connections.AgentConnection agentConnection)
        {
            // A null connection throws here on member access.
            return new AgentConnectionIdentity(
                computerName: agentConnection.DnsName,
                connectionId: agentConnection.Id,
                connectionType: agentConnection.ConnectionType);
        }
    }
}
