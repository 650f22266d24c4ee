using System;
using CalnoRix.ZalriVio.Client.AgentConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorRemediation;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    /// <summary>
    /// The connection to the agent of this machine, which collects for the data sources that name
    /// the console or monitor itself (an empty collector id) rather than another agent. It is
    /// reached by this machine's name over an inbound connection.
    /// </summary>
    public class LocalAgentConnection : AgentConnection
    {
        public LocalAgentConnection(
            IAgentConnectionProvider connectionProvider,
            IEngineAgentConfigurationManager configurationManager,
            IVerboseSettingsProvider verboseSettingsProvider,
            IAgentDataZipUploadService agentDataZipUploadService)
            : base(CreateBuilder(), false, connectionProvider, configurationManager, verboseSettingsProvider, agentDataZipUploadService)
        {
        }

        private static AgentConnectionBuilder CreateBuilder()
        {
            return new AgentConnectionBuilder
            {
                ConnectionId = Guid.Empty,
                Name = Environment.MachineName,
                NetBios = Environment.MachineName,
                DnsName = Environment.MachineName,
                ConnectionType = ConnectionType.Inbound
            };
        }
    }
}
