/*
 * Small predicates for outbound communication: a configuration revision check, a test of whether a
 * tree item is a computer ready for outbound use under the current agent settings, and a test of
 * whether a computer's last outbound connection is stale.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions
{
    public static class PublicConfigurationExtensions
    {
        /// <summary>
        /// Revisions 0 and 1 report unsupported; 2 and above report supported.
        /// </summary>
        public static bool OutboundCommunicationFeatureIsSupported(this CalnoRix.ZalriVio.Client.Interfaces.IPublicConfiguration publicConfiguration) => publicConfiguration.Revision > 1;
    }
    public static class TreeItemExtensions
    {
        public static bool IsOutboundReadyComputer(this cuTreeItem item, CalnoRix.ZalriVio.CoreComponents.IAgentSettingsComponent agentSettingsComponent)
        {
            // Any item that is not a computer returns false. The ready sequence must be strictly
            // newer than the last settings change, so a computer marked ready at 5 after outbound
            // was toggled at 5 still counts as not ready.
            return item is cuComputerTreeItem computer
                   && agentSettingsComponent.AgentSettings is var agentSettings
                   && agentSettings.EnableOutboundCommunication
                   && computer.OutboundReady
                   && computer.OutboundReadySqn is var readyLsn
                   && agentSettings.EnableOutboundLastChangeSqn is var lastChangeLsn
                   && readyLsn > lastChangeLsn;
        }

        public static bool IsOutboundLastSeenExpired(this cuComputerTreeItem computer, DateTime utcNow)
        {
            // A missing connection date counts as expired; otherwise the date must be strictly
            // older than utcNow minus MinPersistInterval.
            return computer.LastOutboundConnectionDate.HasValue
                ? computer.LastOutboundConnectionDate.Value < utcNow - OutboundLastSeenConstants.MinPersistInterval
                : true;
        }
    }
}
