/*
 * Runs an extension information source over an agent connection, handing its opening, closing and
 * settings changes to the connection provider and relaying provider events to callbacks.
 * InitiateSource queues AcceptSource on the connection, which asks the provider to initiate the
 * source; any failure there goes to FaultSource instead of being thrown. CloseSource awaits the
 * provider's termination and then, for outbound connections, lowers the outbound extension metric.
 * Each On... method stores one callback and returns the source so registrations can be chained,
 * and the matching Dispatch or Notify method calls it if one is set.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Hypervisors;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
	public class ExtensionInformationSource : ZalriVioInformationSource
	{
		public ExtensionInformationSource(AgentConnection connection, VMConnectionSettings connectionSettings, int connectionSchema = -1) : base(connection, connectionSettings, connectionSchema)
		{
			// Settings keeps the connection settings that DispatchFaulted and
			// GetInformationSourceInfo read later.
			Settings = connectionSettings;
		}

		public VMConnectionSettings Settings { get; private set; }

        protected override async Task CloseSource()
        {
            await Connection.ConnectionProvider.TerminateExtensionInformationSource(this);
            // Termination is awaited first; inbound connections leave the outbound counter
            // unchanged.
            if (Connection.ConnectionType == ConnectionType.Outbound)
                Connection.ConnectionProvider.MetricsLogger.DecrementOutboundExtensionConnections();
        }

        public async Task OnSnapshotReceived()
        {
            await Connection.Channel.StartReceivingAsync();
        }

        protected override Task InitiateSource()
        {
            // The work is queued on the connection, so InitiateSource returns a completed task at
            // once; AcceptSource then runs on the thread pool, and its outcome is reported only
            // through FaultSource, not through this task.
            Connection.EnqueueAction(
                this,
                () => Task.Run(AcceptSource),
                CancellationToken.None);

            return Task.CompletedTask;
        }

        private async Task AcceptSource()
        {
            try
            {
                await Connection.ConnectionProvider.InitiateExtensionInformationSource(this);
            }
            catch (AggregateException ex)
            {
                // Each inner exception is passed to FaultSource on its own and marked handled, so
                // an aggregate with three inner exceptions makes three FaultSource calls and
                // nothing is rethrown.
                ex.Handle(
                    e =>
                    {
                        FaultSource(e);

                        return true;
                    });
            }
            catch (Exception ex)
            {
                FaultSource(ex);
            }
        }

        #region Callbacks

        /// <summary>
        /// Only one callback is kept per event: a later registration replaces the earlier one, and
        /// passing null clears it.
        /// </summary>
        private Action<DeployHypervisorEventArgs> _deployCallback;

        /// <summary>
        /// Returning this lets registrations chain, e.g.
        /// source.OnDeploy(a).OnSettingsChangedRequest(b).
        /// </summary>
        public ExtensionInformationSource OnDeploy(Action<DeployHypervisorEventArgs> callback)
        {
            _deployCallback = callback;
            return this;
        }

        private Action<VMConnectionSettings> _invalidateSettingsCallback;

        public ExtensionInformationSource OnSettingsChangedRequest(Action<VMConnectionSettings> callback)
        {
            _invalidateSettingsCallback = callback;
            return this;
        }

        private Action<VsanErrorStatus> _vsanErrorCallback;

        public ExtensionInformationSource OnVsanErrorRequest(Action<VsanErrorStatus> callback)
        {
            _vsanErrorCallback = callback;
            return this;
        }

        private Action<LinuxDC.LinuxInstallationStatus> _linuxInstallStatusCallback;

        public ExtensionInformationSource OnLinuxInstallStatusRequest(
            Action<LinuxDC.LinuxInstallationStatus> callback)
        {
            _linuxInstallStatusCallback = callback;
            return this;
        }

        internal void DispatchDeploymentCompleted(string newMachineName)
        {
            // With no callback registered, the event is dropped silently.
            if (_deployCallback != null)
            {
                _deployCallback(new DeployHypervisorEventArgs(this, newMachineName));
            }
        }

        internal void DispatchFaulted(Hypervisors.SourceFaultedEventArgs faultResponse)
        {
            // The provider's error code, message and details are turned into an exception tagged
            // with this source's extension type, which then faults the source.
            var exception = Hypervisors.ExtensionConnectionException.FromErrorCode(
                faultResponse.ErrorCode,
                faultResponse.Message,
                Settings.ExtensionType,
                faultResponse.Details);
            FaultSource(exception);
        }


        internal void DispatchPasswordNeeded(VMConnectionSettings settings)
        {
            string message = null;
            Hypervisors.ExtensionErrorReason reason = default(Hypervisors.ExtensionErrorReason);
            // If the password cannot be completed from the user, only the message is logged; the
            // source is not faulted.
            if (!settings.TryCompletePasswordFromUser(out message, out reason))
                log.Error(message);
        }

        internal void DispatchSettingsChanged(VMConnectionSettings newSettings)
        {
            if (_invalidateSettingsCallback != null)
            {
                _invalidateSettingsCallback(newSettings);
            }
        }

        internal void DispatchLinuxInstallStatus(LinuxDC.LinuxInstallationStatus status)
        {
            if (_linuxInstallStatusCallback != null)
            {
                _linuxInstallStatusCallback(status);
            }
        }

        public void NotifyOnVsanError(Hypervisors.VsanErrorStatus vsanErrorStatus)
        {
            if (_vsanErrorCallback != null)
            {
                _vsanErrorCallback(vsanErrorStatus);
            }
        }

        #endregion

        public void InvalidateSettingsAsync()
        {
            // The task is not returned, so callers cannot await the change; failures surface only
            // through FaultSource inside ChangeExtensionSettings.
            Task.Run(() => ChangeExtensionSettings());
        }

        async Task ChangeExtensionSettings()
        {
            try
            {
                await Connection.ConnectionProvider.ChangeExtensionSourceSettings(this);
            }
            catch (AggregateException ex)
            {
                // Unlike AcceptSource, an aggregate here is flattened and reported as a single
                // fault.
                FaultSource(ex.Flatten());
            }
            catch (Exception ex)
            {
                FaultSource(ex);
            }
        }
       

        public async Task<ActionInvocationContext> StartActionAsync(ZalriVio.Instructions.paAction action)
        {
            return await this.Connection.StartActionAsync(action);
        }

        public override AgentStateReporting.InformationSourceInfo GetInformationSourceInfo()
        {
            // ExtensionType is cast to ExtensionTypes so its member name is reported; a value with
            // no defined member prints as its number.
            return new AgentStateReporting.InformationSourceInfo(
                SourceId,
                ((ExtensionTypes)Settings.ExtensionType).ToString(),
                Settings.Name);
        }
    }
}
