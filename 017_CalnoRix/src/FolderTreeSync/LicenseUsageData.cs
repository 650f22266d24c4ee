/*
 * Passes aggregated records to a license usage stats collector and exposes that collector's
 * license cache and restrictions. Records are sorted into restriction and cache groups by table
 * name, handed to the collector together, and then a restriction check runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
    internal class LicenseUsageData : ILicenseUsageData
    {
        private readonly LicenseUsageStatsDataCollector _licenseUsageStatsDataCollector;

        public LicenseUsageData(LicenseUsageStatsDataCollector licenseUsageStatsDataCollector)
        {
            _licenseUsageStatsDataCollector = licenseUsageStatsDataCollector ?? throw new ArgumentNullException(nameof(licenseUsageStatsDataCollector));
        }

        public LicenseCachedObject LicenseCache => _licenseUsageStatsDataCollector.LicenseCache;

        public ZalriVio.WCFConnector.Engines.LicenseRestrictionsManager LicenseRestrictions =>
            _licenseUsageStatsDataCollector.LicenseRestrictions;

        public void UpdateLicenseData(IReadOnlyCollection<ZalriVioRecordData> aggregationRecords)
        {
            // Table names match regardless of case, so "licenserestrictions" counts. Records under
            // any other table name are dropped, and an empty collection passes two empty
            // sequences.
            IEnumerable<ZalriVioRecordData> licenseRestrictions = aggregationRecords.Where(c => string.Equals(c.TableName, "LicenseRestrictions", StringComparison.OrdinalIgnoreCase));

            // Where is lazy, so both filters run only when the collector enumerates them, and
            // again on each further enumeration.
            IEnumerable<ZalriVioRecordData> licenseCache = aggregationRecords.Where(c => string.Equals(c.TableName, "LicenseCache", StringComparison.OrdinalIgnoreCase));

            _licenseUsageStatsDataCollector.UpdateCentralLicenseData(licenseRestrictions, licenseCache);

            // Runs after the update so the check sees the newly applied central data.
            _licenseUsageStatsDataCollector.LicenseRestrictions.CheckIfCrossedRestrictions();
        }
    }
}
