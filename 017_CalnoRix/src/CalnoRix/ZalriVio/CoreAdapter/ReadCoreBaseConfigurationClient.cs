/*
 * Asks a configuration service which modules of the active components have pending updates, and
 * builds a stats object for each attempt. A subclass supplies the logger and the typed service
 * call. The base builds the request from component versions and stats-inspector times, runs the
 * call under a timeout and a shared cancellation source, and turns failures into a null response.
 * Activate must supply the client factory before any request, and Deactivate drops it. One lock
 * guards the current correlation id and the shared cancellation source, so
 * CancelCurrentPendingUpdatesRequest reaches only the request still in flight after a three-second
 * delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.Configuration.Services;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Contracts;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Contracts.GetConfigurationVersion;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public abstract partial class ReadCoreBaseConfigurationClient<TComponent, TClient> where TComponent : IBaseConfigurationComponent where TClient : class
    {
        /// <summary>
        /// Guards CurrentRequestId and CurrentRequestCancellationTokenSource, which the request
        /// path and the background cancel task both touch.
        /// </summary>
        private readonly object _syncRoot = new object();
        protected readonly IConfigurationServiceClientTimeOutsProvider _configurationServiceClientTimeOutsProvider;
        private readonly ICoreBaseConfigurationStatsInspector _configurationStatsInspector;
        /// <summary>
        /// Set by Activate and cleared by Deactivate; while it is null, a request fails when it
        /// fetches the client, and the catch around that call handles the failure.
        /// </summary>
        protected IServiceClientFactory<TClient> ConfigServiceClientFactory;
        /// <summary>
        /// Shared across requests and replaced only when it is missing or already cancelled, so one
        /// cancel ends the current request without poisoning later ones.
        /// </summary>
        private CancellationTokenSource _currentRequestCancellationTokenSource;
        private Guid? _currentRequestId;

        protected ReadCoreBaseConfigurationClient(
            IConfigurationServiceClientTimeOutsProvider configurationServiceClientTimeOutsProvider, ICoreBaseConfigurationStatsInspector configurationStatsInspector)
        {
            _configurationServiceClientTimeOutsProvider = configurationServiceClientTimeOutsProvider ?? throw new ArgumentNullException(nameof(configurationServiceClientTimeOutsProvider));
            _configurationStatsInspector = configurationStatsInspector ?? throw new ArgumentNullException(nameof(configurationStatsInspector));
        }

        /// <summary>
        /// Supplied by each subclass so that base-class messages carry that subclass's logger name.
        /// </summary>
        protected abstract ILog Log { get; }

        private CancellationTokenSource CurrentRequestCancellationTokenSource
        {
            get => _currentRequestCancellationTokenSource;
            set => _currentRequestCancellationTokenSource = value;
        }

        private Guid? CurrentRequestId
        {
            get => _currentRequestId;
            set => _currentRequestId = value;
        }

        /// <summary>
        /// Must run before GetPendingUpdates or CheckAccessibility, because both fetch the client
        /// from the factory set here.
        /// </summary>
        public void Activate(IServiceClientFactory<TClient> configServiceClientFactory)
        {
            Log.Debug($"Activating {nameof(ReadCoreBaseConfigurationClient<TComponent, TClient>)} ...");

            ConfigServiceClientFactory = configServiceClientFactory ?? throw new ArgumentNullException(nameof(configServiceClientFactory));
        }

        public void Deactivate()
        {
            Log.Debug($"Deactivating {nameof(ReadCoreBaseConfigurationClient<TComponent, TClient>)} ...");

            // Disposes the factory's client before dropping the factory, so a later Activate
            // starts from a fresh factory.
            ConfigServiceClientFactory?.DisposeServiceClient();
            ConfigServiceClientFactory = null;
        }

        /// <summary>
        /// Hook that sends the built request through the subclass's own client type; the caller
        /// below wraps it in timeout, cancellation and error handling.
        /// </summary>
        protected abstract Task<ServiceResponse<PendingUpdatesResponse>> GetPendingUpdates(
            TClient client, PendingUpdatesRequest request, Guid? correlationId, TimeSpan? timeout, CancellationToken cancellationToken);

        public async Task<(PendingUpdatesResponse pendingUpdates, Guid correlationId)> GetPendingUpdates(RequestMode requestMode, IReadOnlyCollection<TComponent> activeComponents)
        {
            var pendingUpdatesResponse = default(PendingUpdatesResponse);
            Guid correlationId;
            try
            {
                // A null activeComponents throws here, and the outer catch turns that into (null,
                // Guid.Empty).
                var modules = activeComponents.Select(cd => new ModuleVersion { ModuleName = cd.ModelDescriptor.ModelName, ClientVersion = cd.ModuleVersion }).ToList();

                var request = new PendingUpdatesRequest
                {
                    RequestMode = requestMode,
                    LastUpdateRequestTime = _configurationStatsInspector.LastUpdateAttemptTime,
                    LastRestartTime = _configurationStatsInspector.ServiceStarted,
                    Modules = modules
                };
                correlationId = Guid.NewGuid();
                var timeout = _configurationServiceClientTimeOutsProvider.GetPendingUpdatesTimeout;
                // The timeout source and the shared source are combined into one linked token, so
                // the call stops on whichever fires first.
                using (var cancellationTokenTimeoutSource = new CancellationTokenSource(timeout))
                using (var cancellationTokenRequestSource = RecreateRequestCancellationTokenSource(cancellationTokenTimeoutSource.Token))
                {
                    // Published only after the linked token exists, so a cancel that matches this
                    // id cancels a source this request is listening to.
                    SetCurrentCorrelationId(correlationId);
                    try
                    {
                        Log.Debug($"ZalriVio core configuration service CLIENT_REQUEST_START_{correlationId}_GetPendingUpdates");
                        var configurationServiceClient = ConfigServiceClientFactory.GetServiceClient();
                        // The inner catch handles failures of the service call itself; the outer
                        // catch handles failures before it, such as a null factory. Both leave the
                        // response null but keep the correlation id.
                        try
                        {
                            var serviceResponse = await GetPendingUpdates(configurationServiceClient, request, correlationId, timeout, cancellationTokenRequestSource.Token).ConfigureAwait(false);
                            pendingUpdatesResponse = serviceResponse.Data;
                        }
                        catch (Exception ex)
                        {
                            Log.Error($"Failed to get pending updates for {typeof(TComponent).Name} comoponent", ex);
                            pendingUpdatesResponse = null;
                        }
                        finally
                        {
                            Log.Debug($"ZalriVio core configuration service CLIENT_REQUEST_END_{correlationId}_GetPendingUpdates");
                        }
                    }
                    catch (Exception ex2)
                    {
                        Log.Error("Error reading pending updates.", ex2);
                        pendingUpdatesResponse = null;
                    }
                    finally
                    {
                        // Cleared so CancelCurrentPendingUpdatesRequest does nothing once no
                        // request is running.
                        SetCurrentCorrelationId(null);
                    }
                }
                var baseConfigurationClientStats = new CalnoRix.ZalriVio.CoreAdapter.Interfaces.BaseConfigurationClientStats()
                {
                    ConfigurationClientMode = requestMode
                };
                baseConfigurationClientStats.AddObjectToManagement();
                baseConfigurationClientStats.NumberOfRequestedModules = request.Modules.Count;
                // -1 marks the case where no update list came back. For example, 3 updates give 3,
                // and a null response or null Updates gives -1.
                baseConfigurationClientStats.NumberOfModuleUpdates = pendingUpdatesResponse?.Updates?.Length ?? (-1);
                // For example, 2 updates give "Updates received"; a response with an empty or null
                // list gives "No updates pending"; a null response gives "Error reading updates".
                baseConfigurationClientStats.ModuleUpdatesStatus = ((baseConfigurationClientStats.NumberOfModuleUpdates > 0) ? "Updates received" : ((pendingUpdatesResponse != null) ? "No updates pending" : "Error reading updates"));
                // A non-empty update list always reports UpdateAvailable. Otherwise the server's
                // own availability value is used, or UpdateError when there was no response.
                baseConfigurationClientStats.UpdateAvailabilityStatus = ((pendingUpdatesResponse?.Updates == null || pendingUpdatesResponse.Updates.Length == 0) ? (pendingUpdatesResponse?.UpdateAvailability.ToString() ?? UpdateAvailability.UpdateError.ToString()) : UpdateAvailability.UpdateAvailable.ToString());
                baseConfigurationClientStats.Time = DateTime.UtcNow.ToLocalTime();
                baseConfigurationClientStats.RequestedModules = request.Modules.Select(cd => cd.ModuleName).ToArray();
                baseConfigurationClientStats.HardwareId = request.HardwareId;
                baseConfigurationClientStats.LicenseId = request.LicenseId;
                baseConfigurationClientStats.ReceivedModuleUpdatesNames = (from cd in (pendingUpdatesResponse?.Updates?.Cast<ModuleUpdateResponseData>() ?? Enumerable.Empty<ModuleUpdateResponseData>())
                                                                           select ((ModuleUpdateDataContract)cd).ModuleName).ToArray();
            }
            catch (Exception ex3)
            {
                // If the stats step throws after a successful call, the response already read is
                // still returned, but with an empty correlation id.
                correlationId = Guid.Empty;
                Log.Error("Configuration service - get pending updates failed.", ex3);
            }
            return (pendingUpdatesResponse, correlationId);
        }

        private void SetCurrentCorrelationId(Guid? correlationId)
        {
            lock (_syncRoot)
            {
                CurrentRequestId = correlationId;
            }
        }

        /// <summary>
        /// Returns a new linked source that the caller owns and disposes. The shared source itself
        /// is disposed only here, when it is replaced.
        /// </summary>
        private CancellationTokenSource RecreateRequestCancellationTokenSource(CancellationToken requestCancellationToken)
        {
            lock (_syncRoot)
            {
                if (CurrentRequestCancellationTokenSource == null || CurrentRequestCancellationTokenSource.IsCancellationRequested)
                {
                    CurrentRequestCancellationTokenSource?.Dispose();
                    CurrentRequestCancellationTokenSource = new CancellationTokenSource();
                }
                return CancellationTokenSource.CreateLinkedTokenSource(CurrentRequestCancellationTokenSource.Token, requestCancellationToken);
            }
        }

        /// <summary>
        /// Returns at once; the actual cancel runs later on a background task.
        /// </summary>
        public void CancelCurrentPendingUpdatesRequest()
        {
            lock (_syncRoot)
            {
                if (!CurrentRequestId.HasValue)
                {
                    return;
                }
                CancelPendingUpdatesRequest(CurrentRequestId.Value);
            }
        }

        /// <summary>
        /// Waits three seconds, then cancels only if the same request is still current. A request
        /// that has finished or been replaced by a new id is left alone.
        /// </summary>
        private void CancelPendingUpdatesRequest(Guid correlationId)
        {
            Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(TimeSpan.FromSeconds(3.0)).ConfigureAwait(false);
                }
                finally
                {
                    lock (ConfigServiceClientFactory)
                    {
                        lock (_syncRoot)
                        {
                            if (CurrentRequestId == correlationId)
                            {
                                Log.Debug($"Cancelling GetPendingUpdates request with correlation id {correlationId}");
                                CurrentRequestCancellationTokenSource?.Cancel();
                            }
                        }
                    }
                }
            });
        }
    }
}
