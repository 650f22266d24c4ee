/*
 * Adapts an IAgentCallback to the IAgentChannel interface for agents that reach the central
 * service through an outgoing connection. Most asynchronous operations forward straight to the
 * callback method with the matching name and return its task unchanged. Synchronous variants, and
 * operations tied to preparing, inspecting or securing a direct connection, throw
 * NotSupportedException instead. The constructor subscribes to the callback's ChannelClosed event
 * and re-raises it as evntChannelUnavialable, so consumers learn of a lost channel through the
 * channel rather than the callback. Dispose passes disposal on to the callback only when it
 * implements IDisposable.
 */
#region

using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.ClientMetrics;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.WCF;
using GetServiceStatusRequest = CalnoRix.ZalriVio.Communication.Data.GetServiceStatusRequest;

#endregion

namespace A
{
    /// <summary>
    ///     Communication channel with agent through outgoing connection with central service
    /// </summary>
    internal sealed class FRB : IAgentChannel, IDisposable
    {
        /// <summary>
        /// The only state of the channel. Every forwarding member reads it, and the constructor
        /// guarantees it is never null.
        /// </summary>
        private readonly IAgentCallback _agentCallback;

        public FRB(IAgentCallback agentCallback)
        {
            // A null callback is rejected here, so none of the forwarding members need their own
            // null check.
            _agentCallback = agentCallback ?? throw new ArgumentNullException(nameof(agentCallback));
            // Subscribed once per instance. From here on, a close reported by the callback reaches
            // this channel's subscribers as evntChannelUnavialable.
            _agentCallback.ChannelClosed += AgentCallbackOnChannelClosed;
        }

        /// <summary>
        ///     Customer can use it check if connection is ready to use
        /// </summary>
        public bool bIsOpened => true;

        /// <summary>
        /// Raised only from AgentCallbackOnChannelClosed, and always with source Closed. When
        /// nobody has subscribed, the event is null and nothing is raised.
        /// </summary>
        public event EventHandler<paChannelAbortedEventArgs> evntChannelUnavialable;

        /// <summary>
        /// Evaluated on every read, so it reflects the callback's current value rather than a
        /// snapshot taken at construction.
        /// </summary>
        public bool IsEncrypted => _agentCallback.IsEncrypted;

        public byte[] PrepareConnection(paUserInfo userInfo)
        {
            // Always throws, so no connection payload is ever produced for this kind of channel.
            throw new NotSupportedException("PrepareConnection method is not supported for outbound connections");
        }

        /// <summary>
        ///     Register client on agent
        /// </summary>
        /// <param name="request">The register request</param>
        /// <returns>Registration details</returns>
        public Task<RegisterResponse> RegisterAsync(RegisterRequest request)
        {
            // The callback's task is returned without awaiting, so any failure from registration
            // surfaces when the caller awaits it.
            return _agentCallback.Register(request);
        }

        public Task<AgentStatusResponse> GetAgentStatus()
        {
            // Always throws. Agent status is not available through this channel.
            throw new NotSupportedException("GetAgentStatus method is not supported for outbound connections");
        }

        public void UnRegister()
        {
            _agentCallback.UnRegister();
        }

        public void StartRecieving()
        {
            // Only StartReceivingAsync is usable. Calling this synchronous form always throws.
            throw new NotSupportedException(
                "Synchronous version of method StartRecieving is not supported by OutboundAgentChannel");
        }

        public Task StartReceivingAsync()
        {
            // Starting to receive is delegated entirely to the callback. The returned task is
            // whatever the callback produces.
            return _agentCallback.StartReceiving();
        }

        public Task SetAgentConfig(AgentEventLogSettings oConfig)
        {
            return _agentCallback.SetAgentConfig(oConfig);
        }

        public Task SetLoadTimeMonitoringConfig(AppLoadTimeMonitoringConfig config)
        {
            return _agentCallback.SetLoadTimeMonitoringConfig(config);
        }

        public Task<bool> IsAlive()
        {
            return _agentCallback.IsAlive();
        }

        public cuAgentInfo GetAgentInfo()
        {
            // Only GetAgentInfoAsync works on this channel. Calling this synchronous form always
            // throws.
            throw new NotSupportedException(
                "Synchronous version of method GetAgentInfo is not supported by OutboundAgentChannel");
        }

