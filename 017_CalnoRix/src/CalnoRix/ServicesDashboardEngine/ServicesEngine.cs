/*
 * Fans service queries and service actions (start, stop, pause, remove, restart, edit properties,
 * log level, GC mode) out to one provider per machine and gathers the per-machine answers into a
 * single result. Each public call resolves cached or newly created providers, builds one
 * DashboardOperationRequest whose SharedData["ret"] holds the shared result object, arms a
 * timeout, then dispatches one AsyncOperationRequest per provider. Each provider reply goes to a
 * Provider_*Response handler that merges into that shared result under a lock, and the End_*
 * handler raises ServicesRetrieved or ActionCompleted once the whole request completes. Providers
 * are cached in _providers and dropped when a machine is reported unavailable. Outstanding
 * requests are tracked in _activeRequests so that a timeout or Dispose can reach them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CalnoRix.ZalriVio.Instructions.Core.Actions;
using CalnoRix.General;
using CalnoRix.General.Timers;
using Dashboards.Shared;
using CalnoRix.Collections;
using CalnoRix.ServicesDashboardShared;

namespace CalnoRix.ServicesDashboardEngine
{
    public class ServicesEngine 
    {
        //Contants definitions for service properties
        private const string SERVICE_DISPLAY_NAME = "servicedisplayname";
        private const string STARTUP_TYPE_FROM = "startuptypefrom";
        private const string STARTUP_TYPE_TO = "startuptypeto";
        private const string STARTUP_TYPE_DELAYED_START_FROM = "delayedautostartfrom";
        private const string STARTUP_TYPE_DELAYED_START_TO = "delayedautostartto";
        private const string EDIT_PROPERTY_STARTUP_TYPE = "editpropertystartuptype";
        private const string EDIT_PROPERTY_LOGON_TYPE = "editpropertylogontype";
        private const string LOGON_ACCOUNT_FROM = "logonaccountfrom";
        private const string LOGON_ACCOUNT_TO = "logonaccountto";
        private const string ALLOW_TO_INTERACT_WITH_DESKTOP = "allowdesktopinteract";
        /// <summary>
        /// These three constants are values written into the audit bag, not keys: the account
        /// recorded when the local account is chosen, and the labels stored under the two
        /// edit-property keys.
        /// </summary>
        private const string USE_LOCAL_ACCOUNT = "LocalSystem";
        private const string LOG_ON_AS = "Log on as";
        private const string STARTUP_TYPE = "Startup type";

        /// <summary>
        /// Provider cache keyed by machine descriptor and shared by every operation, so repeated
        /// calls for the same machine reuse one provider until it is removed, cleared or the
        /// machine is reported unavailable; most accesses lock on the dictionary itself.
        /// </summary>
        private readonly Dictionary<ProviderDescriptor, IServicesProvider> _providers = new Dictionary<ProviderDescriptor, IServicesProvider>();

        /// <summary>
        /// One timer object schedules the timeout of every request this engine starts.
        /// </summary>
        private readonly MultiTaskTimer _timers = new MultiTaskTimer("Services Controller Multi Timer");
        /// <summary>
        /// Requests that have been armed with a timeout and not yet timed out, keyed by the
        /// request's hash code; Dispose walks this to dispose anything still pending.
        /// </summary>
        private readonly Dictionary<int, DashboardOperationRequest<IServicesProvider>> _activeRequests = new Dictionary<int, DashboardOperationRequest<IServicesProvider>>();

        /// <summary>
        /// Raised once per GetServicesAsync call, after every provider has answered or been
        /// aborted, with the merged services by display name.
        /// </summary>
        public event EventHandler<ServicesRetrievedEventArgs> ServicesRetrieved;
        /// <summary>
        /// Raised once per action request with one ActionResultValue per machine that answered, a
        /// summary message and the operation code.
        /// </summary>
        public event EventHandler<ActionCompletedEventArgs> ActionCompleted;
        /// <summary>
        /// Raised when a provider cannot be created for a machine; the cached provider for that
        /// descriptor is dropped first.
        /// </summary>
        public event EventHandler<MachineUnavailableEventArgs> MachineUnavailable;
        /// <summary>
        /// Arms the timeout for a request and registers it as active; callers invoke it before
        /// dispatching to any provider, so the timer exists from the start of the operation.
        /// </summary>
        private void SetTimeout(DashboardOperationRequest<IServicesProvider> request, int seconds)
        {
            // With no usable provider nothing would ever answer, so the request is finalized at
            // once with its SharedData, which lets the End_* handler report an empty result
            // straight away.
            if (request.Providers.Count == 0)
                request.FinalizeOperation(new OperationPersistentData {OperationData = request.SharedData});

            // When the timer fires, TimeoutOperation receives this same request object.
            _timers.AddGenericTask(DateTime.Now.AddSeconds(seconds),
                TimeoutOperation,
                request);

            // Registered under the same hash code that TimeoutOperation uses to remove it.
            lock (_activeRequests)
                _activeRequests[request.GetHashCode()] = request;
        }

        /// <summary>
        /// Aborts whatever per-provider work is still running when a request's timer expires, so
        /// the request can complete without those providers.
        /// </summary>
        private void TimeoutOperation(DashboardOperationRequest<IServicesProvider> request)
        {
            try
            {
                // A request that finished normally needs no abort; the finally block still
                // unregisters it.
                if (request.IsCompleted)
                    return;

                foreach (var asyncRequest in request.GetRequests())
                {
                    // Only providers that have not answered are aborted, so replies already merged
                    // are kept.
                    if (asyncRequest.IsCompleted)
                        continue;

                    asyncRequest.AbortOperation();
                }
            }
            finally
            {
                // Runs on both the early return and the abort path, so every request that timed
                // out leaves the active list.
                lock (_activeRequests)
                    _activeRequests.Remove(request.GetHashCode());
            }
        }

        /// <summary>
        /// Resolves a provider for each descriptor and returns only those that could be obtained,
        /// so the list can be shorter than the input or empty.
        /// </summary>
        private List<IServicesProvider> GetProvidersForMachines(ProviderDescriptor[] machines)
        {
            var providers = new List<IServicesProvider>();
            foreach (var machine in machines)
            {
                try
                {
                    var provider = GetProviderForMachine(machine);
                    // Null means creation failed and MachineUnavailable was already raised, so the
                    // machine is skipped quietly.
                    if (provider == null)
                        continue;
                    
                    providers.Add(provider);
                }
                catch (Exception ex)
                {
                    // Any other failure is traced and only that machine is skipped; the rest are
                    // still resolved.
                    sxTrace.WriteEvent(TraceEventType.Error, "Failed to get provider for machine " + machine.Name + ".\r\n" + ex.Message);
                }
            }
            return providers;
        }

        private void OnServicesRetrieved(GetServicesResults results)
        {
            ServicesRetrieved?.Invoke(this, new ServicesRetrievedEventArgs(results));
        }

        private void OnActionCompleted(SynchronizedDictionary<ProviderDescriptor, ActionResultValue> data, 
                                       string message,
                                       ServiceProviderOperationCode operationName)
        {
            ActionCompleted?.Invoke(this, new ActionCompletedEventArgs(data,message, operationName));
        }

        /// <summary>
        /// Drops the cached provider for the machine before telling subscribers. It is also called
        /// from inside GetProviderForMachine while that method holds the _providers lock; C# locks
        /// are reentrant for the same thread, so this does not block, and in that path the
        /// descriptor has not been added yet.
        /// </summary>
        private void OnMachineUnavailable(MachineUnavailableEventArgs e)
        {
            lock (_providers)
                if (_providers.ContainsKey(e.Descriptor))
                    _providers.Remove(e.Descriptor);

            MachineUnavailable?.Invoke(this, e);
        }

		/// <summary>
		/// Class-wide log4net logger named after this type; used for provider creation failures and
		/// for services whose properties could not be compared.
		/// </summary>
		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(
			System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Disposes the cached provider for the descriptor and removes it, so the next request for
		/// that machine creates a fresh one; RemoveProvider, by contrast, removes without
		/// disposing.
		/// </summary>
		public void ClearProviderUnavailable(ProviderDescriptor description)
        {
            if (_providers.ContainsKey(description))
            {
                _providers[description].Dispose();
                _providers.Remove(description);
            }
        }

        /// <summary>
        /// Merges one machine's service list into the shared GetServicesResults, grouping entries
        /// by display name so that the same service on several machines becomes one
        /// EngineServiceInfo with one instance per machine.
        /// </summary>
        private void Provider_GetServiceResponse(object sender, ProviderResponseEventArgs e)
        {
            var results = e.PersistentData.GetSharedData("ret") as GetServicesResults;
            var description = ((IServicesProvider) sender).ProviderDescriptor;
            // Replies whose sender has no descriptor, or whose request carries no results object,
            // are ignored.
            if (description == null || results == null)
                return;

            try
            {
                // Providers answer concurrently and all write into the same results object, so
                // merges are serialized on it.
                lock (results)
                {
                    // The provider may have been dropped from the cache since the request was sent
                    // (for example by a MachineUnavailable report or ClearProviders); the
                    // resulting exception is caught below and recorded as that machine's error.
                    if (!_providers.TryGetValue(description, out var provider))
                        throw new Exception("There is no provider for machine name '" + description.UniqueName + "'");

                    // Instances are keyed by the cached provider's descriptor, which the cache
                    // dictionary treats as equal to the sender's descriptor.
                    description = provider.ProviderDescriptor;
                    var list = e.ReturnValue as ServiceData[];
                    if (list != null)
                        foreach (var data in list)
                        {
                            // Example: machines A and B both report a service with display name
                            // "Spooler"; A's reply creates the entry and adds A's instance, B's
                            // reply finds it and adds B's instance, leaving one entry with two
                            // instances.
                            if (!results.Services.ContainsKey(data.DisplayName))
                                results.Services.Add(data.DisplayName, new EngineServiceInfo());

                            results.Services[data.DisplayName].Instances[description] = data;
                        }
                }
            }
            catch (Exception ex)
            {
                // A failure for one machine is recorded under that machine in Errors and does not
                // stop the other providers' replies from merging.
                results.Errors[description] = new ActionResultValue {IsSuccess = false,  ErrorDescription = ex.Message };
            }
        }

        /// <summary>
        /// Runs once the whole get-services request has completed; the identical-properties flags
        /// are computed before subscribers see the results.
        /// </summary>
        private void End_GetServices(object sender, OperationCompletedEventArgs e)
        {
            var results = e.PersistentData.GetSharedData("ret") as GetServicesResults;
            ReadAllServicesProperties(results);
            OnServicesRetrieved(results);
        }

        /// <summary>
        /// Collects all services from the given machines; the merged result arrives later through
        /// ServicesRetrieved, with a 20-second timeout after which unanswered providers are
        /// aborted.
        /// </summary>
        public void GetServicesAsync(ProviderDescriptor[] machines)
        {
            var results = new GetServicesResults();
            var providers = GetProvidersForMachines(machines);
            var request = new DashboardOperationRequest<IServicesProvider>(providers, End_GetServices, Provider_GetServiceResponse);
            // The results object travels in SharedData under "ret", which is where both the
            // per-provider handler and the end handler read it from.
            request.SharedData["ret"] = results;

            SetTimeout(request, 20);
            foreach (var provider in providers)
            {
                var asyncRequest = new AsyncOperationRequest<IServicesProvider>(request, provider);
                // Each per-provider request records which machine it targets in its ProviderState.
                asyncRequest.ProviderState["ProviderDescriptor"] = provider.ProviderDescriptor;
                provider.GetAllServicesAsync(asyncRequest);
            }
        }
        
        /// <summary>
        /// Stores one machine's edit result in the shared dictionary; a later reply from the same
        /// machine overwrites the earlier one.
        /// </summary>
        private void Provider_EditPropertiesResponse(object sender, ProviderResponseEventArgs e)
        {
            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var description = ((IServicesProvider)sender).ProviderDescriptor;
            if (description == null || results == null)
                return;

            // A ReturnValue that is not an ActionResultValue leaves a null entry for that machine.
            ActionResultValue result;
            try
            {
                result = e.ReturnValue as ActionResultValue;
            }
            catch (Exception ex)
            {
                result = new ActionResultValue { ErrorDescription = ex.Message };
            }

            // Replies arrive from several providers at once, so writes into the shared dictionary
            // are serialized on it.
            lock (results)
                results[description] = result;
        }

        /// <summary>
        /// Reports all per-machine edit results in one ActionCompleted event, naming the service
        /// from SharedData["serviceName"].
        /// </summary>
        private void End_EditProperties(object sender, OperationCompletedEventArgs e)
        {
            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var message = string.Format("The following results were obtained while editing service {0} on the selected computers:", e.PersistentData.GetSharedData("serviceName"));
            OnActionCompleted(results, message, ServiceProviderOperationCode.EditProperties);
        }

        /// <summary>
        /// Applies the same property changes to one service on every given machine, with a
        /// two-minute (2 * 60 = 120 seconds) timeout.
        /// </summary>
        public void EditPropertiesAsync(EngineServiceInfo service, ProviderDescriptor[] machines, ServiceProperties properties)
        {
            var results = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            var providers = GetProvidersForMachines(machines);
            // Unlike the other actions, "properties" is also placed in SharedData, and auditing
            // data is built per provider rather than once for the whole request.
            var request = new DashboardOperationRequest<IServicesProvider>(providers, End_EditProperties, Provider_EditPropertiesResponse)
            {
                SharedData =
                {
                    ["serviceName"] = service.Name,
                    ["properties"] = properties,
                    ["ret"] = results
                }
            };

            SetTimeout(request, 2 * 60);
            foreach (var provider in providers)
            {
                // The service is expected to hold an instance for every resolved machine's
                // descriptor, because that machine's current values are recorded as the "from"
                // side of its audit entry.
                var asyncRequest = new AsyncOperationRequest<IServicesProvider>(request, provider)
                {
                    AuditingData = GetAuditingData(service.Instances[provider.ProviderDescriptor], properties),
                    ProviderState = {["ProviderDescriptor"] = provider.ProviderDescriptor}
                };

                provider.EditPropertiesAsync(asyncRequest, service.Name, properties);
            }
        }

        /// <summary>
        /// Builds the audit record for one machine as from/to pairs: current values come from that
        /// machine's ServiceData, target values from the requested properties.
        /// </summary>
        private AuditingInformationBag GetAuditingData(ServiceData serviceData, ServiceProperties properties)
        {
            AuditingInformationBag auditingData = new AuditingInformationBag();            

            auditingData.Add(SERVICE_DISPLAY_NAME, serviceData.DisplayName);
            // Startup-type entries are written only when the startup type is being edited, and
            // cover both the type and the delayed-autostart flag (recorded as their ToString
            // text).
            if (properties.IsEditStartupType)
            {
                auditingData.Add(EDIT_PROPERTY_STARTUP_TYPE, STARTUP_TYPE);
                auditingData.Add(STARTUP_TYPE_FROM, serviceData.StartupType);
                auditingData.Add(STARTUP_TYPE_TO, properties.StartupType);
                auditingData.Add(STARTUP_TYPE_DELAYED_START_FROM, serviceData.DelayedAutoStart.ToString());
                auditingData.Add(STARTUP_TYPE_DELAYED_START_TO, properties.DelayedAutoStart.ToString());
            }
            // Log-on entries are written only when the log-on account is being edited.
            if (properties.IsEditLogonAs)
            {
                auditingData.Add(EDIT_PROPERTY_LOGON_TYPE, LOG_ON_AS);
                auditingData.Add(LOGON_ACCOUNT_FROM, serviceData.LogonAs);
                // For the local account the target is recorded as "LocalSystem" together with the
                // desktop-interaction choice as "Yes" or "No"; otherwise only the chosen account
                // name is recorded.
                if (properties.IsUseLocalAccount)
                {
                    auditingData.Add(ALLOW_TO_INTERACT_WITH_DESKTOP, properties.IsAllowToInteractWithDesktop ? "Yes" : "No");
                    auditingData.Add(LOGON_ACCOUNT_TO, USE_LOCAL_ACCOUNT);
                }
                else
                {
                    auditingData.Add(LOGON_ACCOUNT_TO, properties.AccountName);
                }

            }

            return auditingData;
        }

        /// <summary>
        /// Stores one machine's start result in the shared dictionary; the same pattern is used by
        /// the stop, pause, remove and restart handlers below.
        /// </summary>
        private void Provider_StartResponse(object sender, ProviderResponseEventArgs e)
        {
            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var description = ((IServicesProvider)sender).ProviderDescriptor;
            if (description == null || results == null)
                return;

            ActionResultValue result;
            try
            {
                result = e.ReturnValue as ActionResultValue;
            }
            catch (Exception ex)
            {
                result = new ActionResultValue { ErrorDescription = ex.Message };
            }

            lock (results)
                results[description] = result;
        }

        /// <summary>
        /// Reports every machine's start result in one ActionCompleted event.
        /// </summary>
        private void End_Start(object sender, OperationCompletedEventArgs e)
        {

            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var message = string.Format("The following results were obtained while starting service {0} on the selected computers:", e.PersistentData.GetSharedData("serviceName"));

            OnActionCompleted(results, message, ServiceProviderOperationCode.Start);
        }

		/// <summary>
		/// Starts the service on every given machine. The display name goes into the request's
		/// auditing data and the service name into SharedData for the completion message; the
		/// timeout is 120 seconds.
		/// </summary>
		public void StartServiceAsync(string serviceDisplayName, string serviceName, ProviderDescriptor[] machines)
        {
            var results = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            var providers = GetProvidersForMachines(machines);
            var request = new DashboardOperationRequest<IServicesProvider>(providers, End_Start, Provider_StartResponse)
            {
                AuditingData = { [SERVICE_DISPLAY_NAME] = serviceDisplayName},
                SharedData =
                {
                    ["serviceName"] = serviceName,
                    ["ret"] = results
                }
            };

            SetTimeout(request, 2*60);
            foreach (var provider in providers)
            {
                var asyncRequest = new AsyncOperationRequest<IServicesProvider>(request, provider)
                {
                    ProviderState = { ["ProviderDescriptor"] = provider.ProviderDescriptor }
                };

                provider.StartAsync(asyncRequest, serviceName);
            }
        }

        /// <summary>
        /// Stores one machine's stop result; also used as the per-provider handler for
        /// ChangeLogLevelAsync.
        /// </summary>
        private void Provider_StopResponse(object sender, ProviderResponseEventArgs e)
        {
            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var description = ((IServicesProvider)sender).ProviderDescriptor;
            if (description == null || results == null)
                return;

            ActionResultValue result;
            try
            {
                result = e.ReturnValue as ActionResultValue;
            }
            catch (Exception ex)
            {
                result = new ActionResultValue
                {
                    ErrorDescription = ex.Message
                };
            }

            lock (results)
                results[description] = result;
        }

        /// <summary>
        /// Reports all stop results under the Stop operation code; also the completion handler for
        /// ChangeLogLevelAsync.
        /// </summary>
        private void End_Stop(object sender, OperationCompletedEventArgs e)
        {

            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var message = string.Format("The following results were obtained while Stopping service {0} on the selected computers:", e.PersistentData.GetSharedData("serviceName"));

            OnActionCompleted(results, message, ServiceProviderOperationCode.Stop);
        }

		/// <summary>
		/// Stops the service on every given machine with a 120-second timeout; results arrive
		/// through ActionCompleted.
		/// </summary>
		public void StopServiceAsync(string serviceDisplayName, string serviceName, ProviderDescriptor[] machines)
        {
            var results = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            var providers = GetProvidersForMachines(machines);
            var request = new DashboardOperationRequest<IServicesProvider>(providers, End_Stop, Provider_StopResponse)
            {
                AuditingData = { [SERVICE_DISPLAY_NAME] = serviceDisplayName },
                SharedData =
                {
                    ["serviceName"] = serviceName,
                    ["ret"] = results
                }
            };

            SetTimeout(request, 2 * 60);
            foreach (var provider in providers)
            {
                var asyncRequest = new AsyncOperationRequest<IServicesProvider>(request, provider)
                {
                    ProviderState = { ["ProviderDescriptor"] = provider.ProviderDescriptor }
                };

                provider.StopAsync(asyncRequest, serviceName);
            }
        }

        /// <summary>
        /// Stores one machine's pause result in the shared dictionary.
        /// </summary>
        private void Provider_PauseResponse(object sender, ProviderResponseEventArgs e)
        {
            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var description = ((IServicesProvider)sender).ProviderDescriptor;
            if (description == null || results == null)
                return;

            ActionResultValue result;
            try
            {
                result = e.ReturnValue as ActionResultValue;
            }
            catch (Exception ex)
            {
                result = new ActionResultValue { ErrorDescription = ex.Message };
            }

            lock (results)
                results[description] = result;
        }

        /// <summary>
        /// Reports all pause results under the Pause operation code.
        /// </summary>
        private void End_Pause(object sender, OperationCompletedEventArgs e)
        {

            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var message = string.Format("The following results were obtained while pausing service {0} on the selected computers:", e.PersistentData.GetSharedData("serviceName"));

            OnActionCompleted(results, message, ServiceProviderOperationCode.Pause);
        }

		/// <summary>
		/// Pauses the service on every given machine with a 120-second timeout.
		/// </summary>
		public void PauseServiceAsync(string serviceDisplayName, string serviceName, ProviderDescriptor[] machines)
        {
            var results = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            var providers = GetProvidersForMachines(machines);
            var request = new DashboardOperationRequest<IServicesProvider>(providers, End_Pause, Provider_PauseResponse)
            {
                AuditingData = { [SERVICE_DISPLAY_NAME] = serviceDisplayName },
                SharedData =
                {
                    ["serviceName"] = serviceName,
                    ["ret"] = results
                }
            };

            SetTimeout(request, 2 * 60);
            foreach (var provider in providers)
            {
                var asyncRequest = new AsyncOperationRequest<IServicesProvider>(request, provider)
                {
                    ProviderState = { ["ProviderDescriptor"] = provider.ProviderDescriptor }
                };

                provider.PauseAsync(asyncRequest, serviceName);
            }
        }

        /// <summary>
        /// Stores one machine's remove result in the shared dictionary.
        /// </summary>
        private void Provider_RemoveResponse(object sender, ProviderResponseEventArgs e)
        {
            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var description = ((IServicesProvider)sender).ProviderDescriptor;
            if (description == null || results == null)
                return;

            ActionResultValue result;
            try
            {
                result = e.ReturnValue as ActionResultValue;
            }
            catch (Exception ex)
            {
                result = new ActionResultValue { ErrorDescription = ex.Message };
            }

            lock (results)
                results[description] = result;
        }

        /// <summary>
        /// Reports all remove results under the Remove operation code.
        /// </summary>
        private void End_Remove(object sender, OperationCompletedEventArgs e)
        {

            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var message = string.Format("The following results were obtained while removing service {0} on the selected computers:", e.PersistentData.GetSharedData("serviceName"));

            OnActionCompleted(results, message, ServiceProviderOperationCode.Remove);
        }

		/// <summary>
		/// Removes the service from every given machine with a 120-second timeout.
		/// </summary>
		public void RemoveServiceAsync(string serviceDisplayName, string serviceName, ProviderDescriptor[] machines)
        {
            var results = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            var providers = GetProvidersForMachines(machines);
            var request = new DashboardOperationRequest<IServicesProvider>(providers, End_Remove, Provider_RemoveResponse)
            {
                AuditingData = { [SERVICE_DISPLAY_NAME] = serviceDisplayName },
                SharedData =
                {
                    ["serviceName"] = serviceName,
                    ["ret"] = results
                }
            };

            SetTimeout(request, 2 * 60);
            foreach (var provider in providers)
            {
                var asyncRequest = new AsyncOperationRequest<IServicesProvider>(request, provider)
                {
                    ProviderState = { ["ProviderDescriptor"] = provider.ProviderDescriptor }
                };

                provider.RemoveAsync(asyncRequest, serviceName);
            }
        }

        /// <summary>
        /// Stores one machine's restart result; also the per-provider handler for
        /// SetMonitorGcServerModeAsync.
        /// </summary>
        private void Provider_RestartResponse(object sender, ProviderResponseEventArgs e)
        {
            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var description = ((IServicesProvider)sender).ProviderDescriptor;
            if (description == null || results == null)
                return;

            ActionResultValue result;
            try
            {
                result = e.ReturnValue as ActionResultValue;
            }
            catch (Exception ex)
            {
                result = new ActionResultValue { ErrorDescription = ex.Message };
            }

            lock (results)
                results[description] = result;
        }

        /// <summary>
        /// Reports all restart results under the Restart operation code; also the completion
        /// handler for SetMonitorGcServerModeAsync.
        /// </summary>
        private void End_Restart(object sender, OperationCompletedEventArgs e)
        {

            var results = e.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var message = string.Format("The following results were obtained while restarting service {0} on the selected computers:", e.PersistentData.GetSharedData("serviceName"));

            OnActionCompleted(results, message, ServiceProviderOperationCode.Restart);
        }

		/// <summary>
		/// Restarts the service on every given machine with a 150-second timeout, longer than the
		/// 120 seconds used for the single-step actions. The display name is stored in SharedData
		/// as well as in the auditing data.
		/// </summary>
		public void RestartServiceAsync(string serviceDisplayName, string serviceName, ProviderDescriptor[] machines)
        {
            var results = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            var providers = GetProvidersForMachines(machines);
            var request = new DashboardOperationRequest<IServicesProvider>(providers, End_Restart, Provider_RestartResponse)
            {
                AuditingData = { [SERVICE_DISPLAY_NAME] = serviceDisplayName },
                SharedData =
                {
                    [SERVICE_DISPLAY_NAME] = serviceDisplayName,
                    ["serviceName"] = serviceName,
                    ["ret"] = results
                }
            };

            SetTimeout(request, 150);
            foreach (var provider in providers)
            {
                var asyncRequest = new AsyncOperationRequest<IServicesProvider>(request, provider)
                {
                    ProviderState = { ["ProviderDescriptor"] = provider.ProviderDescriptor }
                };

                provider.RestartAsync(asyncRequest, serviceName);
            }
        }

        /// <summary>
        /// Returns the cached provider for a machine, creating and caching it on first use. The
        /// whole lookup runs under the cache lock, so concurrent callers wait while a provider is
        /// being created.
        /// </summary>
        private IServicesProvider GetProviderForMachine(ProviderDescriptor description)
        {
            lock (_providers)
            {
                if (!_providers.ContainsKey(description))
                    try
                    {
                        var provider = ServicesProvider.Provider.Create(description);
                        _providers[description] = provider;
                    }
                    catch (Exception e)
                    {
                        // On failure nothing is cached, so a later call tries to create the
                        // provider again; subscribers learn of the failure through
                        // MachineUnavailable and the caller receives null.
                        _logger.Debug("Machine unavailable: " + description.Name, e);
                        OnMachineUnavailable(new MachineUnavailableEventArgs(e, description));
                        return null;
                    }
                
                return _providers[description];
            }
        }

        /// <summary>
        /// Fills in each merged service's Name from its first instance and sets
        /// IsPropertiesIdentical to true only if every instance matches the first on executable
        /// path, log-on account, startup type and status.
        /// </summary>
        private void ReadAllServicesProperties(GetServicesResults results)
        {
            foreach (var serviceName in results.Services.Keys)
            {
                try
                {
                    // Only properties of the existing EngineServiceInfo objects are set here; no
                    // keys are added or removed, so iterating over Keys stays valid.
                    results.Services[serviceName].Name = results.Services[serviceName].Instances.First().Value.Name;

                    results.Services[serviceName].IsPropertiesIdentical = true;
                    var tmpCol = results.Services[serviceName].Instances;
                    var firstItem = tmpCol.First().Value;
                    foreach (var curItem in tmpCol.Values)
                    {
                        // Paths are compared case-insensitively: "C:\Svc\a.exe" and "c:\svc\A.EXE"
                        // count as equal. Once they differ, the flag is already false and the
                        // remaining checks for that instance are skipped.
                        if (firstItem.ExePath.ToLowerInvariant() != curItem.ExePath.ToLowerInvariant())
                        {
                            results.Services[serviceName].IsPropertiesIdentical = false;
                            continue;
                        }
                        // The null-conditional calls let a missing log-on account on both
                        // instances compare as equal, while a null on only one side counts as a
                        // difference. Startup type and status must match exactly.
                        if (firstItem.LogonAs?.ToLowerInvariant() != curItem.LogonAs?.ToLowerInvariant() ||
                            firstItem.StartupType != curItem.StartupType ||
                            firstItem.Status != curItem.Status)
                        {
                            results.Services[serviceName].IsPropertiesIdentical = false;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception while reading one service is logged and the loop moves on to
                    // the next one; that service keeps whatever flag value it had reached.
                    _logger.Error("Failed to read service: $" + serviceName + " properties");
                }
            }
        }

        /// <summary>
        /// Sends a GC-server-mode change for the service to every given machine with a 150-second
        /// timeout; the requested mode is passed only through SharedData["GcServer"] as the text of
        /// the bool.
        /// </summary>
        public void SetMonitorGcServerModeAsync(string serviceName, ProviderDescriptor[] machines, bool gcServer)
        {
            var results = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            var providers = GetProvidersForMachines(machines);
            var request = new DashboardOperationRequest<IServicesProvider>(providers, End_Restart, Provider_RestartResponse)
            {
                AuditingData = { [SERVICE_DISPLAY_NAME] = serviceName },
                SharedData =
                {
                    ["serviceName"] = serviceName,
                    ["ret"] = results,
                    ["GcServer"] = gcServer.ToString()
                }
            };

            SetTimeout(request, 150);
            foreach (var provider in providers)
            {
                var asyncRequest = new AsyncOperationRequest<IServicesProvider>(request, provider)
                {
                    ProviderState = {["ProviderDescriptor"] = provider.ProviderDescriptor}
                };

                provider.SetMonitorGcServerMode(asyncRequest, serviceName);
            }
        } 

        /// <summary>
        /// Sends a log-level change for the service to every given machine with a 120-second
        /// timeout; the extra settings travel only in SharedData.
        /// </summary>
        public void ChangeLogLevelAsync(string serviceDisplayName, string serviceName, ProviderDescriptor[] machines, Dictionary<string, string> propertyBag)
        {
            var results = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            var providers = GetProvidersForMachines(machines);
            var request = new DashboardOperationRequest<IServicesProvider>(providers, End_Stop, Provider_StopResponse)
            {
                AuditingData = { [SERVICE_DISPLAY_NAME] = serviceDisplayName },
                SharedData =
                {
                    ["serviceName"] = serviceName,
                    ["ret"] = results
                }
            };

            // The entries are added with Add, not the indexer, so the caller's keys are expected
            // not to repeat "serviceName" or "ret". They are added before SetTimeout, so they are
            // already present even when there are no providers and the request finalizes at once.
            foreach (var pair in propertyBag)
                request.SharedData.Add(pair.Key, pair.Value);
            
            SetTimeout(request, 2 * 60);
            foreach (var provider in providers)
            {
                var asyncRequest = new AsyncOperationRequest<IServicesProvider>(request, provider)
                {
                    ProviderState = { ["ProviderDescriptor"] = provider.ProviderDescriptor }
                };

                provider.ChangeLogLevel(asyncRequest, serviceName);
            }
        }

        /// <summary>
        /// Disposes every cached provider and empties the cache, so later requests create new
        /// providers.
        /// </summary>
        public void ClearProviders()
        {
            lock (_providers)
            {
                foreach (var descriptor in _providers.Values)
                    descriptor.Dispose();
            }
            _providers.Clear();
        }
        /// <summary>
        /// Empties the cache without disposing the providers it held.
        /// </summary>
        public void ClearProvidersWithoutDispose()
        {
            lock (_providers)
            {
                _providers.Clear();
            }
        }
        /// <summary>
        /// Stops the timeout timer and disposes still-tracked requests before disposing and
        /// clearing the cached providers.
        /// </summary>
        public void Dispose()
        {
            DisposeTimersAndAYSnc();
            ClearProviders();
        }

        /// <summary>
        /// Requests still listed in _activeRequests are those whose timeout has not yet run; each
        /// is disposed here.
        /// </summary>
        private void DisposeTimersAndAYSnc() 
        {
            _timers.Dispose();
            lock (_activeRequests)
                foreach (var operation in _activeRequests.Values)
                    operation.Dispose();
        }

        /// <summary>
        /// Drops the cached provider for the instance's descriptor without disposing it; a null
        /// instance or a null descriptor makes this a no-op.
        /// </summary>
        public void RemoveProvider(RootInstance rootInsatnce)
        {
            if (rootInsatnce == null)
               return;

            var desc = rootInsatnce.GetDescriptor();
            if (desc == null)
                return;


            lock (_providers)
            {
                if (_providers.ContainsKey(desc))
                    _providers.Remove(desc);
            }
        }
    }
}
