/*
 * Reads pending updates for public configuration components through the shared base logic, and
 * adds a liveness check against the same configuration service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Contracts;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class ReadCorePublicConfigurationClient : ReadCoreBaseConfigurationClient<IConfigurationComponent, IConfigurationServiceClient>, IReadCorePublicConfigurationClient
    {
        /// <summary>
        /// Returned through Log, so messages from the base class appear under this client's name.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.ReadCorePublicConfigurationClient");

        public ReadCorePublicConfigurationClient(
            IConfigurationServiceClientTimeOutsProvider configurationServiceClientTimeOutsProvider, ICorePublicConfigurationStatsInspector configurationStatsInspector)
            : base(configurationServiceClientTimeOutsProvider, configurationStatsInspector)
        {
        }

        protected override ILog Log => _log;

        protected override Task<ServiceResponse<PendingUpdatesResponse>> GetPendingUpdates(
            IConfigurationServiceClient client, PendingUpdatesRequest request, Guid? correlationId, TimeSpan? timeout, CancellationToken cancellationToken)
        {
            // Passes every argument through unchanged; the base method prepares the timeout and
            // token and catches anything thrown here.
            return client.GetPendingUpdates(request, correlationId, timeout, cancellationToken);
        }

        /// <summary>
        /// Returns true only when the health call answers HTTP 200 within CheckHealthTimeout. A
        /// BaseProtobufClientException is logged and gives false, and any other exception reaches
        /// the caller. Needs Activate to have set the client factory first.
        /// </summary>
        public async Task<bool> CheckAccessibility()
        {
            using (var cancellationTokenRequestSource = new CancellationTokenSource(_configurationServiceClientTimeOutsProvider.CheckHealthTimeout))
            {
                var correlationId = Guid.NewGuid();
                var configurationServiceClient = ConfigServiceClientFactory.GetServiceClient();
                try
                {
                    var result = await configurationServiceClient.GetHealthLive(correlationId, cancellationTokenRequestSource.Token).ConfigureAwait(false);
                    return result.StatusCode == System.Net.HttpStatusCode.OK;
                }
                catch (BaseProtobufClientException ex)
                {
                    _log.Error("Core configuration service health check has been failed.", ex);
                }
                return false;
            }
        }

    }
}
