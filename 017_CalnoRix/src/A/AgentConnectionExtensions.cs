/*
 * Builds an AgentConnectionIdentity from an agent connection's DNS name, Id and connection type.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;

namespace A
{
    internal static class AgentConnectionExtensions
	{
		public static AgentConnectionIdentity ToIdentity(this AgentConnection connection)
		{
			return new AgentConnectionIdentity(connection.DnsName, connection.Id, connection.ConnectionType);
		}
	}
}
