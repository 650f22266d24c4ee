/*
 * Applies incoming license aggregation records to the local license usage state and reports each
 * attempt through one of two events keyed by the caller's correlation id. AggregateLicenseUsage
 * hands the records to LicenseUsageService under a lock shared by all instances. Success and
 * failure reach subscribers only through GlobalAggregationDataCompleted or
 * GlobalAggregationDataFailed, never as an exception to the caller.
 */
using System;
using System.Collections.Generic;
using Common.Logging;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.Events;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.LicenseAggregation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Schema;

namespace A
{
    internal class GlobalLicenseAggregator : IGlobalLicenseAggregator, IGlobalAggregator
    {
        private static readonly ILog Log = LogManager.GetLogger("GlobalLicenseAggregator");
        /// <summary>
        /// Static, so one lock serializes license updates from every aggregator instance in the
        /// process, not just calls on the same object.
        /// </summary>
        private static readonly object SyncRoot = new object();

        private readonly LicenseUsageService licenseUsageService;
        private readonly IIndependentSitesHelper independentSitesHelper;
        private readonly IIndependentSitesClientManager independentSitesClientManager;

        public GlobalLicenseAggregator(LicenseUsageService licenseUsageService, IIndependentSitesHelper independentSitesHelper, IIndependentSitesClientManager independentSitesClientManager)
        {
            this.licenseUsageService = licenseUsageService ?? throw new ArgumentNullException(nameof(licenseUsageService));
            this.independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
            this.independentSitesClientManager = independentSitesClientManager ?? throw new ArgumentNullException(nameof(independentSitesClientManager));
        }

        /// <summary>
        /// Both events are raised with the null-conditional operator, so an aggregator with no
        /// subscribers still runs its updates.
        /// </summary>
        public event EventHandler<GlobalAggregationCompletedEventArgs> GlobalAggregationDataCompleted;
        public event EventHandler<GlobalAggregationFailedEventArgs> GlobalAggregationDataFailed;

        /// <summary>
        /// Returns normally on every input; the correlation id is echoed into every log line and
        /// event so a caller can match the outcome to its request.
        /// </summary>
        public void AggregateLicenseUsage(IReadOnlyCollection<ZalriVioRecordData> aggregationRecords, Guid correlationId)
        {
            try
            {
                // The null check sits inside the try, so a null collection is reported as a
                // failure event carrying the ArgumentNullException rather than thrown.
                if (aggregationRecords == null)
                    throw new ArgumentNullException(nameof(aggregationRecords));

                lock (SyncRoot)
                {
                    Log.Debug($"event_name=UpdatingLicenseUsage correlation_id={correlationId} aggregation_record_count={aggregationRecords.Count}");
                    licenseUsageService.UpdateLicenseUsage(aggregationRecords);
                    Log.Debug($"event_name=LicenseUsageWereUpdated correlation_id={correlationId}");
                    // Handlers run while the lock is still held. If a handler throws, the catch
                    // below also raises the failure event, so one call can fire both events.
                    GlobalAggregationDataCompleted?.Invoke(this, new GlobalAggregationCompletedEventArgs(correlationId));
                }
            }
            catch (Exception e)
            {
                Log.Error($"event_name=AggregateLicenseUsageUsageFailed correlation_id={correlationId}", e);
                GlobalAggregationDataFailed?.Invoke(this, new GlobalAggregationFailedEventArgs(correlationId, e));
            }
        }
    }
}
