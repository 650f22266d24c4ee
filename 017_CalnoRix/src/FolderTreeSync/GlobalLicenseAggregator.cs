/*
 * Applies license aggregation records to the local license usage data and reports the outcome
 * through completion and failure events that carry the caller's correlation id. The update runs
 * under a lock and is passed to LicenseUsageData. A separate async method asks the independent
 * sites service to start a license aggregation for the current site. That request is not guarded,
 * so its errors reach the caller instead of the events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Events;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
    internal class GlobalLicenseAggregator : IGlobalLicenseAggregator
    {
        private static readonly ILog Log = LogManager.GetLogger("GlobalLicenseAggregator");
        /// <summary>
        /// Static, so one lock is shared by every aggregator instance and updates from all of them
        /// run one at a time.
        /// </summary>
        private static readonly object DataLock = new object();

        private readonly LicenseUsageData _licenseUsageService;
        private readonly IIndependentSitesHelper _independentSitesHelper;
        private readonly IIndependentSitesClientManager _independentSitesClientManager;

        public GlobalLicenseAggregator(
            LicenseUsageData licenseUsageService,
            IIndependentSitesHelper independentSitesHelper,
            IIndependentSitesClientManager independentSitesClientManager)
        {
            _licenseUsageService = licenseUsageService ?? throw new ArgumentNullException(nameof(licenseUsageService));
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            _independentSitesClientManager = independentSitesClientManager ?? throw new ArgumentNullException(nameof(independentSitesClientManager));
        }

        public event EventHandler<GlobalAggregationCompletedEventArgs> GlobalAggregationDataCompleted;
        public event EventHandler<GlobalAggregationFailedEventArgs> GlobalAggregationDataFailed;

        /// <summary>
        /// Every exception is caught here, including the null-argument one, so callers never see a
        /// throw and learn of failure only from GlobalAggregationDataFailed and the error log.
        /// </summary>
        public void AggregateLicenseUsage(IReadOnlyCollection<ZalriVioRecordData> aggregationRecords, Guid correlationId)
        {
            try
            {
                if (aggregationRecords == null)
                {
                    throw new ArgumentNullException(nameof(aggregationRecords));
                }

                // Both the update and the completed-event handlers run while the lock is held, so
                // a slow handler delays any other aggregation waiting on the lock.
                lock (DataLock)
                {
                    Log.Debug($"event_name=UpdatingLicenseUsage correlation_id={correlationId} aggregation_record_count={aggregationRecords.Count}");

                    _licenseUsageService.UpdateLicenseData(aggregationRecords);

                    Log.Debug($"event_name=LicenseUsageWereUpdated correlation_id={correlationId}");

                    // Raised only after UpdateLicenseData returns normally; if a completed handler
                    // throws, the catch below also raises the failed event for the same
                    // correlation id.
                    GlobalAggregationDataCompleted?.Invoke(this, new GlobalAggregationCompletedEventArgs(correlationId));
                }
            }
            catch (Exception e)
            {
                Log.Error($"event_name=AggregateLicenseUsageUsageFailed correlation_id={correlationId}", e);

                // Fire event to notify failure
                GlobalAggregationDataFailed?.Invoke(this, new GlobalAggregationFailedEventArgs(correlationId, e));
            }
        }
        
        /// <summary>
        /// Guid.Parse throws FormatException if CurrentSiteId is not a GUID string; any such
        /// exception, or one from the service call, propagates to the caller and no event is
        /// raised.
        /// </summary>
        public async Task InitiateAggregation(Guid correlationId, CancellationToken token)
        {
            var initiateLicenseAggregationRequest = new ZalriVio.IndependentSites.Contracts.LicenseAggregation.InitiateLicenseAggregationRequest
            {
                SiteId = Guid.Parse(_independentSitesHelper.CurrentSiteId)
            };

            // The service client is fetched from the manager on every call rather than cached in a
            // field.
            await _independentSitesClientManager.GetIndependentSitesServiceClient()
                .InitiateLicenseAggregation(initiateLicenseAggregationRequest, correlationId, token);
        }
    }
}
