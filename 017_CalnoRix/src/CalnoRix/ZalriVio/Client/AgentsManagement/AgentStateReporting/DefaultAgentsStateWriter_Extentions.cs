/*
 * Converts in-memory agent state entries, keyed by connection key, into the data contracts sent to
 * the agent state service. ToAgentStateDataContract builds one agent record from the connection
 * info, the mapped state, the update timestamp and the mapped information sources. The enum
 * mappings throw NotSupportedException for any value outside their listed cases, so a single
 * unmapped value makes the whole record conversion fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.AgentState.Contracts;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting
{
    internal static class DefaultAgentsStateWriter_Extentions
    {
        public static AgentConnectionInfoDataContract ToAgentConnectionInfoDataContract(
            this KeyValuePair<AgentConnectionKey, AgentStateData> value)
        {
            // The computer name comes from the value's AgentName, while the connection type comes
            // from the key.
            return new AgentConnectionInfoDataContract
            {
                ComputerName = value.Value.AgentName,
                ConnectionType = value.Key.ConnectionType.ToAgentConnectionTypeDataContract()
            };
        }

        public static AgentStateDataContract ToAgentStateDataContract(
            this KeyValuePair<AgentConnectionKey, AgentStateData> value)
        {
            // Converting one entry also converts its connection info, so an unsupported connection
            // type fails here too.
            return new AgentStateDataContract
            {
                AgentConnectionInfo = value.ToAgentConnectionInfoDataContract(),
                State = value.Value.State.ToAgentStateDataContract(),
                StateUpdateTimestamp = value.Value.StateUpdateTimestamp,
                InformationSources = value.Value.InformationSources.Select(item => item.ToInformationSourceInfoDataContract()).ToList()
            };
        }

        private static InformationSourceInfoDataContract ToInformationSourceInfoDataContract(
            this InformationSourceData value)
        {
            // Both the type and the name come from the nested InformationSourceInfo, while the id
            // and timestamp come from the source itself.
            return new InformationSourceInfoDataContract
            {
                SourceId = value.Id,
                Type = value.InformationSourceInfo.Type,
                Name = value.InformationSourceInfo.Name,
                CreationTimestamp = value.CreationTimestamp
            };
        }

        /// <summary>
        /// The names differ between the two enums: Inbound becomes Incoming and Outbound becomes
        /// Outgoing.
        /// </summary>
        public static AgentConnectionType ToAgentConnectionTypeDataContract(this ConnectionType value)
        {
            switch (value)
            {
                case ConnectionType.Inbound:
                    return AgentConnectionType.Incoming;
                case ConnectionType.Outbound:
                    return AgentConnectionType.Outgoing;
                default:
                    throw new NotSupportedException($"Agent connection type is not supported: {value}");
            }
        }

        /// <summary>
        /// Maps each AgentState member to the ConnectionState member of the same name. It shares
        /// its name with the public entry conversion, and the receiver type decides which one is
        /// called.
        /// </summary>
        private static ConnectionState ToAgentStateDataContract(this AgentState source)
        {
            switch (source)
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
                    throw new NotSupportedException($"Agent state is not supported: {source}");
            }
        }
    }
}
