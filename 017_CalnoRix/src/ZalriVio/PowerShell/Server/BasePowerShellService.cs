/*
 * Hosts this object as a WCF service on a named pipe and keeps it running. StartService opens the
 * host and, unless a subclass turns UseServiceHealthChecker off, starts a background loop that
 * calls IsAlive through a client proxy once a minute. A faulted host, or a health check that
 * cannot reach the endpoint, leads to RestartSerivce, which opens a fresh host under a lock.
 * Failures are logged and written to the event log instead of being thrown.
 */
using A;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Interfaces;
using log4net;
using CalnoRix.General;
using CalnoRix.Services;
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// The health check calls IsAlive through T, so T must also implement IPowershellService.
    /// </summary>
    public abstract class BasePowerShellService<T> where T : class
        , ZalriVio.PowerShell.Common.Interfaces.IPowershellService
    {
        /// <summary>
        /// Serializes restarts requested by the fault handler and by the health check.
        /// </summary>
        private readonly object _syncRoot;
        private System.ServiceModel.ServiceHost _serviceHost;
        private CancellationTokenSource _healthCheckTaskCancel;

        protected BasePowerShellService()
        {
            _syncRoot = new object();
        }

        protected abstract Uri ServiceHostAddress { get; }

        protected System.ServiceModel.ServiceHost ServiceHost
        {
            get { return _serviceHost; }
            private set { _serviceHost = value; }
        }

        public void StopService()
        {
            var serviceName = GetType().Name;
            try
            {
                Log.Debug($"Stopping Service ({serviceName}) Host Address {ServiceHostAddress}");

                // The handlers are removed before Close, so an intended stop is not logged as an
                // error and does not trigger a fault restart.
                _healthCheckTaskCancel?.Cancel();
                if (ServiceHost != null)
                {
                    ServiceHost.Closed -= Service_Closed;
                    ServiceHost.Faulted -= Service_Faulted;
                    ServiceHost.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors raised while stopping are only logged, so StopService does not throw from
                // these steps.
                Log.Info($"Error while stopping service host {ServiceHostAddress}.", ex);
            }
        }

        public void StartService()
        {
            try
            {
                StartServiceInternal();
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to start PowerShell service at {ServiceHostAddress}", ex);
                // The failure is logged and written as event 1121, and the health checker below
                // still starts.
                WriteToEventLog(EventLogEntryType.Error, 1121, $"Failed to start PowerShell service at {ServiceHostAddress}.\r\n{sxEventLog.GetExceptionDescription(ex, true)}");
            }

            if (UseServiceHealthChecker)
            {
                // Cancelling the earlier token makes that loop's pending delay throw, which ends
                // the loop before the new one starts.
                if (_healthCheckTaskCancel != null)
                {
                    _healthCheckTaskCancel.Cancel();
                    _healthCheckTaskCancel = null;
                }
                _healthCheckTaskCancel = new CancellationTokenSource();
                Task.Run(HealthChecker);
            }
        }

        private void StartServiceInternal()
        {
            Log.Info($"Starting PowerShell service at {ServiceHostAddress} ...");
            try
            {
                NetNamedPipeBinding serviceBinding = GetServerBinding(nameof(T));
                // The host wraps this existing instance, so this one object serves every call on
                // contract T at ServiceHostAddress.
                ServiceHost = new ServiceHost(this, new Uri[] { ServiceHostAddress });
                ServiceHost.AddServiceEndpoint(typeof(T),
                                               serviceBinding,
                                               ServiceHostAddress);
                AddServiceBehaviors();
                Log.Debug($"Opening service host for PowerShell service at {ServiceHostAddress}");
                ServiceHost.Open();
                // The handlers are attached only after Open succeeds. If any step throws,
                // ServiceHost is set back to null and the exception goes to the caller.
                ServiceHost.Closed += Service_Closed;
                ServiceHost.Faulted += Service_Faulted;
                Log.Info($"PowerShell service at {ServiceHostAddress} was started");
            }
            catch
            {
                ServiceHost = null;
                throw;
            }
        }

        protected virtual void AddServiceBehaviors()
        { }

        private void Service_Closed(object sender, EventArgs e)
        {
            // A closed host is only logged and reported as event 1119; unlike a fault, it does not
            // restart anything.
            Log.Error($"Service host for PowerShell service at {ServiceHostAddress} has closed");
            WriteToEventLog(EventLogEntryType.Error, 1119, $"Service host for PowerShell service at {ServiceHostAddress} has closed");
        }

        private void Service_Faulted(object sender, EventArgs e)
        {
            Log.Error($"Service host for PowerShell service at {ServiceHostAddress} has faulted");
            WriteToEventLog(EventLogEntryType.Error, 1119, $"Service host for PowerShell service at {ServiceHostAddress} has faulted");
            RestartSerivce();
        }

        private async Task HealthChecker()
        {
            var serviceName = GetType().Name;
            try
            {
                while (!_healthCheckTaskCancel.IsCancellationRequested)
                {
                    // Each pass waits one minute before it checks, so the first check comes a
                    // minute after start. Cancellation ends the wait with TaskCanceledException,
                    // which is caught and ends the loop.
                    await Task.Delay(TimeSpan.FromMinutes(1), _healthCheckTaskCancel.Token);
                    CheckService();
                }
            }
            catch (TaskCanceledException ex)
            {
                Log.Error($"Health check task for PowerShell service at {ServiceHostAddress} was cancelled.", ex);
            }

            Log.Debug($"Health Check Task ({serviceName}) for Host Address {ServiceHostAddress} was Aborted/Ended");
        }

        private void CheckService()
        {
            try
            {
                Log.Debug($"Checking health of PowerShell service at {ServiceHostAddress} ...");
                // The check goes through a real client channel to ServiceHostAddress, so the named
                // pipe endpoint is exercised end to end.
                var factory = new UnsecuredServiceProxy<T>(ServiceProxyHelper.CreateDefaultServiceEndpoint<T>(ServiceHostAddress.OriginalString));
                T channel = factory.ChannelFactory.CreateChannel();
                (channel as IPowershellService).IsAlive();
                (channel as IDisposable)?.Dispose();
                Log.Debug($"PowerShell service at {ServiceHostAddress} is healthy");
            }
            catch (EndpointNotFoundException ex)
            {
                // Only EndpointNotFoundException causes a restart. Any other error is logged as
                // event 1120 and the host is left as it is.
                Log.Error($"Health check for PowerShell service at {ServiceHostAddress} has failed. Service will be restarted.", ex);
                WriteToEventLog(EventLogEntryType.Error, 1120, $"Health check for PowerShell service at {ServiceHostAddress} has failed. Service will be restarted.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
                RestartSerivce();
            }
            catch (Exception ex)
            {
                Log.Error($"Health check for PowerShell service at {ServiceHostAddress} has failed", ex);
                WriteToEventLog(EventLogEntryType.Error, 1120, $"Health check for PowerShell service at {ServiceHostAddress} has failed.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        private void RestartSerivce()
        {
            lock (_syncRoot)
            {
                try
                {
                    // Handlers are detached from the old host before a new host is opened. Success
                    // writes event 1122. If ServiceHost is null, this line throws and the catch
                    // reports event 1123.
                    ServiceHost.Closed -= Service_Closed;
                    ServiceHost.Faulted -= Service_Faulted;
                    ServiceHost = null;
                    StartServiceInternal();
                    WriteToEventLog(EventLogEntryType.Information, 1122, $"PowerShell service at {ServiceHostAddress} was restarted");
                }
                catch (Exception ex)
                {
                    Log.Error($"Failed to restart PowerShell service at {ServiceHostAddress}", ex);
                    WriteToEventLog(EventLogEntryType.Error, 1123, $"Failed to restart PowerShell service at {ServiceHostAddress}.\r\n{sxEventLog.GetExceptionDescription(ex, true)}");
                }
            }
        }

        private static NetNamedPipeBinding GetServerBinding(string name)
        {
            // The binding from PowerShellUtils.PipeBinding gets transport security and ten-minute
            // open, close, send and receive timeouts.
            var result = PowerShellUtils.PipeBinding;
            result.Security.Mode = NetNamedPipeSecurityMode.Transport;
            result.CloseTimeout = TimeSpan.FromMinutes(10);
            result.OpenTimeout = TimeSpan.FromMinutes(10);
            result.ReceiveTimeout = TimeSpan.FromMinutes(10);
            result.SendTimeout = TimeSpan.FromMinutes(10);
            result.Name = name;
            return result;
        }

        private static void WriteToEventLog(EventLogEntryType type, int eventID, string message)
        {
            // The IEventLog service must be registered with ServiceDirector before any of these
            // paths run.
            ServiceDirector.GetService<CalnoRix.ZalriVio.IEventLog>().ForceLog(message, type, eventID, true);
        }

        /// <summary>
        /// Returns security information about the current account from windows.
        /// The security context is being populated when initializing a WCF connection.
        /// </summary>
        /// <returns>User security info, based on a founded domain controller</returns>
        public string GetCallerUpn()
        {
            string upn = string.Empty;
            try
            {
                WindowsIdentity id = ServiceSecurityContext.Current.WindowsIdentity;
                upn = id.User.Translate(typeof(NTAccount)).ToString();
                // The NT account name has the form SOMEDOMAIN\someuser. Any other shape is
                // returned unchanged, with a warning.
                string[] elements = upn.Split('\\');

                if (elements.Length != 2)
                {
                    Log.Warn("Cannot identify domain user from: " + upn);
                    return upn;
                }
                string username = elements[1];
                // try with Active Directory (domains)
                try
                {
                    string domainSid = id.User.AccountDomainSid.Value;
                    var dsDomain = CalnoRix.DS.Cache.dsCache.Domains.GetDomain(domainSid);
                    // With the domain found through the account's domain SID, the result is
                    // someuser@ followed by that domain's DomainName.
                    return $"{username}@{dsDomain.DomainName}";
                }
                catch (Exception)
                {
                    // Failed getting DC info, try local computer, otherwise (dealing with workgroup) return as-is.
                    var dsDomain = CalnoRix.DS.Cache.dsCache.Domains.GetDomain(elements[0]);
                    return $"{username}@{dsDomain.DomainName}";
                }
            }
            catch (Exception)
            {
                return upn;
            }
        }

        /// <summary>
        /// A subclass can return false here to skip the one-minute health check loop.
        /// </summary>
        protected virtual bool UseServiceHealthChecker => true;

        /// <summary>
        /// Because the field is static in a generic class, each closed type
        /// BasePowerShellService&lt;T&gt; gets its own field. All of them fetch the logger named
        /// BasePowerShellService.
        /// </summary>
        public static readonly ILog Log = LogManager.GetLogger("BasePowerShellService");
    }
}
