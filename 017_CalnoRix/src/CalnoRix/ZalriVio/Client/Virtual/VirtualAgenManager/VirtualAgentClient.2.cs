using System.ServiceModel;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.WCF;

namespace CalnoRix.ZalriVio.Client.Virtual.VirtualAgenManager
{
  [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class VirtualAgentClient : System.ServiceModel.DuplexClientBase<IVirtualAgetManager>, IVirtualAgetManager {

      public VirtualAgentClient(System.ServiceModel.InstanceContext CallBackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress RemoteAddress) : 
              base(CallBackInstance, binding, RemoteAddress) {
      }

      public void AddCustomInstruction(InstructionInfo oInfo, string channelId) {
              base.Channel.AddCustomInstruction(oInfo, channelId);
      }

      public AgentConnectionOptionsResponse ChangeAgentConnectionOptions(AgentConnectionOptionsRequest oRequest, string channelId) {
              return base.Channel.ChangeAgentConnectionOptions(oRequest, channelId);
      }

      public void EnsureSecureOrganization(string channelId) {
              base.Channel.EnsureSecureOrganization(channelId);
      }

      public CalnoRix.ZalriVio.Common.cuAgentInfo GetAgentInfo(string channelId) {
              return base.Channel.GetAgentInfo(channelId);
      }

      public CalnoRix.ZalriVio.Common.cuAgentInfoEx GetAgentInfoEx(string channelId) {
              return base.Channel.GetAgentInfoEx(channelId);
      }

      public AgentStatusResponse GetAgentStatus(string channelId) {
              return base.Channel.GetAgentStatus(channelId);
      }

      public GetBufferedEventsResponse GetBufferedEvents(GetBufferedEventsRequest request, string channelId) {
              return base.Channel.GetBufferedEvents(request, channelId);
      }

      public bool HasCustomInstruction(string sInstructionId, string channelId) {
              return base.Channel.HasCustomInstruction(sInstructionId, channelId);
      }

      public bool IsAlive(string channelId) {
              return base.Channel.IsAlive(channelId);
      }

      public NotifyOnNewBranchNameVersionResponse NotifyOnNewBranchNameVersion(NotifyOnNewBranchNameVersionRequest request, string channelId) {
              return base.Channel.NotifyOnNewBranchNameVersion(request, channelId);
      }


      public bool OpenChannel(string dnsName, int port, IpaClientCallBack callback, CalnoRix.ZalriVio.Client.OpenChannelOptions options = null) {
              return base.Channel.OpenChannel(dnsName, port, callback, options);
      }

      public void PostActionMessage(paAction oActionMessage, string channelId) {
              base.Channel.PostActionMessage(oActionMessage, channelId);
      }

      public byte[] PrepareConnection(CalnoRix.ZalriVio.paUserInfo userInfo, string channelId) {
              return base.Channel.PrepareConnection(userInfo, channelId);
      }

      public ExchangeKeyResponse ExchangeKey(ExchangeKeyRequest request) {
              return base.Channel.ExchangeKey(request);
      }

      public void ProcessActionRequest(paAction oRequest, string channelId) {
              base.Channel.ProcessActionRequest(oRequest, channelId);
      }

      public RegisterResponse Register(RegisterRequest request, string channelId) {
              return base.Channel.Register(request, channelId);
      }

      public bool RemoveOrganizationFromAgent(string channelId) {
              return base.Channel.RemoveOrganizationFromAgent(channelId);
      }

      public void SendNewBranchNameVersion(SetNewBranchNameVersionRequest request, string channelId) {
              base.Channel.SendNewBranchNameVersion(request, channelId);
      }

      public void SetAgentConfig(CalnoRix.ZalriVio.AgentEventLogSettings oConfig, string channelId) {
              base.Channel.SetAgentConfig(oConfig, channelId);
      }

      public void StartRecieving(string channelId) {
              base.Channel.StartRecieving(channelId);
      }

      public void UnRegister(string channelId) {
              base.Channel.UnRegister(channelId);
      }
    }
}
