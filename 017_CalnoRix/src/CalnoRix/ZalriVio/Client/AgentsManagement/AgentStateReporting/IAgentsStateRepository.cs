/*
 * Repository of per-agent connection state, information sources and errors. State and sources are
 * written by AgentConnectionIdentity, but GetAgentsState returns them keyed by AgentConnectionKey.
 * Errors are added by computer name and connection type, and read back grouped by AgentErrorsKey.
 * RemoveAgentErrors accepts the same dictionary shape that GetAgentErrors returns, so a snapshot
 * read from the repository can be passed straight back to remove it.
 */
using CalnoRix.ZalriVio.Communication;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting
{
    public interface IAgentsStateRepository
    {
        void UpdateAgentState(AgentConnectionIdentity connectionIdentity, AgentState state);
        void AddInformationSource(AgentConnectionIdentity connectionIdentity, InformationSourceInfo informationSourceInfo);
        void RemoveInformationSource(AgentConnectionIdentity connectionIdentity, Guid sourceId);
        void RemoveAllInformationSources(AgentConnectionIdentity connectionIdentity);
        void RemoveAgentState(AgentConnectionIdentity connectionIdentity);
        IReadOnlyDictionary<AgentConnectionKey, AgentStateData> GetAgentsState();
        void AddAgentError(string computerName, ConnectionType connectionType, string error, IReadOnlyDictionary<string, string> errorDetails);
        void RemoveAgentErrors(IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> errors);
        IReadOnlyDictionary<AgentErrorsKey, IReadOnlyCollection<AgentErrorData>> GetAgentErrors();
    }
}
