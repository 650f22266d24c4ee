/*
 * Builds an AgentConnectionBuilder from a computer tree item. It copies the item's identity,
 * addressing, framework, port, install mode and parent folder, then adds the caller's connection
 * type, deployment provider and state-reporting flag.
 */
using System;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    internal static class AgentConnectionBuilderExtensions
    {
        public static AgentConnectionBuilder CreateConnectionBuilder(this cuComputerTreeItem computer,
            ConnectionType connectionType, IAgentDeploymentProvider deploymentProvider, bool skipStateReporting)
        {
            // The Guid constructor throws if ObjectGuid is not a valid GUID string.
            // FrameworkTypeCode is cast straight to FrameworkVersion with no range check.
            // AdditionalInfo always starts as a new empty instance.
            return new AgentConnectionBuilder
            {
                ConnectionId = new Guid(computer.ObjectGuid),
                NetBios = computer.NetBios,
                DnsName = computer.sFQDN,
                DomainDnsName = computer.DomainDnsName,
                KnownFrameworkVersion = (FrameworkVersion)computer.FrameworkTypeCode,
                Port = computer.iPort,
                InstallMode = computer.bInstallMode,
                DeploymentProvider = deploymentProvider,
                FolderId = computer.ParentGuid,
                ConnectionType = connectionType,
                SkipStateReporting = skipStateReporting,
                Name = computer.sName,
                AdditionalInfo = new AgentConnectionBuilderAdditionalInfo()
            };
        }
    }
}
