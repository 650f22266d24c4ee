/*
 * Refreshes remote-app usage counters on process-group and application-group records in the "Main"
 * records database. On each run, PP counts the process groups flagged as remote apps and stops
 * early if there are none. Otherwise it collects the distinct workspace GUIDs and asks the node
 * holding the FolderAggregation role for matching RemoteAppUsage rows, turning each row into an
 * NYV with DYV.P. The same usage list then feeds two passes: per-app counters on process groups,
 * then per-group sums on application groups. Each pass commits its own transaction. Any exception
 * is logged as a warning and swallowed, so the next interval simply tries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor;

namespace A
{
    internal class AYV : IYV
    {
        /// <summary>
        /// Used on every MainDb access, so the "Main" database is looked up through the cluster
        /// each time rather than held by this class.
        /// </summary>
        private readonly CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.IClusterController clusterController;

        private const string ObjectGuidProperty = "ObjectGuid";
        private const string ApplicationGroupGuidProperty = "AvdApplicationGroupGuid";
        private const string WorkspaceGuidProperty = "AvdWorkspaceGuid";
        private const string IsRemoteAppProperty = "IsAvdRemoteApp";
        private const string ApplicationIdProperty = "AvdApplicationId";
        private const string RecordGuidProperty = "ObjectGuid";

        private const string AvailableOnCountProperty = "AvdAvailableOnCount";

        private readonly ILog log = LogManager.GetLogger("RemoteAppUsageAggregatorRequester");

        public AYV(CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.IClusterController cluster)
        {
            clusterController = cluster ?? throw new ArgumentNullException("cluster");
        }

        /// <summary>
        /// Resolves the "Main" entry of the cluster's DB catalog on each get; every query and
        /// transaction in this class goes through it.
        /// </summary>
        private CalnoRix.ZalriVio.Client.Records.DB.IRecordsDB MainDb
        {
            get
            {
                return clusterController.Cluster.DBCatalog["Main"];
            }
        }

        /// <summary>
        /// Builds a new descriptor on each get. Its ResourceName also names the records written
        /// back in UpdateAppGroups.
        /// </summary>
        private static CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor AppGroupsDescriptor
        {
            get
            {
                CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor result = new CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor();
                result.Scheme = "Main";
                result.ResourceName = "AvdApplicationGroups";
                result.QueryType = CalnoRix.ZalriVio.Client.Records.DB.RecordsDBQueryType.Records;
                return result;
            }
        }

        /// <summary>
        /// Built fresh on each get; the ProcessGroups table is queried several times in one PP run:
        /// counting, workspace GUIDs, grouping and updating.
        /// </summary>
        private static CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor ProcessGroupsDescriptor
        {
            get
            {
                CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor result = new CalnoRix.ZalriVio.Client.Records.DB.ResourceDescriptor();
                result.Scheme = "Main";
                result.ResourceName = "ProcessGroups";
                result.QueryType = CalnoRix.ZalriVio.Client.Records.DB.RecordsDBQueryType.Records;
                return result;
            }
        }

        /// <summary>
        /// Builds one OR condition with an "eq" term per workspace GUID. For example, GUIDs g1 and
        /// g2 give where = or[WorkspaceGuid eq g1, WorkspaceGuid eq g2]. Only the first page is
        /// requested, at offset 0, with pageSize rows. PP never calls this with an empty GUID list.
        /// </summary>
        private static CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryJsonRequestBody CreateUsageQuery(IReadOnlyCollection<string> workspaceGuids, int pageSize)
        {
            CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Condition result = new CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Condition();
            result.or = (from workspaceGuid in workspaceGuids select new CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Condition
            {
                field = "WorkspaceGuid",
                op = "eq",
                value = workspaceGuid
            }).ToArray();
            CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Condition value = result;
            CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryJsonRequestBody result2 = new CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryJsonRequestBody();
            result2.scheme = "Main";
            result2.table = "RemoteAppUsage";
            result2.@where = value;
            CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Page page = new CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Page();
            page.offset = 0;
            page.size = pageSize;
            result2.page = page;
            return result2;
        }

        /// <summary>
        /// Run interval, read in seconds from KYV.W.AggregatorRequesterIntervalInSec on each
        /// access.
        /// </summary>
        public TimeSpan JP
        {
            get
            {
                return TimeSpan.FromSeconds((double)KYV.W.AggregatorRequesterIntervalInSec);
            }
        }

        public void PP()
        {
            try
            {
                int remoteAppCount = CountRemoteApps();
                // With no remote apps, nothing is written, so counters keep whatever values they
                // were last given.
                if (remoteAppCount <= 0)
                {
                    return;
                }

                IReadOnlyCollection<string> workspaceGuids = GetWorkspaceGuids();
                // The remote-app count doubles as the page size. If there are no workspace GUIDs,
                // the usage list is empty and both passes below write NA to every counter.
                IReadOnlyCollection<NYV> usages = Enumerable.Any<string>(workspaceGuids) ? QueryUsage(workspaceGuids, remoteAppCount) : new List<NYV>();
                // Process groups are committed before application groups; if the second pass
                // throws, the first pass's commit stays in place.
                UpdateProcessGroups(usages);
                UpdateAppGroups(usages);
            }
            catch (Exception ex)
            {
                // Swallows the fault so the repetitive caller keeps running; the next interval
                // recomputes everything from scratch.
                log.Warn((object)"event_name=ExecuteFault", ex);
            }
        }

        private int CountRemoteApps()
        {
            return Enumerable.Count<CalnoRix.ZalriVio.Client.Records.paRecord>(Enumerable.OfType<CalnoRix.ZalriVio.Client.Records.paRecord>((System.Collections.IEnumerable)MainDb.Query(ProcessGroupsDescriptor)), delegate (CalnoRix.ZalriVio.Client.Records.paRecord record)
            {
                // Counts a record only when the property holds a boxed bool equal to true; a
                // missing or non-bool value does not count.
                return (record.KN(IsRemoteAppProperty) is bool flag && flag);
            });
        }

        private IReadOnlyCollection<string> GetWorkspaceGuids()
        {
            // Takes the AvdWorkspaceGuid of every process group, drops null or whitespace values
            // and removes duplicates with the default case-sensitive string comparison.
            return Enumerable.ToList<string>(Enumerable.Distinct<string>(Enumerable.Where<string>(Enumerable.Select<CalnoRix.ZalriVio.Client.Records.paRecord, string>(Enumerable.OfType<CalnoRix.ZalriVio.Client.Records.paRecord>((System.Collections.IEnumerable)MainDb.Query(ProcessGroupsDescriptor)), delegate (CalnoRix.ZalriVio.Client.Records.paRecord record)
            {
                return record.Properties["AvdWorkspaceGuid"].GetStringValue();
            }), delegate (string workspaceGuid)
            {
                return !string.IsNullOrWhiteSpace(workspaceGuid);
            })));
        }

        /// <summary>
        /// Maps each application-group GUID to the remote-app IDs of its process groups, skipping
        /// records that lack either value. For example, records (A1,G1), (A2,G1) and (A3,G2) give
        /// {G1:[A1,A2], G2:[A3]}. GroupBy makes the keys unique, so ToDictionary cannot meet a
        /// duplicate key.
        /// </summary>
        private IReadOnlyDictionary<string, List<string>> GetRemoteAppsByAppGroup()
        {
            return Enumerable.ToDictionary(
                Enumerable.GroupBy(
                    Enumerable.Where(
                        Enumerable.Select(Enumerable.OfType<CalnoRix.ZalriVio.Client.Records.paRecord>((System.Collections.IEnumerable)MainDb.Query(ProcessGroupsDescriptor)), (CalnoRix.ZalriVio.Client.Records.paRecord record) => (RemoteAppId: record.Properties["AvdApplicationId"].GetStringValue(), AppGroupGuid: record.Properties["AvdApplicationGroupGuid"].GetStringValue())),
                        remoteApp => !string.IsNullOrWhiteSpace(remoteApp.RemoteAppId) && !string.IsNullOrWhiteSpace(remoteApp.AppGroupGuid)),
                    remoteApp => remoteApp.AppGroupGuid),
                group => group.Key,
                group => Enumerable.ToList(Enumerable.Select(group, remoteApp => remoteApp.RemoteAppId)));
        }

        private IReadOnlyCollection<NYV> QueryUsage(IReadOnlyCollection<string> workspaceGuids, int pageSize)
        {
            // The usage query is sent to the single node holding the FolderAggregation role, not
            // run against the local database.
            ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode aggregationNode = clusterController.FindSingleRole(ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.FolderAggregation);
            CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryJsonRequestBody query = CreateUsageQuery(workspaceGuids, pageSize);
            // ToList runs the remote query once and materializes the converted rows, so both
            // update passes share one result.
            return Enumerable.ToList<NYV>(Enumerable.Select<CalnoRix.ZalriVio.Schema.ZalriVioRecordData, NYV>(aggregationNode.Query(query), (Func<CalnoRix.ZalriVio.Schema.ZalriVioRecordData, NYV>)DYV.P));
        }

        private void UpdateProcessGroups(IReadOnlyCollection<NYV> usages)
        {
            CalnoRix.ZalriVio.Client.Records.DB.DBTransaction transaction = MainDb.CreateTransaction(CalnoRix.ZalriVio.Client.Records.DB.DBTransactionType.None);
            // Snapshots the query result with ToList before writing updates for each record.
            foreach (CalnoRix.ZalriVio.Client.Records.paRecord item in Enumerable.ToList<CalnoRix.ZalriVio.Client.Records.paRecord>(Enumerable.OfType<CalnoRix.ZalriVio.Client.Records.paRecord>((System.Collections.IEnumerable)MainDb.Query(ProcessGroupsDescriptor))))
            {
                string appId = item.Properties["AvdApplicationId"].GetStringValue();
                string objectGuid = item.Properties["ObjectGuid"].GetStringValue();
                // Reads the current value of the AvdAvailableOnCount performance data; it is null
                // when the property holds no such data.
                float? availableOnCount = item.Properties["AvdAvailableOnCount"].GetProeprtyData<CalnoRix.ZalriVio.Performance.PerfData>()?.fCurrentValue;
                if (string.IsNullOrWhiteSpace(appId) || string.IsNullOrWhiteSpace(objectGuid))
                {
                    continue;
                }

                // Matches usage to the app ID case-insensitively; if several usage rows share an
                // ID, only the first is used.
                NYV usage = Enumerable.FirstOrDefault<NYV>(usages, delegate (NYV candidate)
                {
                    return string.Equals(candidate.RemoteAppId, appId, StringComparison.OrdinalIgnoreCase);
                });
                CalnoRix.ZalriVio.Schema.ZalriVioRecordData recordData = new CalnoRix.ZalriVio.Schema.ZalriVioRecordData(ProcessGroupsDescriptor.ResourceName, objectGuid);
                if (usage != null)
                {
                    float? num = availableOnCount;
                    // Reports the share of available machines in use as a percentage, and only
                    // when availableOnCount is positive. For example, 3 machines against an
                    // available count of 12 gives 3 / 12 × 100 = 25. A null or zero count gives 0
                    // and avoids dividing by zero.
                    float runningRatio = ((num.GetValueOrDefault() > 0f) & num.HasValue) ? (usage.TotalMachinesCount / availableOnCount.Value * 100f) : 0f;
                    UpdateCounter(item, recordData, "RunningAvailableRatio", runningRatio);
                    UpdateCounter(item, recordData, "TotalSessionsCount", (float)usage.TotalSessionCount);
                    UpdateCounter(item, recordData, "ActiveSessionsCount", (float)usage.ActiveSessionsCount);
                    UpdateCounter(item, recordData, "DisconnectedSessionsCount", (float)usage.DisconnectedSessionCount);
                    UpdateCounter(item, recordData, "AverageLogonDuration", usage.AverageLogonDuration);
                }
                else
                {
                    // When no usage row matches, all five counters are set to NA so the previous
                    // run's figures do not linger.
                    UpdateCounter(item, recordData, "RunningAvailableRatio", CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest.NA);
                    UpdateCounter(item, recordData, "TotalSessionsCount", CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest.NA);
                    UpdateCounter(item, recordData, "ActiveSessionsCount", CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest.NA);
                    UpdateCounter(item, recordData, "DisconnectedSessionsCount", CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest.NA);
                    UpdateCounter(item, recordData, "AverageLogonDuration", CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest.NA);
                }

                // Every record with both IDs gets an update, even when all values are NA; nothing
                // is written until Commit after the loop.
                transaction.Update(recordData);
            }

            transaction.Commit();
        }

        private void UpdateAppGroups(IReadOnlyCollection<NYV> usages)
        {
            CalnoRix.ZalriVio.Client.Records.DB.DBTransaction transaction = MainDb.CreateTransaction(CalnoRix.ZalriVio.Client.Records.DB.DBTransactionType.None);
            IReadOnlyDictionary<string, List<string>> remoteAppsByGroup = GetRemoteAppsByAppGroup();
            foreach (CalnoRix.ZalriVio.Client.Records.paRecord item in Enumerable.ToList<CalnoRix.ZalriVio.Client.Records.paRecord>(Enumerable.OfType<CalnoRix.ZalriVio.Client.Records.paRecord>((System.Collections.IEnumerable)MainDb.Query(AppGroupsDescriptor))))
            {
                string groupGuid = item.Properties["ObjectGuid"].GetStringValue();
                if (string.IsNullOrWhiteSpace(groupGuid))
                {
                    continue;
                }

                // A group absent from the mapping gets an empty list. For groups that are present,
                // usage rows are matched with List.Contains, an exact case-sensitive comparison of
                // RemoteAppId.
                List<NYV> list = remoteAppsByGroup.ContainsKey(groupGuid) ? Enumerable.ToList<NYV>(Enumerable.Where<NYV>(usages, delegate (NYV usage)
                {
                    return remoteAppsByGroup[groupGuid].Contains(usage.RemoteAppId);
                })) : new List<NYV>();
                CalnoRix.ZalriVio.Schema.ZalriVioRecordData recordData = new CalnoRix.ZalriVio.Schema.ZalriVioRecordData(AppGroupsDescriptor.ResourceName, groupGuid);
                if (Enumerable.Any<NYV>(list))
                {
                    // Sums over the group's matched apps; for example, two apps with 4 and 6 total
                    // sessions give 10.
                    UpdateCounter(item, recordData, "RemoteAppSessionsCount", (float)Enumerable.Sum<NYV>(list, (NYV usage) => usage.TotalSessionCount));
                    UpdateCounter(item, recordData, "RemoteAppActiveSessionsCount", (float)Enumerable.Sum<NYV>(list, (NYV usage) => usage.ActiveSessionsCount));
                    UpdateCounter(item, recordData, "RemoteAppDisconnectedSessionsCount", (float)Enumerable.Sum<NYV>(list, (NYV usage) => usage.DisconnectedSessionCount));
                }
                else
                {
                    // A group with no matched usage gets NA for all three counters.
                    UpdateCounter(item, recordData, "RemoteAppSessionsCount", CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest.NA);
                    UpdateCounter(item, recordData, "RemoteAppActiveSessionsCount", CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest.NA);
                    UpdateCounter(item, recordData, "RemoteAppDisconnectedSessionsCount", CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest.NA);
                }

                transaction.Update(recordData);
            }

            transaction.Commit();
        }

        /// <summary>
        /// Wraps a plain number in a PerfCounterUpdateRequest, with null as its second argument, so
        /// numeric values and NA share one write path.
        /// </summary>
        private void UpdateCounter(CalnoRix.ZalriVio.Client.Records.paRecord record, CalnoRix.ZalriVio.Schema.ZalriVioRecordData recordData, string propertyName, float value)
        {
            CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest perfCounterUpdateRequest = new CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest(value, null);
            UpdateCounter(record, recordData, propertyName, perfCounterUpdateRequest);
        }

        /// <summary>
        /// Every counter write in this class uses the TagAndValueContext update context.
        /// </summary>
        private void UpdateCounter(CalnoRix.ZalriVio.Client.Records.paRecord record, CalnoRix.ZalriVio.Schema.ZalriVioRecordData recordData, string propertyName, CalnoRix.ZalriVio.Schema.Adapters.PerfCounterUpdateRequest request)
        {
            record.UpdateRecordProperty(recordData, propertyName, request, (CalnoRix.ZalriVio.Schema.PropertyUpdateContext)CalnoRix.ZalriVio.Schema.Adapters.PerfDataUpdateContext.TagAndValueContext);
        }
    }
}
