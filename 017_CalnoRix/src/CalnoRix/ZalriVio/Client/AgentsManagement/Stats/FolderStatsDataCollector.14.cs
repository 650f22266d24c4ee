/*
 * Builds the Azure-related statistics records for this collector from the records database.
 * GetAzureStats queries computer, session, resource-group and Azure connection data, groups and
 * maps each set into stats records, and concatenates the non-empty sets into one sequence.
 * GetSiteStats returns the site connections matched against the local cluster node's site id. The
 * per-connection builders copy stored properties onto a new STATS record and set its id from the
 * connection path.
 */
using AzureCommon.AzureObjects;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.Site;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        /// <summary>
        /// Gets the folders statistics.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ZalriVioRecordData> GetAzureStats()
        {
            // The computer view is read and materialized once here, then reused by the active,
            // inactive and folder groupings below.
            var records = recordsDB.Query("ComputerView").Where(IsComputerRecord).ToList();

            // Active computers are grouped by computer key, while inactive ones feed the
            // logon-duration stats grouped by folder key.
            var avdStats = records.Where(IsActiveComputer)
                    .GroupBy(GetComputerGroupKey).MapToStats<paRecord>(BuildAvdStatsRecord).ToList();
            // The list is materialized first, so whatever MarkExcludedFields changes stays on the
            // same record objects that are returned.
            MarkExcludedFields(avdStats);

            var avdLogonDurationStats = records.Where(IsInactiveComputer)
                    .GroupBy(GetFolderGroupKey).MapToStats<paRecord>(BuildAvdLogonDurationRecord).ToList();

            var sessionStats = recordsDB.Query("SessionsView").Where(IsSessionRecord).Where(IsActiveSession)
                    .GroupBy(GetSessionGroupKey).MapToStats<paRecord>(BuildShortPathRecord).ToList();

            // A null table result becomes an empty list, so the resource-group projection below
            // always has a source.
            var resourceGroups = recordsDB.QueryTable<paAzureResourceGroup>("Folders")?.Where(IsValidResourceGroup).ToList()
                    ?? new List<paAzureResourceGroup>();
            var resourceGroupStats = resourceGroups.Select(BuildResourceGroupStats);

            var folderStats = records.Where(IsComputerInGroup).ToList()
                    .GroupBy(GetComputerFolderKey).Select(BuildGroupRecord).ToList();
            MarkExcludedFields(folderStats);

            var cloudConnections = recordsDB.QueryTable<paAzureConnection>("Folders").ToList();
            var cloudConnectionsStats = cloudConnections.Select(CreateConnectionRecord);

            // TryGetService can yield null; the filter value is passed unchanged to
            // PassesTreeFilter for each connection.
            var treeFilter = ServiceDirector.TryGetService<ITreeFilter>();
            var azureCostStats = cloudConnections.Where(connection => PassesTreeFilter(connection, treeFilter)).Select(CreateAzureCostRecord);

            // Sets are emitted in this fixed order and empty ones are dropped. The Select
            // projections are deferred, so their builders, including the extra computer-view query
            // per connection, run only when the caller enumerates the result.
            return new IEnumerable<ZalriVioRecordData>[] { resourceGroupStats, cloudConnectionsStats, azureCostStats, avdStats, sessionStats, avdLogonDurationStats, folderStats }
                    .Where(HasRecords)
                    .SelectMany(FlattenRecords);
        }

        private IEnumerable<ZalriVioRecordData> GetSiteStats()
        {
            // Starts as an empty list so callers get an empty sequence when the role check or site
            // id check skips the lookup.
            IEnumerable<ZalriVioRecordData> result = new List<ZalriVioRecordData>();
            var clusterController = ServiceDirector.TryGetService<IClusterController>();
            var localCasId = clusterController.Cluster.LocalNode.SiteId;
            // An unset HasExtendedRole counts as true; a local site id equal to string.Empty skips
            // the lookup.
            if (HasExtendedRole.GetValueOrDefault(true) && localCasId != string.Empty)
            {
                // Look for my site connection...
                result = recordsDB.QueryTable<paSiteConnection>("Folders")?
                        .Where(x => IsMonitorsSite(x, localCasId))
                        .Select(ToRecordData);
            }

            // If QueryTable returns null, the ?. chain makes this null rather than empty.
            return result;
        }

        private ZalriVioRecordData CreateConnectionRecord(paAzureConnection connection)
        {
            var result = new ZalriVioRecordData(STATS, string.Empty);

            // An unset AzureSubscriptionsEnabled counts as enabled; each connection then
            // contributes a value of 1.
            if (AzureSubscriptionsEnabled.GetValueOrDefault(true))
            {
                result.AddOrUpdateProperty("AzureSubscriptions", 1.Stat());
            }

            // The id is written after the properties, keyed on the connection path.
            result.WriteId(connection.Path);

            return result;
        }

        private ZalriVioRecordData CreateAzureCostRecord(paAzureConnection connection)
        {
            var result = new ZalriVioRecordData(STATS, string.Empty);

            // String properties are copied as stored; counter properties below go through 'as
            // PerfCounter' and ?.Stat(), so a missing or non-counter value is stored as null.
            result.AddOrUpdateProperty("AzureTags", connection.GetPropertyData<string>("AzureTags"));
            result.AddOrUpdateProperty("AzureType", connection.GetPropertyData<AzureType>("AzureType"));
            result.AddOrUpdateProperty("AzureID", connection.GetPropertyData<string>("AzureID"));
            result.AddOrUpdateProperty("AzureCurrenciesInUse", connection.GetPropertyData<string>("AzureCurrency"));
            result.AddOrUpdateProperty("AzAnnualCost", connection.GetPropertyData<string>("AzAnnualCost"));
            result.AddOrUpdateProperty("AzTotalAnnualCost", (connection.GetPropertyData("AzTotalAnnualCost") as PerfCounter)?.Stat());
            result.AddOrUpdateProperty("AZRegionsCostMonthToDate", connection.GetPropertyData<string>("AZRegionsCostMonthToDate"));
            result.AddOrUpdateProperty("AZForecastCost", (connection.GetPropertyData("AZForecastCost") as PerfCounter)?.Stat());
            result.AddOrUpdateProperty("AzRateLimitUsagePercentage", (connection.GetPropertyData("AzRateLimitUsagePercentage") as PerfCounter)?.Stat());
            result.AddOrUpdateProperty("AzureAipVariancePercentage", (connection.GetPropertyData("AzureAipVariancePercentage") as PerfCounter)?.Stat());
            result.AddOrUpdateProperty("AzRetriesPastHour", (connection.GetPropertyData("AzRetriesPastHour") as PerfCounter)?.Stat());
            result.AddOrUpdateProperty("AZSubscriptionCostLastMonth", (connection.GetPropertyData("AZSubscriptionCostLastMonth") as PerfCounter)?.Stat());
            result.AddOrUpdateProperty("AzureSubscriptionTotalCost", (connection.GetPropertyData("AzureSubscriptionTotalCost") as PerfCounter)?.Stat());

            var aggregatedAzBudgetStateValues = connection.GetPropertyData("AzBudgetState") as PerfCounter;
            result.AddOrUpdateProperty("AzBudgetState", aggregatedAzBudgetStateValues?.Stat());
            result.AddOrUpdateProperty("AzBudgetCount", (connection.GetPropertyData("AzBudgetCount") as PerfCounter)?.Stat());
            result.AddOrUpdateProperty("AzBudgetPercentRemaining", (connection.GetPropertyData("AzBudgetPercentRemaining") as PerfCounter)?.Stat());
            result.AddOrUpdateProperty("AzBudgetDaysToExpiration", (connection.GetPropertyData("AzBudgetDaysToExpiration") as PerfCounter)?.Stat());
            result.AddOrUpdateProperty("AzBudgetCountOfSubscriptions", (connection.GetPropertyData("AzBudgetCountOfSubscriptions") as PerfCounter)?.Stat());
            // The subscription id restricts the computer count used for the provisioning limit.
            var AzureSubscriptionID = connection.GetPropertyData<string>("AzureSubscriptionID");

            // The matching computer count is taken as a percentage of 2500; for example 500
            // matching computers give 500 / 2500 * 100 = 20, and 0 gives 0.
            var citrixProvisioningLimit = (float)recordsDB.Query("ComputerView")
            .Where(IsComputerForLimit)
            .Where(x => HasSubscription(x, AzureSubscriptionID))
            .Count()
            / 2500f
            * 100;
            result.AddOrUpdateProperty("CitrixProvisioningLimit", citrixProvisioningLimit.Stat());

            result.WriteId(connection.Path);

            return result;
        }
    }
}
