/*
 * Splits incoming records by table name and feeds them to LicenseUsageStatsDataCollector, which
 * holds the license cache and restrictions that this service also exposes. After each update the
 * restrictions are checked again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Schema;
using ZalriVio.WCFConnector.Engines;

namespace A
{
    internal class LicenseUsageService : ILicenseUsageData
    {
        private readonly LicenseUsageStatsDataCollector licenseUsageStatsDataCollector;

        public LicenseUsageService(LicenseUsageStatsDataCollector licenseUsageStatsDataCollector)
        {
            this.licenseUsageStatsDataCollector = licenseUsageStatsDataCollector ?? throw new ArgumentNullException(nameof(licenseUsageStatsDataCollector));
        }

        /// <summary>
        /// Both properties read through to the collector on every access, so they reflect its
        /// current objects rather than a snapshot.
        /// </summary>
        public LicenseCachedObject LicenseCache => licenseUsageStatsDataCollector.LicenseCache;
        public LicenseRestrictionsManager LicenseRestrictions => licenseUsageStatsDataCollector.LicenseRestrictions;

        public void UpdateLicenseUsage(IReadOnlyCollection<ZalriVioRecordData> records)
        {
            // Table names match case-insensitively. Records for any other table are dropped, and
            // both sequences are deferred, filtered only when the collector enumerates them.
            var licenseRestrictionsData = records.Where(record => string.Equals(record.TableName, "LicenseRestrictions", StringComparison.OrdinalIgnoreCase));
            var licenseCacheData = records.Where(record => string.Equals(record.TableName, "LicenseCache", StringComparison.OrdinalIgnoreCase));

            licenseUsageStatsDataCollector.UpdateCentralLicenseData(licenseRestrictionsData, licenseCacheData);
            // Runs after the update so the restriction check sees the newly applied usage data.
            licenseUsageStatsDataCollector.LicenseRestrictions.CheckIfCrossedRestrictions();
        }
    }
}
