/*
 * Reads pending updates for common configuration components by running the shared base request
 * logic against a common configuration service client, under its own named logger.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Contracts;
using ZalriVio.Configuration.Common.Client;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class ReadCoreCommonConfigurationClient : ReadCoreBaseConfigurationClient<ICommonConfigurationComponent, ICommonConfigurationServiceClient>, IReadCoreCommonConfigurationClient
    {
        /// <summary>
        /// Returned through Log, so messages from the base class appear under this client's name.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.ReadCoreCommonConfigurationClient");

        public ReadCoreCommonConfigurationClient(
            IConfigurationServiceClientTimeOutsProvider configurationServiceClientTimeOutsProvider, ICoreCommonConfigurationStatsInspector configurationStatsInspector)
            : base(configurationServiceClientTimeOutsProvider, configurationStatsInspector)
        {
        }

        protected override ILog Log => _log;

        protected override Task<ServiceResponse<PendingUpdatesResponse>> GetPendingUpdates(
            ICommonConfigurationServiceClient client, PendingUpdatesRequest request, Guid? correlationId, TimeSpan? timeout, CancellationToken cancellationToken)
        {
            // Passes every argument through unchanged; the base method prepares the timeout and
            // token and catches anything thrown here.
            return client.GetPendingUpdates(request, correlationId, timeout, cancellationToken);
        }
    }
}
