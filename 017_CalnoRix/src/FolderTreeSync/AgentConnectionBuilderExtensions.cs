/*
 * Maps a computer tree item's fields onto a new AgentConnectionBuilder. The caller supplies the
 * connection type, deployment provider and state-reporting flag.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using System;

namespace FolderTreeSync
{
    internal static class AgentConnectionBuilderExtensions
    {
        /// <summary>
        /// Each call returns a fresh, unbuilt builder whose ConnectionId comes from the computer's
        /// ObjectGuid, whose FolderId is its parent, and whose AdditionalInfo starts empty.
        /// skipStateReporting becomes the builder's SkipStateReporting; a connection with that flag
        /// set does not mirror its information sources into the agents state repository.
        /// </summary>
        public static CalnoRix.ZalriVio.Client.AgentsManagement.Connections.AgentConnectionBuilder CreateAgentConnectionBuilder
                                    (this cuComputerTreeItem computer, CalnoRix.ZalriVio.ConnectionType connectionType,
                                    CalnoRix.ZalriVio.Client.AgentsManagement.IAgentDeploymentProvider deploymentProvider,
                                    bool skipStateReporting)
        {
            return new CalnoRix.ZalriVio.Client.AgentsManagement.Connections.AgentConnectionBuilder
            {
                ConnectionId = new Guid(computer.ObjectGuid),
                NetBios = computer.NetBios,
                DnsName = computer.sFQDN,
                DomainDnsName = computer.DomainDnsName,
                KnownFrameworkVersion = (ZalriVio.Common.Enums.FrameworkVersion)computer.FrameworkTypeCode,
                Port = computer.iPort,
                InstallMode = computer.bInstallMode,
                DeploymentProvider = deploymentProvider,
                FolderId = computer.ParentGuid,
                ConnectionType = connectionType,
                SkipStateReporting = skipStateReporting,
                Name = computer.sName,
                AdditionalInfo = new AgentConnectionBuilderAdditionalInfo(),
            };
        }
	}
}
