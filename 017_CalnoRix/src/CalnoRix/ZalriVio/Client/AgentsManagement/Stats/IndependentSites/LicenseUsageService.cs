/*
 * Splits incoming records by table name and hands them to LicenseUsageStatsDataCollector, then
 * checks license restrictions. Its two properties pass through the collector's cache and
 * restriction objects, so callers see the same instances that an update changes.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites
{
    using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
    using CalnoRix.ZalriVio.Client.RestrictionsManager;
    using CalnoRix.ZalriVio.Schema;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::ZalriVio.WCFConnector.Engines;

    internal class LicenseUsageService : ILicenseUsageData
    {
        private readonly LicenseUsageStatsDataCollector _licenseUsageStatsDataCollector;

        public LicenseUsageService(LicenseUsageStatsDataCollector licenseUsageStatsDataCollector)
        {
            _licenseUsageStatsDataCollector = licenseUsageStatsDataCollector ?? throw new ArgumentNullException(nameof(licenseUsageStatsDataCollector));
        }

        public LicenseCachedObject LicenseCache => _licenseUsageStatsDataCollector.LicenseCache;

        public LicenseRestrictionsManager LicenseRestrictions => _licenseUsageStatsDataCollector.LicenseRestrictions;

        /// <summary>
        /// A null data argument throws from Where; an empty collection still calls the collector
        /// with two empty sequences and still runs the restriction check.
        /// </summary>
        public void UpdateLicenseUsage(IReadOnlyCollection<ZalriVioRecordData> data)
        {
            // The table name match ignores case, so "licensecache" also matches; records whose
            // name matches neither table are dropped. Both filters are lazy and only scan data
            // when the collector enumerates them.
            IEnumerable<ZalriVioRecordData> records = data.Where(record => string.Equals(record.TableName, "LicenseRestrictions", StringComparison.OrdinalIgnoreCase));
            IEnumerable<ZalriVioRecordData> records2 = data.Where(record => string.Equals(record.TableName, "LicenseCache", StringComparison.OrdinalIgnoreCase));
            _licenseUsageStatsDataCollector.UpdateCentralLicenseData(records, records2);
            // Comes after the update so that the check reads the restriction data just written.
            _licenseUsageStatsDataCollector.LicenseRestrictions.CheckIfCrossedRestrictions();
        }
    }
}
