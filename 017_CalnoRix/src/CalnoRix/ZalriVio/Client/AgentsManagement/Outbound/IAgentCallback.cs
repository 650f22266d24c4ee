/*
 * Contract for calling into a connected agent. Most members are asynchronous and return Tasks:
 * liveness checks, agent info, connection options, key exchange, registration, configuration
 * pushes, buffered events, custom instructions, action messages and outbound extension
 * connections. ChannelClosed signals that the channel ended and IsEncrypted reports its encryption
 * state. AssignConnectionId and UnRegister are the only synchronous methods.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Client.Caching;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.ClientMetrics;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound
{
    public interface IAgentCallback
    {
        event EventHandler<EventArgs> ChannelClosed;
        bool IsEncrypted { get; }

        void AssignConnectionId(string connectionId);

        /// <summary>
        /// The returned Task has no result, so awaiting it only tells the caller when the
        /// implementation completes it.
        /// </summary>
        Task AwaitCancellation();

        /// <summary>
        /// Liveness arrives as a Task&lt;bool&gt;, so the answer is known only once the task
        /// completes.
        /// </summary>
        Task<bool> IsAlive();

        Task<cuAgentInfo> GetAgentInfo();
        Task<AgentConnectionOptionsResponse> ChangeAgentConnectionOptions(AgentConnectionOptionsRequest request);

        Task<ExchangeKeyResponse> ExchangeKey(ExchangeKeyRequest request);

        Task<RegisterResponse> Register(RegisterRequest registerRequest);

        void UnRegister();

        Task SetAgentConfig(AgentEventLogSettings agentConfig);

        Task<GetBufferedEventsResponse> GetBufferedEvents(GetBufferedEventsRequest request);

        Task<string> GetServiceStatus(GetServiceStatusRequest request);

        Task StartReceiving();

        Task SetLoadTimeMonitoringConfig(AppLoadTimeMonitoringConfig config);

        Task SetClientMetricsSettings(ClientMetricsSettings settings);

        /// <summary>
        /// Takes only an id, so a caller can check for an instruction before sending the full
        /// InstructionInfo through AddCustomInstruction.
        /// </summary>
        Task<bool> HasCustomInstruction(string instructionId);

        Task AddCustomInstruction(InstructionInfo instructionInfo);

        /// <summary>
        /// ProcessActionRequest and PostActionMessage have identical signatures: each takes a
        /// paAction and returns a Task.
        /// </summary>
        Task ProcessActionRequest(paAction action);

        Task PostActionMessage(paAction actionMessage);

        Task<NotifyOnNewBranchNameVersionResponse> NotifyOnNewBranchNameVersion(NotifyOnNewBranchNameVersionRequest request);

        Task SendNewBranchNameVersion(SetNewBranchNameVersionRequest request);

        Task<string> ConnectOutboundExtension(string extensionId, string monitorAddress);
    }
}
