/*
 * Converts client-side agent state entries, keyed by connection key, into the agent state service
 * data contracts. The pair-level MapToDataContract builds the top-level contract. It takes the
 * name and connection type from the connection-info mapping, the state from the enum mapping, and
 * one contract per information source. An enum value with no matching case throws
 * NotSupportedException, so a new client enum value needs a matching case here before it can be
 * reported.
 */
using System.Linq;
using ZalriVio.AgentState.Contracts;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;

namespace ZalriVio.Client.Infra.AgentsReporting
{
    using AgentState = CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting.AgentState;

    internal static class AgentsStateMappings
    {
        /// <summary>
        /// The computer name comes from the state value, not the key; only the connection type is
        /// read from the key.
        /// </summary>
        public static AgentConnectionInfoDataContract MapToConnectionInfoDataContract(this System.Collections.Generic.KeyValuePair<AgentConnectionKey, AgentStateData> agentStateInfo)
        {
            var agentConnectionInfoDataContract = new AgentConnectionInfoDataContract
            {
                ComputerName = agentStateInfo.Value.AgentName,
                ConnectionType = agentStateInfo.Key.ConnectionType.MapToDataContract()
            };
            return agentConnectionInfoDataContract;
        }

        public static AgentStateDataContract MapToDataContract(this System.Collections.Generic.KeyValuePair<AgentConnectionKey, AgentStateData> agentStateInfo)
        {
            var agentStateDataContract = new AgentStateDataContract();
            agentStateDataContract.AgentConnectionInfo = agentStateInfo.MapToConnectionInfoDataContract();
            // This calls the private static overload for the aliased client AgentState enum,
            // chosen by the argument type.
            agentStateDataContract.State = MapToDataContract(agentStateInfo.Value.State);
            agentStateDataContract.StateUpdateTimestamp = agentStateInfo.Value.StateUpdateTimestamp;
            // ToList enumerates the sources now, so the contract holds its own list rather than a
            // lazy view of the state data's collection; a null InformationSources throws here.
            agentStateDataContract.InformationSources = agentStateInfo.Value.InformationSources.Select(x => x.MapToDataContract()).ToList();
            return agentStateDataContract;
        }

        private static InformationSourceInfoDataContract MapToDataContract(this InformationSourceData informationSource)
        {
            var informationSourceInfoDataContract = new InformationSourceInfoDataContract();
            informationSourceInfoDataContract.SourceId = informationSource.Id;
            informationSourceInfoDataContract.Type = informationSource.InformationSourceInfo.Type;
            informationSourceInfoDataContract.Name = informationSource.InformationSourceInfo.Name;
            informationSourceInfoDataContract.CreationTimestamp = informationSource.CreationTimestamp;
            return informationSourceInfoDataContract;
        }

        /// <summary>
        /// Public, unlike the state mapping, so a connection type can be mapped on its own as well
        /// as inside the connection info.
        /// </summary>
        public static AgentConnectionType MapToDataContract(this ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Inbound:
                    return AgentConnectionType.Inbound;
                case ConnectionType.Outbound:
                    return AgentConnectionType.Outbound;
                default:
                    throw new System.NotSupportedException($"Agent connection type is not supported: {connectionType}");
            }
        }

        /// <summary>
        /// AgentState here is the alias declared above for the client enum, not a contract type of
        /// the same name.
        /// </summary>
        private static ConnectionState MapToDataContract(AgentState agentState)
        {
            switch (agentState)
            {
                case AgentState.Connecting:
                    return ConnectionState.Connecting;
                case AgentState.Connected:
                    return ConnectionState.Connected;
                case AgentState.Streaming:
                    return ConnectionState.Streaming;
                case AgentState.Disconnecting:
                    return ConnectionState.Disconnecting;
                case AgentState.Disconnected:
                    return ConnectionState.Disconnected;
                default:
                    throw new System.NotSupportedException($"Agent state is not supported: {agentState}");
            }
        }
    }
}
