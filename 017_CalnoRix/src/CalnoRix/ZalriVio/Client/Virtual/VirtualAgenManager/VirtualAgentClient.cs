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
    /// Client proxy for the virtual agent manager; every member forwards straight to the service
    /// channel and adds no checks, retries or caching.
    /// </summary>
    public class VirtualAgentClient : DuplexClientBase<IVirtualAgetManager>, IVirtualAgetManager
    {
        /// <summary>
        /// The callback instance context receives the calls the service makes back over this duplex
        /// channel.
        /// </summary>
        public VirtualAgentClient(InstanceContext CallBackInstance, System.ServiceModel.Channels.Binding binding, EndpointAddress RemoteAddress)
            : base(CallBackInstance, binding, RemoteAddress)
        {
        }

        public void AddCustomInstruction(InstructionInfo oInfo, string channelId)
        {
            Channel.AddCustomInstruction(oInfo, channelId);
        }

        public AgentConnectionOptionsResponse ChangeAgentConnectionOptions(AgentConnectionOptionsRequest oRequest, string channelId)
        {
            return Channel.ChangeAgentConnectionOptions(oRequest, channelId);
        }

        public void EnsureSecureOrganization(string channelId)
        {
            Channel.EnsureSecureOrganization(channelId);
        }

        public cuAgentInfo GetAgentInfo(string channelId)
        {
            return Channel.GetAgentInfo(channelId);
        }

        public cuAgentInfoEx GetAgentInfoEx(string channelId)
        {
            return Channel.GetAgentInfoEx(channelId);
        }

        public AgentStatusResponse GetAgentStatus(string channelId)
        {
            return Channel.GetAgentStatus(channelId);
        }

        public GetBufferedEventsResponse GetBufferedEvents(GetBufferedEventsRequest request, string channelId)
        {
            return Channel.GetBufferedEvents(request, channelId);
        }

        public bool HasCustomInstruction(string sInstructionId, string channelId)
        {
            return Channel.HasCustomInstruction(sInstructionId, channelId);
        }

        public bool IsAlive(string channelId)
        {
            return Channel.IsAlive(channelId);
        }

        public NotifyOnNewBranchNameVersionResponse NotifyOnNewBranchNameVersion(NotifyOnNewBranchNameVersionRequest request, string channelId)
        {
            return Channel.NotifyOnNewBranchNameVersion(request, channelId);
        }

        /// <summary>
        /// The channel id that the other operations take is assumed to refer to a channel opened
        /// here; the callback is passed on with the call.
        /// </summary>
        public bool OpenChannel(string dnsName, int port, IpaClientCallBack callback, OpenChannelOptions options = null)
        {
            // Options stay null unless the caller supplies them; they go to the service unchanged.
            return Channel.OpenChannel(dnsName, port, callback, options);
        }

        public void PostActionMessage(paAction oActionMessage, string channelId)
        {
            Channel.PostActionMessage(oActionMessage, channelId);
        }

        /// <summary>
        /// Returns the raw bytes from the service unchanged; they are not interpreted here.
        /// </summary>
        public byte[] PrepareConnection(paUserInfo userInfo, string channelId)
        {
            return Channel.PrepareConnection(userInfo, channelId);
        }

        /// <summary>
        /// The only operation without a channel id, so the request alone identifies the exchange.
        /// </summary>
        public ExchangeKeyResponse ExchangeKey(ExchangeKeyRequest request)
        {
            return Channel.ExchangeKey(request);
        }

        /// <summary>
        /// One-way and request-style actions go through separate service operations,
        /// PostActionMessage and ProcessActionRequest.
        /// </summary>
        public void ProcessActionRequest(paAction oRequest, string channelId)
        {
            Channel.ProcessActionRequest(oRequest, channelId);
        }

        public RegisterResponse Register(RegisterRequest request, string channelId)
        {
            return Channel.Register(request, channelId);
        }

        public bool RemoveOrganizationFromAgent(string channelId)
        {
            return Channel.RemoveOrganizationFromAgent(channelId);
        }

        public void SendNewBranchNameVersion(SetNewBranchNameVersionRequest request, string channelId)
        {
            Channel.SendNewBranchNameVersion(request, channelId);
        }

        public void SetAgentConfig(AgentEventLogSettings oConfig, string channelId)
        {
            Channel.SetAgentConfig(oConfig, channelId);
        }

        public void StartRecieving(string channelId)
        {
            Channel.StartRecieving(channelId);
        }

        /// <summary>
        /// Any fault or communication exception from the channel reaches the caller, as it does for
        /// every other forwarded call.
        /// </summary>
        public void UnRegister(string channelId)
        {
            Channel.UnRegister(channelId);
        }
    }
}
