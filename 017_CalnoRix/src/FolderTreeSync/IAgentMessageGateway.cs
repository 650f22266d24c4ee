/*
 * Contract for messaging a single agent, with every member taking the agent id as its first
 * argument. It covers sending or exchanging server messages, publishing snapshots and record
 * events, passing actions, fetching configuration updates, uploading data and telemetry, and
 * checking whether an agent is online. PublishSnapshot is the only member returning a Task; the
 * others have synchronous signatures.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.ChangeLogLevelRemediation.DataStructure;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Instructions;

namespace FolderTreeSync
{
    internal interface IAgentMessageGateway
    {
        void SendServerMessage(string agentId, paServerMessage message);

        /// <summary>
        /// Unlike SendServerMessage, this returns a paServerMessage in answer to the request.
        /// </summary>
        paServerMessage ExchangeServerMessage(string agentId, paServerMessage request);

        Task PublishSnapshot(string agentId, ComputerSnapshot snapshot);

        void PublishRecordEvents(string agentId, RecordEventCollection recordEvents);

        void DispatchAction(string agentId, paAction action);

        /// <summary>
        /// Has the same signature as DispatchAction, so the two can be swapped at a call site
        /// without any compile error.
        /// </summary>
        void QueueAction(string agentId, paAction action);

        List<AgentConfigurationUpdateModule> GetConfigurationUpdates(string agentId, AgentConfigurationLatestUpdateModule latestUpdate);

        UploadAgentDataResponse UploadAgentData(string agentId, UploadAgentDataMessage message);

        TelemetryReportResponse SubmitTelemetryReport2(string agentId, TelemetryReport report);

        bool IsAgentOnline(string agentId);
    }
}
