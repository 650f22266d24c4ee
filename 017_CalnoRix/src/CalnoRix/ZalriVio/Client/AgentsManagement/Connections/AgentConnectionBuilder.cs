using System;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Throttling;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    /// <summary>
    /// What a connection to an agent is made from: the machine's names and port, how the agent is
    /// reached (inbound or outbound), the folder it sits in and how it is deployed.
    /// </summary>
    public class AgentConnectionBuilder
    {
        public Guid ConnectionId { get; set; }

        public string Name { get; set; }

        public string NetBios { get; set; }

        public string DnsName { get; set; }

        public string DomainDnsName { get; set; }

        public int Port { get; set; }

        public bool InstallMode { get; set; }

        public FrameworkVersion KnownFrameworkVersion { get; set; }

        public string FolderId { get; set; }

        public ConnectionType ConnectionType { get; set; }

        public bool SkipStateReporting { get; set; }

        public IAgentDeploymentProvider DeploymentProvider { get; set; }

        /// <summary>
        /// Runs the connection's work queued by partition; null runs it directly.
        /// </summary>
        public IPartitionedTaskFactory<Guid> TaskFactory { get; set; }

        public AgentConnectionBuilderAdditionalInfo AdditionalInfo { get; set; } = new AgentConnectionBuilderAdditionalInfo();
    }
}
