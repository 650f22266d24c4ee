/*
 * Applies license usage records to a LicenseUsageService and reports the result through two events
 * instead of through exceptions. AggregateLicenseUsage checks its input, takes a lock on a static
 * object, updates usage, then raises GlobalAggregationDataCompleted with the correlation id. Any
 * exception, including the null check, is caught, logged and raised as
 * GlobalAggregationDataFailed, so callers must subscribe to that event to learn of failures.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation
{
    using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Events;
    using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
    using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
    using CalnoRix.ZalriVio.Schema;
    using System;
    using System.Collections.Generic;
    using global::Common.Logging;

    internal partial class GlobalLicenseAggregator : IGlobalLicenseAggregator, IGlobalAggregator
    {
        private static readonly ILog Log;
        /// <summary>
        /// Static, so one lock serializes license updates across every instance of this class, not
        /// only within one.
        /// </summary>
        private static readonly object SyncRoot;
        private readonly LicenseUsageService _licenseUsageService;
        private readonly IIndependentSitesHelper _independentSitesHelper;
        private readonly IIndependentSitesClientManager _independentSitesClientManager;

        public GlobalLicenseAggregator(
            LicenseUsageService licenseUsageService,
            IIndependentSitesHelper independentSitesHelper,
            IIndependentSitesClientManager independentSitesClientManager)
        {
            _licenseUsageService = licenseUsageService ?? throw new ArgumentNullException(nameof(licenseUsageService));
            _independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            _independentSitesClientManager = independentSitesClientManager
                ?? throw new ArgumentNullException(nameof(independentSitesClientManager));
        }

        /// <summary>
        /// Sets up the logger and lock object once, before any instance or static member is used.
        /// </summary>
        static GlobalLicenseAggregator()
        {
            Log = LogManager.GetLogger("GlobalLicenseAggregator");
            SyncRoot = new object();
        }

        public event EventHandler<GlobalAggregationCompletedEventArgs> GlobalAggregationDataCompleted;

        public event EventHandler<GlobalAggregationFailedEventArgs> GlobalAggregationDataFailed;

        /// <summary>
        /// Never throws to the caller: success and failure both come back only through the events,
        /// keyed by correlationId.
        /// </summary>
        public void AggregateLicenseUsage(IReadOnlyCollection<ZalriVioRecordData> aggregationRecords, Guid correlationId)
        {
            try
            {
                // Thrown inside the try, so a null collection ends as a Failed event with an
                // ArgumentNullException instead of reaching the caller.
                if (aggregationRecords == null)
                    throw new ArgumentNullException(nameof(aggregationRecords));

                lock (SyncRoot)
                {
                    Log.Debug($"event_name=UpdatingLicenseUsage correlation_id={correlationId} aggregation_record_count={aggregationRecords.Count}");
                    _licenseUsageService.UpdateLicenseUsage(aggregationRecords);
                    Log.Debug($"event_name=LicenseUsageWereUpdated correlation_id={correlationId}");
                    // Raised while the lock is still held, so handlers run inside it; a handler
                    // that throws sends control to the catch, which then also raises the Failed
                    // event for the same correlation id.
                    GlobalAggregationDataCompleted?.Invoke(this, new GlobalAggregationCompletedEventArgs(correlationId));
                }
            }
            catch (Exception ex)
            {
                Log.Error($"event_name=AggregateLicenseUsageUsageFailed correlation_id={correlationId}", ex);
                GlobalAggregationDataFailed?.Invoke(this, new GlobalAggregationFailedEventArgs(correlationId, ex));
            }
        }
    }
}