        public Task<cuAgentInfo> GetAgentInfoAsync()
        {
            return _agentCallback.GetAgentInfo();
        }

        public cuAgentInfoEx GetAgentInfoEx()
        {
            // There is no extended agent info on this channel, in either synchronous or
            // asynchronous form.
            throw new NotSupportedException("GetAgentInfoEx method is not supported for outbound connections");
        }

        public Task ProcessActionRequestAsync(paAction oRequest)
        {
            return _agentCallback.ProcessActionRequest(oRequest);
        }

        public AgentConnectionOptionsResponse ChangeAgentConnectionOptions(AgentConnectionOptionsRequest oRequest)
        {
            // Callers must use ChangeAgentConnectionOptionsAsync instead, which forwards to the
            // callback.
            throw new NotSupportedException(
                "Synchronous version of method ChangeAgentConnectionOptionsAsync is not supported by OutboundAgentChannel");
        }

        public Task<AgentConnectionOptionsResponse> ChangeAgentConnectionOptionsAsync(
            AgentConnectionOptionsRequest oRequest)
        {
            return _agentCallback.ChangeAgentConnectionOptions(oRequest);
        }

        public Task<bool> HasCustomInstructionAsync(string sInstructionId)
        {
            return _agentCallback.HasCustomInstruction(sInstructionId);
        }

        public Task AddCustomInstructionAsync(InstructionInfo oInfo)
        {
            return _agentCallback.AddCustomInstruction(oInfo);
        }

        public Task PostActionMessage(paAction oActionMessage)
        {
            return _agentCallback.PostActionMessage(oActionMessage);
        }

        public bool RemoveOrganizationFromAgent()
        {
            // Always throws. Organization removal is not available through this channel.
            throw new NotSupportedException(
                "RemoveOrganizationFromAgent method is not supported for outbound connections");
        }

        public void EnsureSecureOrganization()
        {
            // Always throws, so callers cannot ensure a secure organization through an outbound
            // channel.
            throw new NotSupportedException(
                "EnsureSecureOrganization method is not supported for outbound connections");
        }

        /// <summary>
        ///     Gets events from the agent cyclic buffer
        /// </summary>
        public Task<GetBufferedEventsResponse> GetBufferedEvents(GetBufferedEventsRequest request)
        {
            return _agentCallback.GetBufferedEvents(request);
        }

        public Task<NotifyOnNewBranchNameVersionResponse> NotifyOnNewBranchNameVersion(
            NotifyOnNewBranchNameVersionRequest request)
        {
            return _agentCallback.NotifyOnNewBranchNameVersion(request);
        }

        public Task SendNewBranchNameVersion(SetNewBranchNameVersionRequest request)
        {
            return _agentCallback.SendNewBranchNameVersion(request);
        }

        public Task<ExchangeKeyResponse> ExchangeKey(ExchangeKeyRequest request)
        {
            return _agentCallback.ExchangeKey(request);
        }

        public Task SetClientMetricsSettings(ClientMetricsSettings settings)
        {
            return _agentCallback.SetClientMetricsSettings(settings);
        }

        /// <summary>
        ///     Destroy channel
        /// </summary>
        public void Dispose()
        {
            (_agentCallback as IDisposable)?.Dispose();
        }

        public Task<string> GetServiceStatus(GetServiceStatusRequest request)
        {
            return _agentCallback.GetServiceStatus(request);
        }

        public Task<string> CW(string connectionInfo, string payload)
        {
            // Both strings are passed on unchanged to ConnectOutboundExtension, and its result is
            // returned as is.
            return _agentCallback.ConnectOutboundExtension(connectionInfo, payload);
        }

        public Task<bool> YW(string agentId, int agentOrg, string payload, string zalriVioIntercom)
        {
            // Always throws NotSupportedException, and none of the parameters are read.
            throw new NotSupportedException("Outbound ChangeAgentLogLevel is not implemented yet");
        }

        /// <summary>
        /// Both sender and eventArgs from the callback are ignored. The re-raised event names this
        /// channel as its sender.
        /// </summary>
        private void AgentCallbackOnChannelClosed(object sender, EventArgs eventArgs)
        {
            evntChannelUnavialable?.Invoke(this,
                new paChannelAbortedEventArgs(eChannelUnAvailableSource.Closed));
        }
    }
}
