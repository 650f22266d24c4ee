/*
 * Routes server-side calls to one agent's outbound connection, where the agent is identified by a
 * string that is parsed as a Guid. Each forwarding method looks the connection up through the
 * provider and checks that it reports the Outbound type. It then casts the connection to
 * IpaClientCallBack and hands the payload to it, returning whatever the callback returns. K
 * answers the same lookup without throwing when the connection is unknown. A malformed id throws
 * from the Guid constructor, while an unknown or non-outbound connection throws
 * InvalidOperationException.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.WCF;
using GetServiceStatusRequest = CalnoRix.ZalriVio.Communication.Data.GetServiceStatusRequest;

#endregion

namespace A
{
    internal class MRB : PSB
    {
        /// <summary>
        /// Connections are looked up on every call and never cached, so each call sees whatever
        /// connection the provider currently holds for that agent.
        /// </summary>
        private readonly IAgentConnectionProvider _agentConnectionProvider;

        public MRB(IAgentConnectionProvider agentConnectionProvider)
        {
            _agentConnectionProvider = agentConnectionProvider ?? throw new ArgumentNullException(nameof(agentConnectionProvider));
        }

        public void P(string sAgentId, paServerMessage oMsg)
        {
            // Nothing is returned. Lookup failures and exceptions from the callback propagate to
            // the caller.
            GetClientCallback(sAgentId).RecieveServerMessage(oMsg);
        }

        public paServerMessage W(string sAgentId, paServerMessage oMsg)
        {
            // Unlike P, this returns the callback's reply message to the caller.
            return GetClientCallback(sAgentId).QueryCallback(oMsg);
        }

        public Task Z(string sAgentId, ComputerSnapshot oSnapshot)
        {
            return GetClientCallback(sAgentId).GetComputerSnapshot(oSnapshot);
        }

        public void I(string sAgentId, RecordEventCollection oRecds)
        {
            GetClientCallback(sAgentId).GetRecordsEvents(oRecds);
        }

        public void N(string sAgentId, paAction oActionResult)
        {
            GetClientCallback(sAgentId).ReciveActionStatus(oActionResult);
        }

        public void Q(string sAgentId, paAction oActionMessage)
        {
            GetClientCallback(sAgentId).ReciveActionMessage(oActionMessage);
        }

        public List<AgentConfigurationUpdateModule> U(
            string sAgentId,
            AgentConfigurationLatestUpdateModule latestUpdate)
        {
            return GetClientCallback(sAgentId).PullAgentConfigurations(latestUpdate);
        }

        /// <summary>
        /// Returns false only when no connection is found. When one is found, the result is true
        /// only if it also reports ConnectionType.Outbound. A malformed id still throws here,
        /// because the Guid is parsed before the lookup.
        /// </summary>
        public bool K(string sAgentId)
        {
            var agentGuid = GetOutboundAgentGuid(sAgentId);

            if (!_agentConnectionProvider.TryGetConnection(agentGuid, ConnectionType.Outbound, out var connection))
            {
                return false;
            }

            return connection.ConnectionType == ConnectionType.Outbound;
        }

        private IpaClientCallBack GetClientCallback(string sAgentId)
        {
            // The cast throws InvalidCastException if the connection object does not implement
            // IpaClientCallBack.
            return (IpaClientCallBack)GetOutboundAgentConnection(sAgentId);
        }

        private AgentConnection GetOutboundAgentConnection(string sAgentId)
        {
            var agentGuid = GetOutboundAgentGuid(sAgentId);

            if (!_agentConnectionProvider.TryGetConnection(agentGuid, ConnectionType.Outbound, out var connection))
            {
                throw new InvalidOperationException($"Connection {sAgentId} is unknown");
            }

            // The lookup already asks for Outbound, but the returned connection's own type is
            // checked again. A mismatch produces a message that includes the actual type.
            return connection.ConnectionType != ConnectionType.Outbound
                ? throw new InvalidOperationException(
                    $"Connection {sAgentId} is not outbound ({connection.ConnectionType})")
                : connection;
        }

        private static Guid GetOutboundAgentGuid(string sAgentId)
        {
            // Accepts the standard Guid string forms, for example 32 hex digits with or without
            // hyphens. Other text throws FormatException, and null throws ArgumentNullException.
            return new Guid(sAgentId);
        }

        public UploadAgentDataResponse H(string sAgentId, UploadAgentDataMessage oMessage)
        {
            return GetClientCallback(sAgentId).UploadAgentDataRequest(oMessage);
        }

        public TelemetryReportResponse T(string sAgentId, TelemetryReport oMessage)
        {
            return GetClientCallback(sAgentId).SubmitTelemetryReport(oMessage);
        }
    }
}
