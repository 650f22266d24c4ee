/*
 * Periodically pulls remote-app usage from the cluster node holding the FolderAggregation role and
 * writes the figures as perf counters onto local records in the "Main" catalog. Each Tick reads
 * the ProcessGroups records to find remote apps and their workspace GUIDs. It then fetches one
 * page of RemoteAppUsage rows for those GUIDs and applies the result in two passes. The first pass
 * updates each ProcessGroups record per application id, and the second sums the figures per
 * AvdApplicationGroups record. Each pass runs in its own transaction, and any exception ends the
 * tick with a logged warning.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using paCommon.Interfaces.Process;
using CalnoRix;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Discovered;
using CalnoRix.ZalriVio.Client.Records.Discovered.Session;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;

namespace FolderTreeSync
{
    class RemoteAppUsageAggregatorRequester : IPeriodicTask
    {
        /// <summary>
        /// Source of both the records catalog and the aggregation node; the constructor rejects
        /// null.
        /// </summary>
        private readonly IClusterController _cluster;
        
        /// <summary>
        /// Both this and GeneratedAvdAppGroupInstanceGuidProperty read "ObjectGuid", which serves
        /// as the key of the record being updated.
        /// </summary>
        private const string RemoteAppGeneratedInstanceGuidProperty = "ObjectGuid";
        private const string AppGroupGuidProperty = "AvdApplicationGroupGuid";
        private const string WorkspaceGuidProperty = "AvdWorkspaceGuid";
        private const string IsRemoteAppProperty = "IsAvdRemoteApp";
        private const string AppIdElementKey = "AvdApplicationId";
        private const string GeneratedAvdAppGroupInstanceGuidProperty = "ObjectGuid";
        /// <summary>
        /// Holds a PerfData whose current value is the divisor of RunningAvailableRatio in
        /// UpdateAppGroups.
        /// </summary>
        private const string SessionOnNumProperty = "AvdAvailableOnCount";
        private readonly ILog _logger = LogManager.GetLogger(nameof(RemoteAppUsageAggregatorRequester));

        public RemoteAppUsageAggregatorRequester(IClusterController cluster)
        {
            if (null == cluster) throw new ArgumentNullException(nameof(cluster));
            this._cluster = cluster;
        }
        
        /// <summary>
        /// Resolved on every access rather than cached, so each query goes through the cluster's
        /// current catalog.
        /// </summary>
        private IRecordsDB RecordsDB => _cluster.Cluster.DBCatalog["Main"];

        /// <summary>
        /// Each access builds a new descriptor; this one addresses the records that
        /// UpdateRemoteAppInstance writes group totals to.
        /// </summary>
        private static ResourceDescriptor AvdAppGroupResourceDescriptor => new ResourceDescriptor
        {
            Scheme = "Main",
            ResourceName = "AvdApplicationGroups",
            QueryType = RecordsDBQueryType.Records
        };

        private static ResourceDescriptor ApplicationExecutableInstanceResourceDescriptor => new ResourceDescriptor
        {
            Scheme = "Main",
            ResourceName = "ProcessGroups",
            QueryType = RecordsDBQueryType.Records
        };

        /// <summary>
        /// Builds one OR condition with an equality test per GUID, for example g1 and g2 give
        /// WorkspaceGuid eq g1 or WorkspaceGuid eq g2. Only the first page is asked for, so rows
        /// beyond resultsNumber are not returned.
        /// </summary>
        private static QueryJsonRequestBody CreateSessionsPage(IReadOnlyCollection<string> appGroupGuids, int resultsNumber)
        {
            return new QueryJsonRequestBody()
            {
                scheme = "Main",
                table = "RemoteAppUsage",
                where = new Condition() { or = appGroupGuids.Select(appGroupGuid => new Condition() { field = "WorkspaceGuid", op = "eq", value = appGroupGuid } ).ToArray() },
                page = new Page
                {
                    offset = 0,
                    size = resultsNumber,
                },
            };
        }

        
        /// <summary>
        /// The interval is read from settings on each access, so a changed setting applies the next
        /// time the scheduler asks.
        /// </summary>
        public TimeSpan RefreshInterval => TimeSpan.FromSeconds(AppUsageSettingsProvider.Settings.AggregatorRequesterIntervalInSec);

        public void Tick()
        {
            try
            {
                // Counts only records whose IsAvdRemoteApp value is a boolean true; this count
                // also becomes the page size of the usage query.
                var totalAppGroupRecords = GetNumberOfRemoteAppAppGroup();

                
                // With no remote apps the tick returns before any write, so records keep their
                // previous values.
                if (totalAppGroupRecords <= 0)
                {
                    return;
                }

                var appGroupGuids = GetAppGroupGuids();

                
                // With no workspace GUIDs the node is not queried, and the empty list makes both
                // passes below write NA to every qualifying record.
                var remoteAppInstanceHistogram = appGroupGuids.Any() ? CreateRemoteAppInstanceHistogram(appGroupGuids, totalAppGroupRecords) : new List<RemoteAppUsageRecord>();

                
                // The passes are independent: if the second throws, the first has already
                // committed.
                UpdateAppGroups(remoteAppInstanceHistogram);
                UpdateRemoteAppInstance(remoteAppInstanceHistogram);
            }
            catch (Exception e)
            {
                // Swallowing here keeps the periodic task alive for the next interval; an
                // uncommitted transaction is simply left behind.
                _logger.Warn("event_name=ExecuteFault", e);
            }
        }

        /// <summary>
        /// Returns zero when no record carries a true flag, which stops the tick early.
        /// </summary>
        private int GetNumberOfRemoteAppAppGroup()
        {
            return RecordsDB.Query(ApplicationExecutableInstanceResourceDescriptor).OfType<paRecord>()
                .Count(r => r.GetPropertyValue(IsRemoteAppProperty) is bool isRemoteApp && isRemoteApp); 
        }

        
        /// <summary>
        /// Blank GUIDs are dropped and duplicates removed, so the query gets each workspace once.
        /// </summary>
        private IReadOnlyCollection<string> GetAppGroupGuids()
        {
            var appGroupIds = RecordsDB
                .Query(ApplicationExecutableInstanceResourceDescriptor)
                .OfType<paRecord>()
                .Select(r => r.Properties[WorkspaceGuidProperty].GetStringValue())
                .Where(guid => string.IsNullOrWhiteSpace(guid) != true)
                .Distinct()
                .ToList();

            return appGroupIds;
        }

        /// <summary>
        /// Groups application ids by application group GUID, skipping records where either value is
        /// blank; an id may appear more than once in a list.
        /// </summary>
        private IReadOnlyDictionary<string, List<string>> GetAppGroupGuidToRemoteAppIdMap()
        {

            var appGroupsToRemoteAppsMap = RecordsDB
                .Query(ApplicationExecutableInstanceResourceDescriptor)
                .OfType<paRecord>()
                .Select(record => new
                {
                    RemoteAppId = record.Properties[AppIdElementKey].GetStringValue(),
                    AppGroupGuid = record.Properties[AppGroupGuidProperty].GetStringValue()
                })
                .Where(appGroup => string.IsNullOrWhiteSpace(appGroup.RemoteAppId) != true &&
                                                     !string.IsNullOrWhiteSpace(appGroup.AppGroupGuid))
                .GroupBy(appGroup => appGroup.AppGroupGuid)
                .ToDictionary(group => group.Key, group => group.Select(record => record.RemoteAppId).ToList());

            return appGroupsToRemoteAppsMap;
        }

        /// <summary>
        /// Finds the single FolderAggregation node, runs the paged query there and maps each
        /// returned row to a RemoteAppUsageRecord.
        /// </summary>
        private IReadOnlyCollection<RemoteAppUsageRecord> CreateRemoteAppInstanceHistogram(IReadOnlyCollection<string> appGroupGuids, int resultsNumber)
        {
            var masterNode = _cluster.FindSingleRole(eRole.FolderAggregation);
            var request = CreateSessionsPage(appGroupGuids, resultsNumber);
            var sessionRecords = masterNode.Query(request);
            return sessionRecords.Select(RemoteAppUsageMapping.ToUsageRecord).ToList();
        }

        /// <summary>
        /// Writes per-application counters onto ProcessGroups records, matched to usage by
        /// application id.
        /// </summary>
        private void UpdateAppGroups(IReadOnlyCollection<RemoteAppUsageRecord> remoteAppInstances)
        {
            // All updates of this pass are collected in one transaction and committed together
            // after the loop.
            DBTransaction dbTransaction = this.RecordsDB.CreateTransaction();

            var allRecords = RecordsDB.Query(ApplicationExecutableInstanceResourceDescriptor).OfType<paRecord>().ToList();

            for (int recordIndex = 0; recordIndex < allRecords.Count; recordIndex++)
            {
                paRecord record = allRecords[recordIndex];

                var remoteAppGeneratedId = record.Properties[AppIdElementKey].GetStringValue();
                var remoteAppAppGroupGeneratedInstanceGuidProperty =
                    record.Properties[RemoteAppGeneratedInstanceGuidProperty].GetStringValue();
                // May be null; the null-conditional below then leaves durationInSeconds null.
                var sessionsOnNum = record.Properties[SessionOnNumProperty].GetProeprtyData<PerfData>();
                float? durationInSeconds = sessionsOnNum?.fCurrentValue;


                // Records lacking an application id or an ObjectGuid are skipped entirely and get
                // no update.
                if (!string.IsNullOrWhiteSpace(remoteAppGeneratedId) && !string.IsNullOrWhiteSpace(remoteAppAppGroupGeneratedInstanceGuidProperty))
                {
                    // The match ignores case and takes the first usage record with that id, so
                    // later duplicates are ignored.
                    var matchingRemoteAppInstance =
                        remoteAppInstances.FirstOrDefault(i => string.Equals(i.RemoteAppId, remoteAppGeneratedId,
                            StringComparison.OrdinalIgnoreCase));
                    // Identifies the record to update by its resource name and ObjectGuid.
                    var updateCtx = new ZalriVioRecordData(ApplicationExecutableInstanceResourceDescriptor.ResourceName,
                        remoteAppAppGroupGeneratedInstanceGuidProperty);

                // The ratio is TotalMachinesCount divided by the available-on value, times 100: 3
                // machines with a value of 4 give 75. A null, zero or negative value yields 0 and
                // so avoids division by zero.
                float remoteAppRunningAvailableRatio = durationInSeconds > 0 && matchingRemoteAppInstance != null  ?   matchingRemoteAppInstance.TotalMachinesCount / durationInSeconds.Value * 100 : 0;

                    // A matched record gets real values; an unmatched one gets NA on all five
                    // counters, so stale figures are not kept.
                    if (matchingRemoteAppInstance != null )
                    {
                        UpdateRecordProperty(record, updateCtx, "RunningAvailableRatio", remoteAppRunningAvailableRatio);
                        UpdateRecordProperty(record, updateCtx, "TotalSessionsCount", matchingRemoteAppInstance.TotalSessionCount);
                        UpdateRecordProperty(record, updateCtx, "ActiveSessionsCount", matchingRemoteAppInstance.ActiveSessionsCount);
                        UpdateRecordProperty(record, updateCtx, "DisconnectedSessionsCount", matchingRemoteAppInstance.DisconnectedSessionCount);
                        UpdateRecordProperty(record, updateCtx, "AverageLogonDuration", matchingRemoteAppInstance.AverageLogonDuration);
                    }
                    else
                    {
                        UpdateRecordProperty(record, updateCtx, "RunningAvailableRatio", PerfCounterUpdateRequest.NA);
                        UpdateRecordProperty(record, updateCtx, "TotalSessionsCount", PerfCounterUpdateRequest.NA);
                        UpdateRecordProperty(record, updateCtx, "ActiveSessionsCount", PerfCounterUpdateRequest.NA);
                        UpdateRecordProperty(record, updateCtx, "DisconnectedSessionsCount", PerfCounterUpdateRequest.NA);
                        UpdateRecordProperty(record, updateCtx, "AverageLogonDuration", PerfCounterUpdateRequest.NA);
                    }
                    
                    // Registered inside the id check, so skipped records add nothing to the
                    // transaction.
                    dbTransaction.Update(updateCtx);
                }
            }

            dbTransaction.Commit();
        }
        /// <summary>
        /// Writes summed session counters onto AvdApplicationGroups records, joining usage through
        /// the group-to-application-id map.
        /// </summary>
        private void UpdateRemoteAppInstance(IReadOnlyCollection<RemoteAppUsageRecord> remoteAppInstances)
        {
            var dbTransaction = RecordsDB.CreateTransaction();

            // key is AppGroupGuid, value is a list of remoteAppIds
            var appGroupGuidToRemoteAppIdMap = GetAppGroupGuidToRemoteAppIdMap();
            
            // Records are listed before the loop, so the loop works on a fixed list.
            var allRecords = RecordsDB.Query(AvdAppGroupResourceDescriptor).OfType<paRecord>().ToList();

            for (int recordIndex = 0; recordIndex < allRecords.Count; recordIndex++)
            {
                var record = allRecords[recordIndex];
                var remoteAppAppGroupGeneratedInstanceGuidProperty = record.Properties[GeneratedAvdAppGroupInstanceGuidProperty].GetStringValue();


                // Records without an ObjectGuid are skipped and get no update.
                if (!string.IsNullOrWhiteSpace(remoteAppAppGroupGeneratedInstanceGuidProperty))
                {
                    // Unlike the per-application pass, this membership test is case sensitive. For
                    // a group listing apps A and B with usage sessions of 2 and 5, the sum below
                    // is 7.
                    var matchingHistogramItems = appGroupGuidToRemoteAppIdMap.ContainsKey(remoteAppAppGroupGeneratedInstanceGuidProperty)
                        ? remoteAppInstances.Where(i => appGroupGuidToRemoteAppIdMap[remoteAppAppGroupGeneratedInstanceGuidProperty].Contains(i.RemoteAppId)).ToList()
                        : new List<RemoteAppUsageRecord>();

                    var updateCtx = new ZalriVioRecordData(AvdAppGroupResourceDescriptor.ResourceName, remoteAppAppGroupGeneratedInstanceGuidProperty);

                    // A group without listed apps or without usage rows gets NA rather than zero.
                    if (matchingHistogramItems.Any())
                    {
                        UpdateRecordProperty(record, updateCtx, "RemoteAppSessionsCount", matchingHistogramItems.Sum(i => i.TotalSessionCount));
                        UpdateRecordProperty(record, updateCtx, "RemoteAppActiveSessionsCount", matchingHistogramItems.Sum(i => i.ActiveSessionsCount));
                        UpdateRecordProperty(record, updateCtx, "RemoteAppDisconnectedSessionsCount", matchingHistogramItems.Sum(i => i.DisconnectedSessionCount));
                    }
                    else
                    {
                        
                        UpdateRecordProperty(record, updateCtx, "RemoteAppSessionsCount", PerfCounterUpdateRequest.NA);
                        UpdateRecordProperty(record, updateCtx, "RemoteAppActiveSessionsCount", PerfCounterUpdateRequest.NA);
                        UpdateRecordProperty(record, updateCtx, "RemoteAppDisconnectedSessionsCount", PerfCounterUpdateRequest.NA);
                    }

                    // Each qualifying group gets exactly one update entry, with real or NA values.
                    dbTransaction.Update(updateCtx);
                }
            }

            dbTransaction.Commit();
        }

        /// <summary>
        /// Wraps a numeric value in a PerfCounterUpdateRequest so numeric and NA writes share one
        /// path.
        /// </summary>
        private void UpdateRecordProperty(paRecord record, ZalriVioRecordData updateCtx, string propertyName, float propertyValue)
        {
            var perfCounterUpdateRequest = new PerfCounterUpdateRequest(propertyValue);
            UpdateRecordProperty(record, updateCtx, propertyName, perfCounterUpdateRequest);
        }

        /// <summary>
        /// Applies the change to the record through updateCtx with tag-and-value context; the
        /// change is stored only when the transaction holding updateCtx commits.
        /// </summary>
        private void UpdateRecordProperty(paRecord record, ZalriVioRecordData updateCtx, string propertyName, PerfCounterUpdateRequest perfCounterUpdateRequest)
        {
            record.UpdateRecordProperty(updateCtx, propertyName, perfCounterUpdateRequest, PerfDataUpdateContext.TagAndValueContext);
        }
    }
}
