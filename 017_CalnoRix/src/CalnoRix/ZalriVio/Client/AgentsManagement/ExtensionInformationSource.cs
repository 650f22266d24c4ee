using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using libCalnoRixCommonLIB;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.LinuxDC;
using CalnoRix.ZalriVio.Proxy.Extension;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public class ExtensionInformationSource : ZalriVioInformationSource
    {
        /// <summary>
        /// Stays null until OnDeploy is called. While null, RaiseDeploy does nothing and the event
        /// is dropped without notice.
        /// </summary>
        private Action<DeployHypervisorEventArgs> _deployCallback = null;

        private Action<VMConnectionSettings> _settingsChangedReqestCallback = null;

        private Action<LinuxInstallationStatus> _linuxInstallstatusReqestCallback = null;

        private Action<VsanErrorStatus> _vsanErrorCallback = null;

        public VMConnectionSettings Settings { get; private set; }

        public ExtensionInformationSource(AgentConnection connection, VMConnectionSettings connectionSettings, int connectionSchema = -1) : base(connection, connectionSettings, connectionSchema)
        {
            Settings = connectionSettings;
        }

        protected override async Task CloseSource()
        {
            await Connection.ConnectionProvider.TerminateExtensionInformationSource(this);
            // The outbound metrics counter is decremented only for outbound connections, after the
            // provider has finished terminating the source.
            if (Connection.ConnectionType == ConnectionType.Outbound)
            {
                Connection.ConnectionProvider.MetricsLogger.DecrementOutboundExtensionConnections();
            }
        }

        public async Task OnSnapshotReceived()
        {
            // The returned task completes when the channel's StartReceivingAsync completes.
            await Connection.Channel.StartReceivingAsync();
        }

        protected override Task InitiateSource()
        {
            // The work is only queued here, so the returned completed task means nothing about
            // success. The provider call runs on the thread pool, and its errors reach
            // FaultSource.
            Connection.EnqueueAction(this, () => _ = Task.Run(async () =>
                {
                    try
                    {
                        await Connection.ConnectionProvider.InitiateExtensionInformationSource(this);
                    }
                    catch (AggregateException e)
                    {
                        // Each inner exception faults the source separately and is marked handled,
                        // so nothing is rethrown from the background task.
                        e.Handle(exception =>
                        {
                            FaultSource(exception);
                            return true;
                        });
                    }
                    catch (Exception e)
                    {
                        FaultSource(e);

                    }
                }), CancellationToken.None);
            return Task.CompletedTask;
        }


        /// <summary>
        /// Returns this so that registrations can be chained, for example
        /// source.OnDeploy(a).OnVsanErrorRequest(b).
        /// </summary>
        public ExtensionInformationSource OnDeploy(Action<DeployHypervisorEventArgs> callback)
        {
            _deployCallback = callback;
            return this;
        }
        public ExtensionInformationSource OnSettingsChangedRequest(Action<VMConnectionSettings> callback)
        {
            _settingsChangedReqestCallback = callback;
            return this;
        }

        public ExtensionInformationSource OnVsanErrorRequest(Action<VsanErrorStatus> callback)
        {
            _vsanErrorCallback = callback;
            return this;
        }

        public ExtensionInformationSource OnLinuxInstallStatusRequest(Action<LinuxInstallationStatus> callback)
        {
            _linuxInstallstatusReqestCallback = callback;
            return this;
        }

        internal void RaiseDeploy(string runtime)
        {
            _deployCallback?.Invoke(new DeployHypervisorEventArgs(this, runtime));
        }

        internal void OnSourceFaulted(SourceFaultedEventArgs eventArgs)
        {
            // Builds a typed exception from the reported error code, message and details plus this
            // source's extension type, then faults the source with it.
            ExtensionConnectionException vcse = ExtensionConnectionException.FromErrorCode(eventArgs.ErrorCode, eventArgs.Message, Settings.ExtensionType, eventArgs.Details);
            FaultSource(vcse);
        }

        internal void CompletePasswordFromUser(VMConnectionSettings cloudCredential)
        {
            // On failure only the message is logged. errorReason is discarded and the source is
            // not faulted.
            if (!cloudCredential.TryCompletePasswordFromUser(out var message, out var errorReason))
            {
                log.Error(message);
            }
        }

        internal void RaiseSettingsChanged(VMConnectionSettings changedCloudCredentials)
        {
            if (_settingsChangedReqestCallback != null)
            {
                _settingsChangedReqestCallback(changedCloudCredentials);
            }
        }

        internal void RaiseLinuxInstallStatus(LinuxInstallationStatus installationStatus)
        {
            if (_linuxInstallstatusReqestCallback != null)
            {
                _linuxInstallstatusReqestCallback(installationStatus);
            }
        }

        /// <summary>
        /// Unlike the Raise* methods this one is public. It calls the handler synchronously on the
        /// caller's thread, or does nothing if no handler is registered.
        /// </summary>
        public void NotifyOnVsanError(VsanErrorStatus vsanErrorStatus)
        {
            if (_vsanErrorCallback != null)
            {
                _vsanErrorCallback(vsanErrorStatus);
            }
        }

        public void InvalidateSettingsAsync()
        {
            // Fire-and-forget: task is never awaited, so the method returns before the provider
            // applies the change.
            var task = Task.Run(async () =>
            {
                try
                {
                    await Connection.ConnectionProvider.ChangeExtensionSourceSettings(this);
                }
                catch (AggregateException e)
                {
                    // Flatten unwraps nested aggregates so that FaultSource receives a single
                    // exception holding all inner ones.
                    FaultSource(e.Flatten());
                }
                catch (Exception e)
                {
                    FaultSource(e);

                }
            });
        }


        public async Task<ActionInvocationContext> StartActionAsync(paAction action)
        {
            return await Connection.StartActionAsync(action);
        }

        public override InformationSourceInfo GetInformationSourceInfo()
        {
            // The type name comes from casting ExtensionType to ExtensionTypes. A value with no
            // named member prints as its number, for example "7".
            return new InformationSourceInfo(
                SourceId,
                ((ExtensionTypes)Settings.ExtensionType).ToString(),
                Settings.Name
                );
        }
    }
}
