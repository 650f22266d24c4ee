/*
 * Adapts an agent callback object to the agent channel interface for outbound connections, so
 * callers can drive an outbound agent through the same channel calls. Most operations are
 * forwarded to the callback, and the callback's task is returned unchanged. Synchronous variants
 * and several other operations throw NotSupportedException, so callers must use the asynchronous
 * versions. The channel reports itself as opened at all times and turns the callback's
 * ChannelClosed event into its own unavailable event with a Closed source. Disposing the channel
 * disposes the callback when the callback is disposable.
 */
using Google.Protobuf.WellKnownTypes;
using log4net.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OpenWAN.Common;
using CalnoRix.Common;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Security;
using CalnoRix.ZalriVio.WCF;
using System;
using System.Threading.Tasks;
using static CalnoRix.ZalriVio.WCF.paServiceSettings;
using ClientMetrics = CalnoRix.ZalriVio.ClientMetrics;

namespace FolderTreeSync
{
    sealed class OutboundAgentChannel : IAgentChannel, IDisposable
    {
        /// <summary>
        /// The single target of every forwarded call and the source of the closed notification; it
        /// is set once in the constructor and is never null afterwards.
        /// </summary>
        private readonly IAgentCallback _agentCallback;

        public OutboundAgentChannel(IAgentCallback agentCallback)
        {
            // Rejecting null here means the event subscription below and every later forwarded
            // call can dereference the callback without checks.
            if (agentCallback == null)
            {
                throw new ArgumentNullException("agentCallback");
            }

            _agentCallback = agentCallback;
            // Subscribing gives the callback a reference back to this channel, so closure on the
            // callback side reaches the channel's subscribers through the handler at the end of
            // the class.
            _agentCallback.ChannelClosed += _agentCallback_ChannelClosed;
        }

        /// <summary>
        /// Always true, whatever the callback's state; loss of the connection is reported only
        /// through the unavailable event.
        /// </summary>
        public bool bIsOpened => true;
        public event EventHandler<paChannelAbortedEventArgs> evntChannelUnavialable;

        /// <summary>
        /// Read from the callback on each access, so it reflects the callback's current value
        /// rather than a snapshot.
        /// </summary>
        public bool IsEncrypted => _agentCallback.IsEncrypted;

        //not supported methods for outbound connections
        public byte[] PrepareConnection(paUserInfo userInfo)
        {
            throw new NotSupportedException("PrepareConnection method is not supported for outbound connections");            
        }

        public Task<RegisterResponse> RegisterAsync(RegisterRequest request)
        {
            // Returns the callback's task without awaiting it, so its result and any fault pass
            // straight to the caller; the other forwarding methods below follow the same pattern.
            return _agentCallback.Register(request);
        }

        public Task<AgentStatusResponse> GetAgentStatus()
        {
            throw new NotSupportedException("GetAgentStatus method is not supported for outbound connections");
        }

        public void UnRegister()
        {
            _agentCallback.UnRegister();
        }

        public void StartRecieving()
        {
            // Throws on every call; receiving starts only through StartReceivingAsync, which
            // returns the callback's task.
            throw new System.NotSupportedException("Synchronous version of method StartRecieving is not supported by OutboundAgentChannel");
        }

        public Task StartReceivingAsync()
        {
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
            // Throws on every call; callers must use GetAgentInfoAsync instead.
            throw new NotSupportedException("Synchronous version of method GetAgentInfo is not supported by OutboundAgentChannel");
        }
        public Task<cuAgentInfo> GetAgentInfoAsync()
        {
            return _agentCallback.GetAgentInfo();
        }

        public cuAgentInfoEx GetAgentInfoEx()
        {
            throw new NotSupportedException("GetAgentInfoEx method is not supported for outbound connections");
        }

        public Task ProcessActionRequestAsync(paAction oRequest)
        {
            return _agentCallback.ProcessActionRequest(oRequest);
        }

        public AgentConnectionOptionsResponse ChangeAgentConnectionOptions(AgentConnectionOptionsRequest oRequest)
        {
            // Throws on every call; the asynchronous ChangeAgentConnectionOptionsAsync below is
            // the working path.
            throw new NotSupportedException("Synchronous version of method ChangeAgentConnectionOptionsAsync is not supported by OutboundAgentChannel");
        }

        public Task<AgentConnectionOptionsResponse> ChangeAgentConnectionOptionsAsync(AgentConnectionOptionsRequest oRequest)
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

        public bool RemoveOrganizationFromAgent() { throw new NotSupportedException("RemoveOrganizationFromAgent method is not supported for outbound connections"); }


        public void EnsureSecureOrganization()
        {
            throw new NotSupportedException("EnsureSecureOrganization method is not supported for outbound connections");
        }

        public Task<GetBufferedEventsResponse> GetBufferedEvents(GetBufferedEventsRequest request)
        {
            return _agentCallback.GetBufferedEvents(request);
        }

        public Task<NotifyOnNewBranchNameVersionResponse> NotifyOnNewBranchNameVersion(NotifyOnNewBranchNameVersionRequest request)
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

        public Task SetClientMetricsSettings(ClientMetrics.ClientMetricsSettings settings)
        {
            return _agentCallback.SetClientMetricsSettings(settings);
        }

        /// <summary>
        /// The as-cast with the null-conditional call leaves a callback that does not implement
        /// IDisposable untouched, and each call to Dispose is forwarded again.
        /// </summary>
        public void Dispose()
        {
            (_agentCallback as IDisposable)?.Dispose();
        }

        public Task<string> GetServiceStatus(GetServiceStatusRequest request)
        {
            return _agentCallback.GetServiceStatus(request);
        }

        public Task<string> ConnectOutboundExtension(string extensionUid, string instructionId)
        {
            return _agentCallback.ConnectOutboundExtension(extensionUid, instructionId);
        }

        /// <summary>
        /// Throws for any arguments; none of the parameters is read.
        /// </summary>
        public Task<bool> ChangeAgentLogLevel(string userId, int levelId, string senderId, string correlationId) { throw new NotSupportedException("Outbound ChangeAgentLogLevel is not implemented yet"); }

        private void _agentCallback_ChannelClosed(object sender, EventArgs e)
        {
            // The event is raised with this channel as sender, not the callback, and the
            // null-conditional invoke makes a close with no subscribers a no-op.
            evntChannelUnavialable?.Invoke(this, new paChannelAbortedEventArgs(eChannelUnAvailableSource.Closed));
        }
    }
}
