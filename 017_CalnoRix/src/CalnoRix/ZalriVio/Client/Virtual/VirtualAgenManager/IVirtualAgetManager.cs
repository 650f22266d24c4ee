using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.WCF;
using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.Virtual.VirtualAgenManager
{
    /// <summary>
    /// The virtual agent manager's service: the operations that VirtualAgentClient forwards, each
    /// on the channel that OpenChannel opened (ExchangeKey alone takes no channel id). The manager
    /// calls back through IVirtualClientCallback.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IVirtualClientCallback))]
    public interface IVirtualAgetManager
    {
        [OperationContract]
        bool OpenChannel(string dnsName, int port, IpaClientCallBack callback, OpenChannelOptions options = null);

        [OperationContract]
        ExchangeKeyResponse ExchangeKey(ExchangeKeyRequest request);

        [OperationContract]
        RegisterResponse Register(RegisterRequest request, string channelId);

        [OperationContract]
        void UnRegister(string channelId);

        [OperationContract]
        bool IsAlive(string channelId);

        [OperationContract]
        void StartRecieving(string channelId);

        [OperationContract]
        byte[] PrepareConnection(paUserInfo userInfo, string channelId);

        [OperationContract]
        void EnsureSecureOrganization(string channelId);

        [OperationContract]
        bool RemoveOrganizationFromAgent(string channelId);

        [OperationContract]
        cuAgentInfo GetAgentInfo(string channelId);

        [OperationContract]
        cuAgentInfoEx GetAgentInfoEx(string channelId);

        [OperationContract]
        AgentStatusResponse GetAgentStatus(string channelId);

        [OperationContract]
        GetBufferedEventsResponse GetBufferedEvents(GetBufferedEventsRequest request, string channelId);

        [OperationContract]
        AgentConnectionOptionsResponse ChangeAgentConnectionOptions(AgentConnectionOptionsRequest oRequest, string channelId);

        [OperationContract]
        void SetAgentConfig(AgentEventLogSettings oConfig, string channelId);

        [OperationContract]
        void AddCustomInstruction(InstructionInfo oInfo, string channelId);

        [OperationContract]
        bool HasCustomInstruction(string sInstructionId, string channelId);

        [OperationContract]
        void PostActionMessage(paAction oActionMessage, string channelId);

        [OperationContract]
        void ProcessActionRequest(paAction oRequest, string channelId);

        [OperationContract]
        NotifyOnNewBranchNameVersionResponse NotifyOnNewBranchNameVersion(NotifyOnNewBranchNameVersionRequest request, string channelId);

        [OperationContract]
        void SendNewBranchNameVersion(SetNewBranchNameVersionRequest request, string channelId);
    }
}
