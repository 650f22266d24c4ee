/*
 * Wraps a WCF duplex client so an agent can be driven through the IAgentChannel interface,
 * forwarding each call to the service channel that DuplexClientBase creates. Most Task-returning
 * methods make the synchronous contract call and hand back an already completed Task, so the
 * caller blocks until the service replies; IsAlive and GetBufferedEvents return the contract's own
 * async tasks. Every channel created gets Closed and Faulted handlers that raise
 * evntChannelUnavialable with the matching source. A local set of instruction IDs caches ones
 * known to exist on the service, so repeated HasCustomInstruction checks skip the remote call.
 */
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.ClientMetrics;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.DataContracts;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.WCF
{
    public class paClientSideGatway : DuplexClientBase<IpaServerServiceAsync>, IAgentChannel
    {
        /// <summary>
        /// IDs of custom instructions known to exist on the service, guarded by locking on the set
        /// itself; entries are only ever added here, never removed.
        /// </summary>
        private HashSet<Guid> m_oCustomInstructions;
        /// <summary>
        /// Operation timeout applied by UnRegister, fixed at 15 seconds by the static constructor.
        /// </summary>
        private static TimeSpan s_oChannelClosedOrFaultedTimeOut;
        /// <summary>
        /// Set once from the constructor and only read through IsEncrypted.
        /// </summary>
        private bool m_bEncrypted;
        private EventHandler<paChannelAbortedEventArgs> m_evntChannelUnavialable;

        static paClientSideGatway()
        {
            s_oChannelClosedOrFaultedTimeOut = TimeSpan.FromSeconds(15);
        }

        public paClientSideGatway(InstanceContext CallBackInstance, Binding binding, EndpointAddress RemoteAddress, bool enc = false) : base(CallBackInstance, binding, RemoteAddress)
        {
            m_oCustomInstructions = new HashSet<Guid>();
            m_bEncrypted = enc;
        }

        /// <summary>
        /// Both accessors use a lock-free retry loop: read the current delegate, build the combined
        /// or reduced one, and store it only if the field still holds what was read, otherwise
        /// retry with the newer value.
        /// </summary>
        public event EventHandler<paChannelAbortedEventArgs> evntChannelUnavialable
        {
            add
            {
                var handler = m_evntChannelUnavialable;
                EventHandler<paChannelAbortedEventArgs> assumed;
                do
                {
                    assumed = handler;
                    EventHandler<paChannelAbortedEventArgs> newHandler = (EventHandler<paChannelAbortedEventArgs>)Delegate.Combine(assumed, value);
                    // CompareExchange returns the value the field held before the call; when that
                    // equals assumed, the swap took effect and the loop ends.
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<paChannelAbortedEventArgs>>(ref m_evntChannelUnavialable, newHandler, assumed);
                } while (assumed != handler);
            }
            remove
            {
                var handler = m_evntChannelUnavialable;
                EventHandler<paChannelAbortedEventArgs> assumed;
                do
                {
                    assumed = handler;
                    // Removing the last handler yields null, which the raise sites check before
                    // invoking.
                    EventHandler<paChannelAbortedEventArgs> newHandler = (EventHandler<paChannelAbortedEventArgs>)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<paChannelAbortedEventArgs>>(ref m_evntChannelUnavialable, newHandler, assumed);
                } while (assumed != handler);
            }
        }

        /// <summary>
        /// WCF calls this when the proxy needs its channel, so the Closed and Faulted hooks are
        /// attached to each channel it builds.
        /// </summary>
        protected override IpaServerServiceAsync CreateChannel()
        {
            IpaServerServiceAsync oNewChannel = base.CreateChannel();

            ((ICommunicationObject)oNewChannel).Closed += channel_Closed;
            ((ICommunicationObject)oNewChannel).Faulted += channel_Faulted;

            return oNewChannel;
        }

        /// <summary>
        /// A faulted channel is usually closed afterwards; without dropping the Closed handler,
        /// subscribers would get a second, Closed notification for the same loss.
        /// </summary>
        private void channel_Faulted(object sender, EventArgs e)
        {
            if (m_evntChannelUnavialable != null)
            {
                m_evntChannelUnavialable(this, new paChannelAbortedEventArgs(eChannelUnAvailableSource.Faulted));
            }

            //Let's unregister to prevent multiple events
            try
            {
                ((ICommunicationObject)sender).Closed -= channel_Closed;
            }
            catch { }

        }

        private void channel_Closed(object sender, EventArgs e)
        {
            if (m_evntChannelUnavialable != null)
            {
                m_evntChannelUnavialable(this, new paChannelAbortedEventArgs(eChannelUnAvailableSource.Closed));
            }
        }

        public bool bIsOpened
        {
            get
            {
                // Created counts as usable because WCF opens the channel on first use; Opening,
                // Closing, Closed and Faulted report false.
                return this.State == CommunicationState.Opened || this.State == CommunicationState.Created;
            }
        }

        /// <summary>
        /// The short timeout is set before the remote call so that a dead service makes UnRegister
        /// give up after 15 seconds; a failure to set it is ignored. If the UnRegister call throws,
        /// the handlers stay attached.
        /// </summary>
        public void UnRegister()
        {
            try
            {
                ((IContextChannel)Channel).OperationTimeout = s_oChannelClosedOrFaultedTimeOut;
            }
            catch { }

            base.Channel.UnRegister();

            // Detaching after unregistering keeps the expected close that follows from being
            // reported as the channel becoming unavailable.
            try
            {
                ((ICommunicationObject)Channel).Closed -= channel_Closed;
                ((ICommunicationObject)Channel).Faulted -= channel_Faulted;
            }
            catch { }
        }

        /// <summary>
        /// Exceptions from the contract call are thrown directly here rather than stored in the
        /// returned Task.
        /// </summary>
        public Task SetAgentConfig(AgentEventLogSettings oConfig)
        {
            base.Channel.SetAgentConfig(oConfig);
            return Task.CompletedTask;
        }

        public Task SetLoadTimeMonitoringConfig(AppLoadTimeMonitoringConfig config)
        {
            base.Channel.SetLoadTimeMonitoringConfig(config);
            return Task.CompletedTask;
        }

        public Task SetClientMetricsSettings(ClientMetricsSettings config)
        {
            base.Channel.SetClientMetricsSettings(config);
            return Task.CompletedTask;
        }

        public Task<bool> IsAlive()
        {
            // Unlike the wrappers around it, this returns the contract's async task, so the caller
            // is not blocked.
            return base.Channel.IsAliveAsync();
        }

        public byte[] PrepareConnection(paUserInfo userInfo)
        {
            return base.Channel.PrepareConnection(userInfo);
        }

        public Task<ExchangeKeyResponse> ExchangeKey(ExchangeKeyRequest request)
        {
            return Task.FromResult(Channel.ExchangeKey(request));
        }

        public cuAgentInfo GetAgentInfo()
        {
            return base.Channel.GetAgentInfo();
        }

        public Task<cuAgentInfo> GetAgentInfoAsync()
        {
            return Task.FromResult(GetAgentInfo());
        }

        public cuAgentInfoEx GetAgentInfoEx()
        {
            return base.Channel.GetAgentInfoEx();
        }

        public void ProcessActionRequest(paAction oRequest)
        {
            base.Channel.ProcessActionRequest(oRequest);
        }

        public Task ProcessActionRequestAsync(paAction oRequest)
        {
            ProcessActionRequest(oRequest);
            return Task.CompletedTask;
        }

        /// <summary>
        /// new Guid throws for a null or non-GUID string before any lock or remote call. The cache
        /// is checked under the lock, but the remote query runs outside it, so two callers may both
        /// query; adding an ID already present changes nothing. Only true results are cached, so a
        /// missing instruction is asked for again on each call.
        /// </summary>
        public bool HasCustomInstruction(string sInstructionId)
        {
            Guid oId = new Guid(sInstructionId);

            lock (m_oCustomInstructions)
            {
                if (m_oCustomInstructions.Contains(oId))
                {
                    return true;
                }
            }

            bool bResult = base.Channel.HasCustomInstruction(sInstructionId);

            if (bResult)
            {
                lock (m_oCustomInstructions)
                {
                    m_oCustomInstructions.Add(oId);
                }
            }

            return bResult;
        }

        public Task<bool> HasCustomInstructionAsync(string sInstructionId)
        {
            return Task.FromResult(HasCustomInstruction(sInstructionId));
        }

        /// <summary>
        /// The ID is cached only after the remote add returns without throwing; oInfo must be an
        /// InstructionData whose ID parses as a GUID, otherwise the cast or parse throws after the
        /// service already received it.
        /// </summary>
        public void AddCustomInstruction(InstructionInfo oInfo)
        {
            base.Channel.AddCustomInstruction(oInfo);

            lock (m_oCustomInstructions)
            {
                m_oCustomInstructions.Add(new Guid(((InstructionData)oInfo).ID));
            }
        }

        public Task AddCustomInstructionAsync(InstructionInfo oInfo)
        {
            AddCustomInstruction(oInfo);
            return Task.CompletedTask;
        }

        public Task PostActionMessage(paAction oActionMessage)
        {
            base.Channel.PostActionMessage(oActionMessage);
            return Task.CompletedTask;
        }

        public void StartRecieving()
        {
            base.Channel.StartRecieving();
        }

        public Task StartReceivingAsync()
        {
            StartRecieving();
            return Task.CompletedTask;
        }

        public bool RemoveOrganizationFromAgent()
        {
            return base.Channel.RemoveOrganizationFromAgent();
        }

        public RegisterResponse Register(RegisterRequest request)
        {
            return base.Channel.Register(request);
        }

        public Task<RegisterResponse> RegisterAsync(RegisterRequest request)
        {
            return Task.FromResult(Register(request));
        }

        public Task<AgentStatusResponse> GetAgentStatus()
        {
            return Task.FromResult(base.Channel.GetAgentStatus());
        }

        public void EnsureSecureOrganization()
        {
            base.Channel.EnsureSecureOrganization();
        }

        public Task<GetBufferedEventsResponse> GetBufferedEvents(GetBufferedEventsRequest request)
        {
            // Returns the contract's own asynchronous task rather than a completed wrapper.
            return base.Channel.GetBufferedEventsAsync(request);
        }

        public AgentConnectionOptionsResponse ChangeAgentConnectionOptions(AgentConnectionOptionsRequest oRequest)
        {
            return base.Channel.ChangeAgentConnectionOptions(oRequest);
        }

        public Task<AgentConnectionOptionsResponse> ChangeAgentConnectionOptionsAsync(AgentConnectionOptionsRequest oRequest)
        {
            return Task.FromResult(ChangeAgentConnectionOptions(oRequest));
        }

        public Task<NotifyOnNewBranchNameVersionResponse> NotifyOnNewBranchNameVersion(NotifyOnNewBranchNameVersionRequest request)
        {
            return Task.FromResult(base.Channel.NotifyOnNewBranchNameVersion(request));
        }

        public Task SendNewBranchNameVersion(SetNewBranchNameVersionRequest request)
        {
            base.Channel.SendNewBranchNameVersion(request);
            return Task.CompletedTask;
        }

        public Task<string> GetServiceStatus(GetServiceStatusRequest request)
        {
            return Task.FromResult(base.Channel.GetServiceStatus(request));
        }

        /// <summary>
        /// Reports the flag given to the constructor; nothing in this class uses it to change how
        /// calls are made.
        /// </summary>
        public bool IsEncrypted { get { return m_bEncrypted; } }
    }
}
