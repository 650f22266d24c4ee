/*
 * Forwards server-side calls to agents that are reached over outbound connections. Each sending
 * method turns the connection id string into a Guid, asks the injected provider for an outbound
 * connection with that id, and rejects unknown or non-outbound connections before calling one
 * method on it, mostly after casting it to the WCF callback interface. Replies from the agent are
 * returned unchanged. The only state is the provider reference, set once in the constructor. The
 * online check uses the same lookup but returns false instead of throwing.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Instructions;

namespace FolderTreeSync
{
    /// <summary>
    /// Routes agent callbacks to outbound agent connections
    /// </summary>
    internal class OutboundCallbackClient :
        IAgentMessageGateway
    {
        private readonly IAgentConnectionProvider _agentConnectionProvider;

        public OutboundCallbackClient(IAgentConnectionProvider agentConnectionProvider)
        {
            // Rejecting a null provider here means later lookups can use the field without
            // checking it.
            _agentConnectionProvider = agentConnectionProvider ?? throw new ArgumentNullException(nameof(agentConnectionProvider));
        }

        #region Callback

        /// <summary>
        /// Passes a server message to an outbound agent
        /// </summary>
        public void SendServerMessage(string connectionId, CalnoRix.ZalriVio.paServerMessage message)
        {
            ((CalnoRix.ZalriVio.WCF.IpaClientCallBack)EnsureOutboundConnection(connectionId))
                .RecieveServerMessage(message);
        }

        /// <summary>
        /// Handle and reply to agent-Server queries
        /// </summary>
        public paServerMessage ExchangeServerMessage(string connectionId, paServerMessage query)
        {
            // The agent's reply to the query is passed back as-is, so the caller waits on the
            // callback for the answer.
            return ((CalnoRix.ZalriVio.WCF.IpaClientCallBack)EnsureOutboundConnection(connectionId))
                .QueryCallback(query);
        }

        public async Task PublishSnapshot(
            string connectionId, 
            ComputerSnapshot computerSnapshot)
        {
            // Unlike the other methods, this calls the connection directly without the cast, and
            // awaits the task so a failed send surfaces to the caller.
            await EnsureOutboundConnection(connectionId)
                .GetComputerSnapshotAsync(computerSnapshot);
        }

        public void PublishRecordEvents(
            string connectionId, 
            RecordEventCollection recordEventCollection)
        {
            ((CalnoRix.ZalriVio.WCF.IpaClientCallBack)EnsureOutboundConnection(connectionId))
                .GetRecordsEvents(recordEventCollection);
        }

        public void DispatchAction(
            string connectionId, 
            paAction action)
        {
            ((CalnoRix.ZalriVio.WCF.IpaClientCallBack)EnsureOutboundConnection(connectionId))
                .ReciveActionStatus(action);
        }

        public void QueueAction(
            string connectionId, 
            paAction actionData)
        {
            ((CalnoRix.ZalriVio.WCF.IpaClientCallBack)EnsureOutboundConnection(connectionId))
                .ReciveActionMessage(actionData);
        }

        public List<AgentConfigurationUpdateModule> GetConfigurationUpdates(
            string connectionId, 
            AgentConfigurationLatestUpdateModule latestUpdate)
        {
            return ((CalnoRix.ZalriVio.WCF.IpaClientCallBack)EnsureOutboundConnection(connectionId))
                .PullAgentConfigurations(latestUpdate);
        }

        /// <summary>
        /// Answers false rather than throwing when the connection is unknown or not outbound, but a
        /// malformed id still throws while it is parsed.
        /// </summary>
        public bool IsAgentOnline(string connectionId)
        {
            var guid = GuidFromConnectionIdString(connectionId);

            // Both the lookup and a second type check must succeed, matching the rules of
            // EnsureOutboundConnection.
            return _agentConnectionProvider.TryGetConnection(guid, ConnectionType.Outbound, out var connection) 
                   && connection.ConnectionType == ConnectionType.Outbound;
        }

        /// <summary>
        /// Shared guard for every sending method: a caller gets a connection back only when it
        /// exists and is outbound, and otherwise gets an InvalidOperationException.
        /// </summary>
        private AgentConnection EnsureOutboundConnection(string connectionId)
        {
            var connectionGuid = GuidFromConnectionIdString(connectionId);

            if (!_agentConnectionProvider.TryGetConnection(connectionGuid, ConnectionType.Outbound, out AgentConnection connection))
            {
                throw new InvalidOperationException($"Connection {connectionId} is unknown");
            }

            // Although outbound was requested, the type of the returned connection is checked
            // again, and the message names the actual type.
            if (connection.ConnectionType != ConnectionType.Outbound)
            {
                throw new InvalidOperationException($"Connection {connectionId} is not outbound ({connection.ConnectionType})");
            }

            return connection;
        }

        private static Guid GuidFromConnectionIdString(string connectionId)
        {
            // The Guid constructor throws FormatException for a badly formed string and
            // ArgumentNullException for null, so callers see those before any lookup.
            return new Guid(connectionId);
        }

        /// <summary>
        /// The agent id is used as a connection id, so it must parse as a Guid.
        /// </summary>
        public UploadAgentDataResponse UploadAgentData(string agentId, UploadAgentDataMessage request)
        {
            return ((CalnoRix.ZalriVio.WCF.IpaClientCallBack)EnsureOutboundConnection(agentId))
                .UploadAgentDataRequest(request);
        }

        /// <summary>
        /// Forwards the report to the agent's SubmitTelemetryReport callback and returns its
        /// response.
        /// </summary>
        public TelemetryReportResponse SubmitTelemetryReport2(string agentId, TelemetryReport report)
        {
            return ((CalnoRix.ZalriVio.WCF.IpaClientCallBack)EnsureOutboundConnection(agentId))
                .SubmitTelemetryReport(report);
        }

        #endregion
    }
}
