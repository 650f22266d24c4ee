using System.ServiceModel;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.ClientMetrics;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.WCF
{
    /// <summary>
    /// The agent's service as the console and monitor call it over a duplex channel; the agent
    /// answers through IpaClientCallBack.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IpaClientCallBack))]
    public interface IpaServerService
    {
        [OperationContract]
        byte[] PrepareConnection(paUserInfo userInfo);

        [OperationContract]
        ExchangeKeyResponse ExchangeKey(ExchangeKeyRequest request);

        [OperationContract]
        RegisterResponse Register(RegisterRequest request);

        [OperationContract]
        void UnRegister();

        [OperationContract]
        bool IsAlive();

        [OperationContract]
        cuAgentInfo GetAgentInfo();

        [OperationContract]
        cuAgentInfoEx GetAgentInfoEx();

        [OperationContract]
        AgentStatusResponse GetAgentStatus();

        [OperationContract]
        void SetAgentConfig(AgentEventLogSettings config);

        [OperationContract]
        void SetLoadTimeMonitoringConfig(AppLoadTimeMonitoringConfig config);

        [OperationContract]
        void SetClientMetricsSettings(ClientMetricsSettings settings);

        [OperationContract]
        void ProcessActionRequest(paAction request);

        [OperationContract]
        bool HasCustomInstruction(string instructionId);

        [OperationContract]
        void AddCustomInstruction(InstructionInfo info);

        [OperationContract]
        void PostActionMessage(paAction actionMessage);

        [OperationContract]
        void StartRecieving();

        [OperationContract]
        bool RemoveOrganizationFromAgent();

        [OperationContract]
        void EnsureSecureOrganization();

        [OperationContract]
        GetBufferedEventsResponse GetBufferedEvents(GetBufferedEventsRequest request);

        [OperationContract]
        AgentConnectionOptionsResponse ChangeAgentConnectionOptions(AgentConnectionOptionsRequest request);

        [OperationContract]
        NotifyOnNewBranchNameVersionResponse NotifyOnNewBranchNameVersion(NotifyOnNewBranchNameVersionRequest request);

        [OperationContract]
        void SendNewBranchNameVersion(SetNewBranchNameVersionRequest request);

        [OperationContract]
        string GetServiceStatus(GetServiceStatusRequest request);
    }
}
