using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.ClientMetrics;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.WCF;

namespace paServer.Communication.Abstractions
{
    /// <summary>
    /// The local agent service that a monitor callback channel hands the monitor's requests to:
    /// the operations of the agent's contract (IpaServerService), each given the callback client
    /// that answers the monitor over the same session.
    /// </summary>
    public interface IAgentService
    {
        cuAgentInfo GetAgentInfo();

        ExchangeKeyResponse ExchangeKey(ExchangeKeyRequest request, IpaClientCallBack callback);

        /// <summary>
        /// isOutbound is true when the monitor registers over an outbound (agent-opened) channel.
        /// </summary>
        RegisterResponse Register(RegisterRequest request, IpaClientCallBack callback, bool isOutbound);

        void UnRegister(IpaClientCallBack callback);

        void SetAgentConfig(AgentEventLogSettings config, IpaClientCallBack callback);

        GetBufferedEventsResponse GetBufferedEvents(GetBufferedEventsRequest request, IpaClientCallBack callback);

        string GetServiceStatus(GetServiceStatusRequest request);

        void StartReceiving(IpaClientCallBack callback);

        void SetLoadTimeMonitoringConfig(AppLoadTimeMonitoringConfig config, IpaClientCallBack callback);

        void SetClientMetricsSettings(ClientMetricsSettings settings);

        AgentConnectionOptionsResponse ChangeAgentConnectionOptions(AgentConnectionOptionsRequest request, IpaClientCallBack callback);

        bool HasCustomInstruction(string instructionId, IpaClientCallBack callback);

        void AddCustomInstruction(InstructionInfo info, IpaClientCallBack callback);

        void ProcessActionRequest(paAction request, IpaClientCallBack callback);

        void PostActionMessage(paAction actionMessage, IpaClientCallBack callback);

        NotifyOnNewBranchNameVersionResponse NotifyOnNewBranchNameVersion(NotifyOnNewBranchNameVersionRequest request, IpaClientCallBack callback);

        void SendNewBranchNameVersion(SetNewBranchNameVersionRequest request, IpaClientCallBack callback);

        ConnectResult ConnectOutboundExtension(string extensionId, string monitorAddress, IpaClientCallBack callback);
    }
}
