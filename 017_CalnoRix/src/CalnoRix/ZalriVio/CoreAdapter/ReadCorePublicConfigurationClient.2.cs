/*
 * Provides two read clients for the core configuration service, one for common configuration and
 * one for public configuration. Each sets its own logger and sends the base class's
 * GetPendingUpdates call directly to its own typed service client. Only the public client adds a
 * liveness check that reports whether the service answers with OK within the configured health
 * timeout.
 */
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Contracts;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using log4net;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Threading;
using ZalriVio.Client.Base.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class ReadCoreCommonConfigurationClient : ReadCoreBaseConfigurationClient<ICommonConfigurationComponent, global::ZalriVio.Configuration.Common.Client.ICommonConfigurationServiceClient>,
        IReadCoreCommonConfigurationClient
    {
        public ReadCoreCommonConfigurationClient(IConfigurationServiceClientTimeOutsProvider configurationServiceClientTimeOutsProvider, 
            ICoreCommonConfigurationStatsInspector configurationStatsInspector) :
            base(configurationServiceClientTimeOutsProvider, configurationStatsInspector)
        {
            // Log is a get-only override, so it can only be assigned here. The logger name is the
            // one the class's log lines are filed under.
            Log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.ReadCoreCommonConfigurationClient");
        }

        protected override ILog Log { get; }

        // This override is placed here because GetPendingUpdates for CommonConfig and PublicConfig clients are the same
        protected override Task<ServiceResponse<PendingUpdatesResponse>> GetPendingUpdates(global::ZalriVio.Configuration.Common.Client.ICommonConfigurationServiceClient client, PendingUpdatesRequest request, Guid? correlationId, TimeSpan? timeout,
            CancellationToken cancellationToken)
        {
            // Passes every argument through unchanged and returns the task without awaiting it, so
            // any failure surfaces to the base-class caller.
            return client.GetPendingUpdates(request, correlationId, timeout, cancellationToken);
        }
    }

    public class ReadCorePublicConfigurationClient : ReadCoreBaseConfigurationClient<IConfigurationComponent, global::ZalriVio.Configuration.Client.IConfigurationServiceClient>,
        IReadCorePublicConfigurationClient
    {
        public ReadCorePublicConfigurationClient(IConfigurationServiceClientTimeOutsProvider configurationServiceClientTimeOutsProvider, 
            ICorePublicConfigurationStatsInspector configurationStatsInspector ) :
            base(configurationServiceClientTimeOutsProvider, configurationStatsInspector)
        {
            Log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.ReadCorePublicConfigurationClient");
        }

        protected override ILog Log { get; }

        // This override is placed here because GetPendingUpdates for CommonConfig and PublicConfig clients are the same
        protected override Task<global::ZalriVio.Client.Base.ServiceResponse<PendingUpdatesResponse>> GetPendingUpdates(global::ZalriVio.Configuration.Client.IConfigurationServiceClient client, PendingUpdatesRequest request, Guid? correlationId, TimeSpan? timeout,
            CancellationToken cancellationToken)
        {
            // Same pass-through as the common client, aimed at the public configuration service
            // client.
            return client.GetPendingUpdates(request, correlationId, timeout, cancellationToken);
        }

        /// <summary>
        /// Returns true only when the health-live call returns HTTP 200. Any other status gives
        /// false. A BaseProtobufClientException is logged and gives false, and other exceptions
        /// reach the caller.
        /// </summary>
        public async Task<bool> CheckAccessibility()
        {
            try
            {
                // The token source cancels after CheckHealthTimeout, which bounds how long the
                // call can wait. Disposing it when the using block ends releases its timer.
                using (var cts = new CancellationTokenSource(_configurationServiceClientTimeOutsProvider.CheckHealthTimeout))
                {
                    // Each check sends a new correlation id.
                    var correlationId = Guid.NewGuid();
                    // A client is taken from the factory on every call rather than kept between
                    // checks.
                    var client = ConfigServiceClientFactory.GetServiceClient();
                    var result = await client.GetHealthLive(correlationId, cts.Token).ConfigureAwait(false);
                    return result.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (BaseProtobufClientException e)
            {
                Log.Error("Core configuration service health check has been failed.", e);
                return false;
            }
        }
    }
}
