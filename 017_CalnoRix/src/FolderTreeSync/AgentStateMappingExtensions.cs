/*
 * Converts agent state entries, each keyed by connection, into the data contracts used for
 * reporting agent state. ToAgentStateDataContract is the main entry point: it calls
 * ToAgentConnectionInfoDataContract for the connection part, maps the state enum, and maps each
 * information source. The two enum mappings throw NotSupportedException for values they do not
 * list, so an unknown connection type or state fails the whole conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.AgentState.Contracts;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using ConnectionType = CalnoRix.ZalriVio.ConnectionType;

namespace FolderTreeSync
{
    internal static class AgentStateMappingExtensions
    {
        /// <summary>
        /// Takes the computer name from the value and the connection type from the key. A key whose
        /// type is neither Inbound nor Outbound makes this throw.
        /// </summary>
        public static AgentConnectionInfoDataContract ToAgentConnectionInfoDataContract(this KeyValuePair<AgentConnectionKey, AgentStateData> agentState)
        {
            AgentConnectionInfoDataContract retVal = new AgentConnectionInfoDataContract()
            {
                ComputerName = agentState.Value.AgentName,
                ConnectionType = agentState.Key.ConnectionType.ToAgentConnectionType()
            };
            return retVal;
        }

        /// <summary>
        /// The information sources are copied into a new list with ToList, so the contract holds
        /// the mapped items rather than a lazy query over the source collection.
        /// </summary>
        public static AgentStateDataContract ToAgentStateDataContract(this KeyValuePair<AgentConnectionKey, AgentStateData> agentState)
        {
            AgentStateDataContract dataContract = new AgentStateDataContract()
            {
                AgentConnectionInfo = agentState.ToAgentConnectionInfoDataContract(),
                State = ToDataContract(agentState.Value.State),
                StateUpdateTimestamp = agentState.Value.StateUpdateTimestamp,
                InformationSources = agentState.Value.InformationSources.Select(informationSource => informationSource.ToDataContract())
                .ToList()
            };
            return dataContract;
        }

        /// <summary>
        /// Flattens the nested InformationSourceInfo, taking its Type and Name, next to the entry's
        /// own Id and creation timestamp.
        /// </summary>
        private static InformationSourceInfoDataContract ToDataContract(this InformationSourceData informationSourceInfo)
        {
            InformationSourceInfoDataContract dataContract = new InformationSourceInfoDataContract()
            {
                SourceId = informationSourceInfo.Id,
                Type = informationSourceInfo.InformationSourceInfo.Type,
                Name = informationSourceInfo.InformationSourceInfo.Name,
                CreationTimestamp = informationSourceInfo.CreationTimestamp
            };
            return dataContract;
        }

        /// <summary>
        /// Only Inbound and Outbound are mapped. Any other value, including an undefined cast
        /// integer, reaches the throw.
        /// </summary>
        public static AgentConnectionType ToAgentConnectionType(this ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Inbound: return AgentConnectionType.Inbound;
                case ConnectionType.Outbound: return AgentConnectionType.Outbound;
            }

            throw new NotSupportedException($"Agent connection type is not supported: {connectionType}");
        }

        /// <summary>
        /// Maps the five listed states one-to-one by name. Any other value reaches the throw.
        /// </summary>
        private static ConnectionState ToDataContract(AgentState agentState)
        {
            switch (agentState)
            {
                case AgentState.Connecting: return ConnectionState.Connecting;
                case AgentState.Connected: return ConnectionState.Connected;
                case AgentState.Streaming: return ConnectionState.Streaming;
                case AgentState.Disconnecting: return ConnectionState.Disconnecting;
                case AgentState.Disconnected: return ConnectionState.Disconnected;
            }

            throw new NotSupportedException($"Agent state is not supported: {agentState}");
        }
    }
}
