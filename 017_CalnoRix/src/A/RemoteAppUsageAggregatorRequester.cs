/*
 * Periodic job that pulls remote app usage from the folder-aggregation role and writes it as
 * performance counters onto process group and AVD application group records. Each run counts the
 * process groups flagged as AVD remote apps and stops if there are none. It then collects distinct
 * workspace GUIDs, queries usage rows for them with that count as the page size, and updates the
 * two record tables in turn. Process groups get per-app counters, application groups get sums over
 * their apps, and records without matching usage get NA. Any exception in a run is logged as a
 * warning and swallowed.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    /// <summary>
    /// Periodically aggregates remote app usage data and updates the remote app and AVD application group records
    /// </summary>
    internal class RemoteAppUsageAggregatorRequester : IPeriodicJob
    {
        private readonly IClusterController _cluster;

      
        // AVD properties for remote app tracking
        private const string ObjectGuidProperty = "ObjectGuid";
        private const string AvdApplicationGroupGuidProperty = "AvdApplicationGroupGuid";
        private const string AvdWorkspaceGuidProperty = "AvdWorkspaceGuid";
        private const string IsAvdRemoteAppProperty = "IsAvdRemoteApp";
        private const string AvdApplicationIdProperty = "AvdApplicationId";

        // AVD tracked properties
        private const string ObjectGuidPropertyName = "ObjectGuid";
        /// <summary>
        /// This perf counter is the divisor of the running-available ratio in UpdateRemoteAppData.
        /// </summary>
        private const string AvdAvailableOnCountProperty = "AvdAvailableOnCount";

        private readonly ILog _remoteAppUsageAggregatorLog = LogManager.GetLogger("RemoteAppUsageAggregatorRequester");

        public RemoteAppUsageAggregatorRequester(IClusterController cluster)
        {
            _cluster = cluster ?? throw new ArgumentNullException(nameof(cluster));
        }

        /// <summary>
        /// Resolved from the cluster's catalog under the key Main on every access instead of being
        /// stored at construction.
        /// </summary>
        private IRecordsDB RecordsDB => _cluster.Cluster.DBCatalog["Main"];

        /// <summary>
        /// An expression-bodied property, so a new descriptor is built on every access and no
        /// instance is shared between callers.
        /// </summary>
        private static ResourceDescriptor AvdAppGroupsResourceDescriptor => new ResourceDescriptor
        {
            Scheme = "Main",
            ResourceName = "AvdApplicationGroups",
            QueryType = RecordsDBQueryType.Records
        };

        private static ResourceDescriptor ProcessGroupsResourceDescriptor => new ResourceDescriptor
        {
            Scheme = "Main",
            ResourceName = "ProcessGroups",
            QueryType = RecordsDBQueryType.Records
        };

        /// <summary>
        /// Builds a RemoteAppUsage query that ORs one WorkspaceGuid equality per id, so ids a and b
        /// give (WorkspaceGuid eq a) or (WorkspaceGuid eq b). It asks for the first page, with a
        /// page size of limit.
        /// </summary>
        private static QueryJsonRequestBody GetQueryWithConditions(IReadOnlyCollection<string> remoteAppIds, int limit)
        {
            return new QueryJsonRequestBody
            {
                scheme = "Main",
                table = "RemoteAppUsage",
                where = new Condition
                {
                    or = remoteAppIds
                        .Select(remoteAppId => new Condition
                        {
                            field = "WorkspaceGuid",
                            op = "eq",
                            value = remoteAppId
                        })
                        .ToArray()
                },
                page = new Page
                {
                    offset = 0,
                    size = limit
                }
            };
        }

        /// <summary>
        /// The interval is looked up in seconds from the licensing configuration each time this
        /// property is read.
        /// </summary>
        public TimeSpan TimerInterval => TimeSpan.FromSeconds(LicensingConfigurationProvider.Instance.AggregatorRequesterIntervalInSec);

        public void ExecuteJob()
        {
            try
            {
                // The remote-app process group count also becomes the usage query's page size.
                // Zero or fewer ends the run before anything is written.
                var numberOfLeaves = GetNumberOfLeaves();
                if (numberOfLeaves <= 0)
                {
                    return;
                }

                var remoteAppIds = GetDistinctRemoteAppIds();
                // With no workspace GUIDs the usage query is skipped. An empty list is passed on,
                // so both updates still run and write NA counters.
                var usages = remoteAppIds.Any() ? GetRemoteAppUsageFromFos(remoteAppIds, numberOfLeaves) : new List<RemoteAppUsageFromFos>();

                // Process groups are committed in their own transaction before application groups
                // are processed. A failure in the second update therefore leaves the first one
                // committed.
                UpdateRemoteAppData(usages);
                UpdateAvdAppGroupData(usages);
            }
            catch (Exception ex)
            {
                _remoteAppUsageAggregatorLog.Warn("event_name=ExecuteFault", ex);
            }
        }

        private int GetNumberOfLeaves()
        {
            // Counts only records whose IsAvdRemoteApp value is a boxed true. Missing or
            // non-boolean values are not counted.
            return RecordsDB.Query(ProcessGroupsResourceDescriptor)
                .OfType<paRecord>()
                .Count(process => process.JU(IsAvdRemoteAppProperty) is bool isRemoteApp && isRemoteApp);
        }

        private IReadOnlyCollection<string> GetDistinctRemoteAppIds()
        {
            // Blank GUIDs are dropped and duplicates are removed with the default case-sensitive
            // string comparison.
            return RecordsDB.Query(ProcessGroupsResourceDescriptor)
                .OfType<paRecord>()
                .Select(process => process.Properties[AvdWorkspaceGuidProperty].GetStringValue())
                .Where(remoteAppId => !string.IsNullOrWhiteSpace(remoteAppId))
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Maps each application group GUID to the application ids of its process groups. Records
        /// missing either value are left out, and an id is listed once per process group that
        /// carries it.
        /// </summary>
        private IReadOnlyDictionary<string, List<string>> GetAppGroupIdToRemoteApps()
        {
            return RecordsDB.Query(ProcessGroupsResourceDescriptor)
                .OfType<paRecord>()
                .Select(process => new
                {
                    RemoteAppId = process.Properties[AvdApplicationIdProperty].GetStringValue(),
                    AppGroupGuid = process.Properties[AvdApplicationGroupGuidProperty].GetStringValue()
                })
                .Where(item => !string.IsNullOrWhiteSpace(item.RemoteAppId) && !string.IsNullOrWhiteSpace(item.AppGroupGuid))
                .GroupBy(item => item.AppGroupGuid)
                .ToDictionary(
                    group => group.Key,
                    group => group.Select(item => item.RemoteAppId).ToList()
                );
        }

        private IReadOnlyCollection<RemoteAppUsageFromFos> GetRemoteAppUsageFromFos(IReadOnlyCollection<string> remoteAppIds, int numberOfLeaves)
        {
            // The usage query runs on the single folder-aggregation node, and each returned row is
            // mapped into a usage object.
            var fos = _cluster.FindSingleRole(eRole.FolderAggregation);
            var query = GetQueryWithConditions(remoteAppIds, numberOfLeaves);
            return fos.Query(query)
                .Select(rad => RemoteAppUsageFromFosMapper.FromRecordData(rad))
                .ToList();
        }

        private void UpdateRemoteAppData(IReadOnlyCollection<RemoteAppUsageFromFos> remoteAppUsagesFromFos)
        {
            // One update per usable process group is queued here, and the transaction is committed
            // once after the loop.
            var transaction = RecordsDB.CreateTransaction(DBTransactionType.None);

            var processes = RecordsDB.Query(ProcessGroupsResourceDescriptor)
                .OfType<paRecord>()
                .ToList();

            foreach (var process in processes)
            {
                var remoteAppId = process.Properties[AvdApplicationIdProperty].GetStringValue();
                var identity = process.Properties[ObjectGuidProperty].GetStringValue();
                // A missing perf value leaves totalDock null, which later makes the ratio 0.
                var totalDockUsagePropData = process.Properties[AvdAvailableOnCountProperty].GetProeprtyData<PerfData>();
                var totalDock = totalDockUsagePropData?.fCurrentValue;

                // Records lacking an application id or object GUID get no update at all, not even
                // NA.
                if (string.IsNullOrWhiteSpace(remoteAppId) || string.IsNullOrWhiteSpace(identity))
                {
                    continue;
                }

                // Usage is matched by application id ignoring case. If several rows share an id,
                // only the first is used.
                var usageFromFos = remoteAppUsagesFromFos.FirstOrDefault(u => string.Equals(u.RemoteAppId, remoteAppId, StringComparison.OrdinalIgnoreCase));
                var record = new ZalriVioRecordData(ProcessGroupsResourceDescriptor.ResourceName, identity);

                if (usageFromFos != null)
                {
                    // The ratio is TotalMachinesCount divided by the available-on count, times
                    // 100. A null or non-positive count gives 0, so no division by zero occurs.
                    var runningAvailableRatio = totalDock > 0 ? usageFromFos.TotalMachinesCount / totalDock.Value * 100 : 0;
                    UpdatePerfCounterProperty(process, record, "RunningAvailableRatio", runningAvailableRatio);
                    UpdatePerfCounterProperty(process, record, "TotalSessionsCount", usageFromFos.TotalSessionCount);
                    UpdatePerfCounterProperty(process, record, "ActiveSessionsCount", usageFromFos.ActiveSessionsCount);
                    UpdatePerfCounterProperty(process, record, "DisconnectedSessionsCount", usageFromFos.DisconnectedSessionCount);
                    UpdatePerfCounterProperty(process, record, "AverageLogonDuration", usageFromFos.AverageLogonDuration);
                }
                else
                {
                    // Without matching usage, all five counters are written as NA instead of
                    // keeping their earlier values.
                    UpdatePerfCounterProperty(process, record, "RunningAvailableRatio", PerfCounterUpdateRequest.NA);
                    UpdatePerfCounterProperty(process, record, "TotalSessionsCount", PerfCounterUpdateRequest.NA);
                    UpdatePerfCounterProperty(process, record, "ActiveSessionsCount", PerfCounterUpdateRequest.NA);
                    UpdatePerfCounterProperty(process, record, "DisconnectedSessionsCount", PerfCounterUpdateRequest.NA);
                    UpdatePerfCounterProperty(process, record, "AverageLogonDuration", PerfCounterUpdateRequest.NA);
                }

                // The record carries only the counters set above. It is queued in the transaction
                // and written when Commit runs.
                transaction.Update(record);
            }

            transaction.Commit();
        }

        private void UpdateAvdAppGroupData(IReadOnlyCollection<RemoteAppUsageFromFos> remoteAppUsagesFromFos)
        {
            var transaction = RecordsDB.CreateTransaction(DBTransactionType.None);
            // Built from process groups, so an application group reaches usage only through the
            // application ids of its process groups.
            var appGroupToRemoteApps = GetAppGroupIdToRemoteApps();

            var processes = RecordsDB.Query(AvdAppGroupsResourceDescriptor)
                .OfType<paRecord>()
                .ToList();

            foreach (var process in processes)
            {
                var identity = process.Properties[ObjectGuidProperty].GetStringValue();

                if (string.IsNullOrWhiteSpace(identity))
                {
                    continue;
                }

                // A group GUID with no process groups gets an empty list and therefore NA
                // counters.
                var remoteAppIds = appGroupToRemoteApps.ContainsKey(identity)
                    ? appGroupToRemoteApps[identity].ToList()
                    : new List<string>();

                // List.Contains compares application ids case-sensitively here, unlike the
                // ignore-case match used for process groups.
                var usageFromFos = remoteAppUsagesFromFos
                    .Where(w => remoteAppIds.Contains(w.RemoteAppId))
                    .ToList();

                var record = new ZalriVioRecordData(AvdAppGroupsResourceDescriptor.ResourceName, identity);

                if (usageFromFos.Any())
                {
                    // Each counter is a sum over all matching usage rows, so rows with 2 and 5
                    // sessions give 7.
                    UpdatePerfCounterProperty(process, record, "RemoteAppSessionsCount", usageFromFos.Sum(w => w.TotalSessionCount));
                    UpdatePerfCounterProperty(process, record, "RemoteAppActiveSessionsCount", usageFromFos.Sum(w => w.ActiveSessionsCount));
                    UpdatePerfCounterProperty(process, record, "RemoteAppDisconnectedSessionsCount", usageFromFos.Sum(w => w.DisconnectedSessionCount));
                }
                else
                {
                    UpdatePerfCounterProperty(process, record, "RemoteAppSessionsCount", PerfCounterUpdateRequest.NA);
                    UpdatePerfCounterProperty(process, record, "RemoteAppActiveSessionsCount", PerfCounterUpdateRequest.NA);
                    UpdatePerfCounterProperty(process, record, "RemoteAppDisconnectedSessionsCount", PerfCounterUpdateRequest.NA);
                }

                transaction.Update(record);
            }

            transaction.Commit();
        }


        /// <summary>
        /// Wraps a plain value in an update request with a null second argument. The NA paths call
        /// the request overload directly.
        /// </summary>
        private void UpdatePerfCounterProperty(paRecord process, ZalriVioRecordData record, string propertyName, float value)
        {
            var request = new PerfCounterUpdateRequest(value, null);

            UpdatePerfCounterProperty(process, record, propertyName, request);
        }

        private void UpdatePerfCounterProperty(paRecord process, ZalriVioRecordData record, string propertyName, PerfCounterUpdateRequest value)
        {
            // Writes the property update into the outgoing record through the source process
            // record, using the tag-and-value context.
            process.UpdateRecordProperty(record, propertyName, value, PerfDataUpdateContext.TagAndValueContext);
        }
    }
}
