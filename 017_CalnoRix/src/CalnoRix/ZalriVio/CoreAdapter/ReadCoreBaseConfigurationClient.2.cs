/*
 * Asks the configuration service which of the given components have pending updates. The method
 * turns the components into module/version pairs and sends them under two timeouts taken from the
 * request mode. While the call runs, it publishes a fresh correlation id. The caller gets the
 * response data together with that id.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.Configuration.Contracts;
using ZalriVio.PowerShell.Common.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.CoreAdapter.Exceptions;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using log4net;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public abstract partial class ReadCoreBaseConfigurationClient<TComponent, TClient> where TComponent : IBaseConfigurationComponent
        where TClient : class
    {
        protected async Task<(PendingUpdatesResponse PendingUpdatesResponse, Guid CorrelationId)> GetPendingUpdates(IEnumerable<TComponent> components, RequestMode requestMode)
        {
            // Each component maps to one ModuleVersion. For example, a component whose model is
            // named "A" at version 3 becomes ("A", 3).
            var modules = components.Select(a => new ModuleVersion(a.ModelDescriptor.ModelName, a.ModuleVersion)).ToList();

            PendingUpdatesRequest pendingUpdatesRequest = null;

            // With no components, no request is sent and the method returns (null, Guid.Empty)
            // from the end.
            if (modules.Any())
            {
                pendingUpdatesRequest = new PendingUpdatesRequest { Modules = modules, RequestMode = requestMode };


                using var cancellationTokenSource = new CancellationTokenSource(
                    _configurationServiceClientTimeOutsProvider.GetConfigurationServiceRequestCancellationTimeout(requestMode));

                // The per-request cancellation source is rebuilt from the cancellation-timeout
                // token. The catch below checks it to tell a cancellation apart from a real client
                // failure.
                using var requestCancellationTokenSource = RecreateRequestCancellationTokenSource(cancellationTokenSource.Token);
                var requestCorrelationId = Guid.NewGuid();

                // This request timeout is separate from the cancellation timeout above. It is
                // passed to the call itself, and it is also logged.
                var timeout = _configurationServiceClientTimeOutsProvider.GetConfigurationServiceRequestTimeout(requestMode);
                Log.Debug(
                    $"Core.Configuration.WS - GetPendingUpdates - Modules (to receive): <{String.Join(", ", modules.Select(q => q.ModuleName))}>; Request Mode: <{requestMode}>; Correlation ID: <{requestCorrelationId}>; Timeout: <{timeout:g}> - Starting request...");

                var client = ConfigServiceClientFactory.GetServiceClient();
                ServiceResponse<PendingUpdatesResponse>? response;
                try
                {
                    try
                    {
                        // The correlation id is set only for the duration of the call. The finally
                        // block clears it whether the call succeeds or throws.
                        SetCurrentCorrelationId(requestCorrelationId);
                        response = await GetPendingUpdates(client, pendingUpdatesRequest, requestCorrelationId, timeout, requestCancellationTokenSource.Token).ConfigureAwait(false);
                    }
                    catch (BaseProtobufClientException) when (CurrentRequestCancellationTokenSource.IsCancellationRequested)
                    {
                        throw new GetPendingUpdatesRequestCanceledException();
                    }
                }
                finally
                {
                    SetCurrentCorrelationId(null);
                }

                // On Unauthorized, a login is started without awaiting it. The response is still
                // counted, logged and returned.
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    ZalriVioSession.Current.SimulateLoginAsync();
                }

                // Only requests that returned without throwing reach this counter.
                _configurationStatsInspector.IncrementRequestTotal();

                // When the response has no data, the log shows an empty module list.
                var modulesUpdates = response.Data is not null ? string.Join(", ", response.Data.ModuleUpdates.Select(q => q.ModuleName)) : string.Empty;
                Log.Debug($"Core.Configuration.WS - GetPendingUpdates - Modules (with updates): <{modulesUpdates}>; Correlation ID: <{response.CorrelationId}> - Success response!"); 


                return (response.Data, requestCorrelationId);
            }

            return (null, Guid.Empty);
        }
    }
}
