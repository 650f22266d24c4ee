/*
 * Holds diagnostics about data collection: which collectors ran, the cycle time, the last fresh
 * collection, failover times and the last errors. One instance can take over another's values
 * through UpdateRecord. It does not derive from HorizonRecord, so its UpdateRecord takes this type
 * directly rather than overriding a base method.
 */
using System;

namespace HorizonCommon.HorizonObjects
{
    public class HorizonCollectionDiagnostics
    {
        public string MachineCollector { get; set; }
        public string ConnectionServerCollector { get; set; }
        /// <summary>
        /// Nullable, so a collection time that was never recorded stays null rather than a default
        /// DateTime.
        /// </summary>
        public DateTime? LastNonStaleCollection { get; set; }
        public int TimeSinceLastNonStale { get; set; }
        public int CollectionCycleTime { get; set; }
        public bool HasLastCollectionUsedStale { get; set; }
        public DateTime? LastConnectionServerFailover { get; set; }
        public DateTime? LastDataCollectorFailover { get; set; }
        public string LastCollectionErrors { get; set; }

        /// <summary>
        /// Overwrites this instance's properties one assignment at a time from the source's values.
        /// A null source returns early and leaves everything unchanged.
        /// </summary>
        public void UpdateRecord(HorizonCollectionDiagnostics hzCollectDiagnostics)
        {
            if (hzCollectDiagnostics == null)
                return;

            this.MachineCollector = hzCollectDiagnostics.MachineCollector;
            this.ConnectionServerCollector = hzCollectDiagnostics.ConnectionServerCollector;
            this.LastNonStaleCollection = hzCollectDiagnostics.LastNonStaleCollection;
            this.CollectionCycleTime = hzCollectDiagnostics.CollectionCycleTime;
            this.HasLastCollectionUsedStale = hzCollectDiagnostics.HasLastCollectionUsedStale;
            this.LastConnectionServerFailover = hzCollectDiagnostics.LastConnectionServerFailover;
            this.LastDataCollectorFailover = hzCollectDiagnostics.LastDataCollectorFailover;
            this.LastCollectionErrors = hzCollectDiagnostics.LastCollectionErrors;
        }
    }
}
