/*
 * Builds one statistics record per folder path and merges them into the FolderStats table of the
 * stats database. GatherLeafsStats pulls records from many sources (OS, hypervisors, NetScalers,
 * XenDesktop, cloud providers, sites and more) and loads the deduplicated folder list. It groups
 * those records by path, reduces each group to one record, joins them to folders to pick up folder
 * ids, and applies pipeline aggregation. Finally it merges the records in one transaction and
 * commits it. The constructor must run first: it resolves both table schemas, the aggregation map,
 * the role activator and the cluster data source that the collection steps read.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Extensions;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Core;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Store.Contracts.Inventory;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Azure.Extensions;
using CalnoRix.ZalriVio.AzureMonitor.Extensions;
using CalnoRix.ZalriVio.Client.Entities.Business;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Performance;
using CalnoRix.ZalriVio.Client.WmiInfo;
using CalnoRix.ZalriVio.Environments;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.Messages.Additional;
using CalnoRix.ZalriVio.Schema.Entity;
using CalnoRix.ZalriVio.Services.ClusterMonitor;
using CalnoRix.ZalriVio.Services.ClusterMonitor.Transaction;
using CalnoRix.ZalriVio.WmiInfo.Extensions;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// Calculates folder stats
    /// </summary>
    public partial class FolderStatsDataCollector
    {
        private static readonly global::log4net.ILog Log = global::log4net.LogManager.GetLogger("FolderStatsDataCollector");
        /// <summary>
        /// Table name of the stats records; the constructor uses it for the schema lookup and
        /// GatherLeafsStats uses it for the merge descriptor.
        /// </summary>
        public const string STATS = "FolderStats";
        private const string VsanDatastoreTypeValue = "vsan";
        private const string AvailableStateName = "available";
        private const int LeafStatsFlags = 129;
        private const int PerfSampleCount = 4;
        private const int MaxRetryCount = 5;
        private const int DiskTimeoutSeconds = 5;
        private static readonly string EmptyGuidText = Guid.Empty.ToString();

        private readonly global::CalnoRix.ZalriVio.Performance.PerfData datastorePerfData = PerfDataExtensions.Perf(0.0f);
        /// <summary>
        /// The two comparers differ only on ties: for equal values MinValueComparer returns true
        /// and MaxValueComparer returns false.
        /// </summary>
        private readonly Func<float, float, bool> MinValueComparer = (a, b) => a >= b;
        private readonly Func<float, float, bool> MaxValueComparer = (a, b) => a > b;

        public AggMapAccessor aggMap;
        private ZalriVioTableSchema statsSchema;
        private ZalriVioTableSchema foldersSchema;
        /// <summary>
        /// Folders-schema fields keyed by name; ToDictionary throws if two fields share a name.
        /// </summary>
        private Dictionary<string, ZalriVioFieldDescriptor> FieldDescriptors2;
        protected IRecordsDB recordsDB;
        protected IRecordsDB statsDB;
        private ZalriVioFieldDescriptor[] FieldDescriptors;
        private FolderDCState collectionState;
        private global::CalnoRix.ZalriVio.Performance.CounterStat counterStat;
        private Dictionary<string, string> RecordIdMap;
        private IClusterDataSourceEngine clusterDataSource;
        private global::ZalriVio.ClusterMonitor.IRoleActivator roleActivator;

        private IIndependentSitesHelper independentSitesHelperCache;
        private IObviNexHelper obviNexHelperCache;

        /// <summary>
        /// When TryGetService yields null, the cache stays null, so the lookup repeats on every
        /// access.
        /// </summary>
        private IIndependentSitesHelper IndependentSitesHelper =>
            independentSitesHelperCache ?? (independentSitesHelperCache = ServiceDirector.TryGetService<IIndependentSitesHelper>());

        private IObviNexHelper ObviNexHelper =>
            obviNexHelperCache ?? (obviNexHelperCache = ServiceDirector.TryGetService<IObviNexHelper>());

        /// <summary>
        /// Outside independent-site mode this tests bit 1 of the role mask, so mask 5 gives true
        /// and mask 4 gives false. It is null when there is no role activator. In independent-site
        /// mode it is the global-aggregator flag instead.
        /// </summary>
        private bool? AzureSubscriptionsEnabled =>
            !IndependentSitesHelper.IsIndependentSiteMode
                ? (roleActivator == null ? (bool?)null : (roleActivator.GetActiveRoleMask() & 1) == 1)
                : IndependentSitesHelper.IsGlobalAggregator;

        /// <summary>
        /// Tests bit 256 of the role mask, so mask 257 gives true and mask 1 gives false; null
        /// without a role activator.
        /// </summary>
        private bool? HasExtendedRole =>
                roleActivator == null ? (bool?)null : (roleActivator.GetActiveRoleMask() & 256) == 256;

        private readonly CostRecordAssignmentMonitorBuilder costMonitorBuilder;
        private bool mergeWithOptions;
        private FolderUpdateBridge statsBridge;
        private FolderUpdateBridge foldersBridge;
        private object syncLock;

        /// <summary>
        /// Order matters here: both schemas must be set before aggMap is built, and aggMap before
        /// CreateDataCollectionState, which reads aggMap.Map.
        /// </summary>
        public FolderStatsDataCollector(IRecordsDB main, IRecordsDB aggDB)
        {
            counterStat = new global::CalnoRix.ZalriVio.Performance.CounterStat();
            mergeWithOptions = true;
            syncLock = new object();
            this.recordsDB = main;
            foldersSchema = ZalriVioSchemaFactory.Schema["Folders"];
            this.FieldDescriptors2 = foldersSchema.GetFields().ToDictionary(x => x.Name);
            RecordIdMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            this.statsDB = aggDB;
            // The stats schema comes from the stats database's own schema provider, not from the
            // global schema factory used for Folders.
            statsSchema = ((ISchemaProvider)aggDB.GetService(typeof(ISchemaProvider))).GetTableSchema(STATS);
            FieldDescriptors = statsSchema.GetFields().ToArray();
            aggMap = new AggMapAccessor(foldersSchema, statsSchema);
            collectionState = CreateDataCollectionState();
            var nc = ServiceDirector.TryGetService<IClusterController>()
                .FindComponent<global::ZalriVio.ClusterMonitor.IRoleManager>();
            // roleActivator stays null when no role manager component is found, and then both role
            // properties return null.
            roleActivator = nc?.GetRoleActivator();
            BindDataSourceEngine();
            costMonitorBuilder = new CostRecordAssignmentMonitorBuilder().WithFirstDayOfMonthAsZero();
        }

        /// <summary>
        /// Gets current stats DB.
        /// </summary>
        public IRecordsDB FolderStatsDB
        {
            get { return this.statsDB; }
        }

        /// <summary>
        /// Each call returns a fresh state built on the shared aggregation map.
        /// </summary>
        public FolderDCState CreateDataCollectionState()
        {
            return new FolderDCState(this.aggMap.Map);
        }

        public bool IsStatProperty(string prop)
        {
            return this.aggMap.Map.IsCounter(prop);
        }

        private void BindDataSourceEngine()
        {
            var system = ServiceDirector.TryGetService<ISystem>();
            // The as-cast leaves clusterDataSource null when the engine is not a cluster data
            // source engine.
            clusterDataSource = (system.GetProvider<IInformationSourceEngine>() as IClusterDataSourceEngine);
        }

        /// <summary>
        /// Gathers data for each leaf
        /// </summary>
        public void GatherLeafsStats()
        {
            // Path-keyed folders, used for XenDesktop stats, folder conversion, extension
            // connections and the final join.
            var folders = GetFoldersByPathWithoutDuplicates();

            var foldersStats = new List<ZalriVioRecordData>();
            foldersStats.AddRange(GatherOSStats());

            foldersStats.AddRange(GetHypervisorStats());

            foldersStats.AddRange(GetNetScalersStats());

            foldersStats.AddRange(GetXenDesktopStats(folders.Values));

            foldersStats.AddRange(GetCloudConnectorStats());

            foldersStats.AddRange(GetHorizonStats());

            foldersStats.AddRange(GetObviNexStats());
            foldersStats.AddRange(GetCitrixAndCloudStats());

            foldersStats.AddRange(GetCitrixStats());

            var awsStats = GetAWSStats();

            foldersStats.AddRange(awsStats);

            var awsWorkspacesStats = GetAWSWorkspacesStats();

            foldersStats.AddRange(awsWorkspacesStats);

            var azureStats = GetAzureStats();

            // Only the Azure stats and the folder stat records are null-checked before AddRange;
            // AddRange throws on a null sequence.
            if (azureStats != null)
            {
                foldersStats.AddRange(azureStats);
            }

            var folderStatRecords = CreateFolderStatRecords();

            if (folderStatRecords != null)
            {
                foldersStats.AddRange(folderStatRecords);
            }

            foldersStats.AddRange(ConvertFolderRecords(folders.Values));
            foldersStats.AddRange(GetExtensionConnectionStats(folders));
            foldersStats.AddRange(GatherDisksCountPerFolder());
            var siteStats = GetSiteStats();
            foldersStats.AddRange(siteStats);

            foldersStats.AddRange(GetRegistrationFailureStats());

            var results = new List<ZalriVioRecordData>();
            // Paths are grouped ignoring case and null paths are dropped. ReduceGroup turns each
            // group into one record, so the dictionary keys are unique. In the join projection,
            // folderGuid is set from the Id of the folder with the same path.
            var stats = foldersStats.GroupBy(x => x.OriginalPath, StringComparer.OrdinalIgnoreCase)
                .Where(g => g.Key != null)
                .ToDictionary(
                    x => x.Key,
                    y => ReduceGroup(y),
                    StringComparer.OrdinalIgnoreCase)
                .LeftJoin(folders, y =>
                {
                    y.Item1.folderGuid = y.Item2.Id;
                    return y.Item1;
                }, x => results.Add(x));

            // The records collected into results by the join get their ids here, before they are
            // combined with the grouped stats.
            AssignFolderIds(results);

            // Pipeline updates keyed by path ignoring case; two updates whose paths differ only in
            // case make ToDictionary throw.
            var recordsByKey = GetStatsPipelineUpdates().ToDictionary(x => x.path, StringComparer.OrdinalIgnoreCase);
            // Union drops records equal to one already taken. The Select is lazy, so
            // ApplyAggregation runs while the merge enumerates the records.
            var statsToSave = stats.Values.Union(results).Select(x => ApplyAggregation(x, recordsByKey));

            var descriptor = new ResourceDescriptor(STATS, RecordsDBQueryType.Records);
            DBTransaction response;
            // mergeWithOptions is set to true in the constructor, so the merge passes each record
            // through SaveRecord with the pipeline updates.
            if (mergeWithOptions)
            {
                response = this.statsDB.MergeOptions(descriptor, statsToSave, null, null,
                    (t, r) => SaveRecord(t, r, recordsByKey));
            }
            else
            {
                response = this.statsDB.Merge(descriptor, statsToSave);
            }

            // Nothing is persisted until the transaction is committed.
            response.Commit();
        }

        private IEnumerable<ZalriVioRecordData> GetExtensionConnectionStats(Dictionary<string, paFolderRecord> foldersData)
        {
            var treeFilter = ServiceDirector.TryGetService<ITreeFilter>();

            // Only folder records that are extension connections and pass IsAssigned against the
            // tree filter get a connection record.
            return foldersData.Values.OfType<IExtensionConnectionRecord>()
                .Where(f => IsAssigned(treeFilter, f))
                .Select(f => CreateConnectionRecord(f));
        }

        private Dictionary<string, paFolderRecord> GetFoldersByPathWithoutDuplicates()
        {
            var paFolderRecords = recordsDB.QueryTable<paFolderRecord>("Folders").ToList();

            // Only paths held by more than one record, compared ignoring case, are examined.
            var folders = paFolderRecords.GroupBy(f => f.Path, StringComparer.OrdinalIgnoreCase).Where(f => f.Count() > 1);
            var recordsToDelete = new List<paFolderRecord>();
            var duplicatesNonStubsSameFolder = new List<paFolderRecord>();
            foreach (var murder in folders)
            {
                Log.Debug("GetFoldersByPathWithoutDuplicates - duplicate path: " + murder.Key);
                // The list is reused for each duplicated path, so it is cleared first.
                duplicatesNonStubsSameFolder.Clear();
                foreach (var record in murder)
                {
                    var custody = record;
                    var victim = custody as IVolatileFolder;
                    // Stub records are always dropped from a duplicated path. Among the non-stub
                    // records, the first is kept and the rest are dropped. Example: [stub, A, B]
                    // keeps only A, while [stub, stub] leaves no folder for that path.
                    if (victim != null && victim.IsStubRecord)
                    {
                        recordsToDelete.Add(custody);
                        continue;
                    }

                    duplicatesNonStubsSameFolder.Add(custody);
                }

                if (duplicatesNonStubsSameFolder.Count > 1)
                    recordsToDelete.AddMany(duplicatesNonStubsSameFolder.Skip(1));
            }

            foreach (var record in recordsToDelete)
            {
                var accomplice = record;
                // List.Remove deletes the first element equal to the record.
                paFolderRecords.Remove(accomplice);
            }

            return paFolderRecords.ToDictionary(f => f.Path, StringComparer.OrdinalIgnoreCase);
        }

        private IEnumerable<ZalriVioRecordData> GetCloudConnectorStats()
        {
            var sessionRecords = this.recordsDB.Query("CloudConnector");
            // CloudConnector records are grouped by IdOwner, and MapToStats turns each group into
            // stats through CollectCloudConnectorStats.
            return sessionRecords.GroupBy(f => f.IdOwner)
                .MapToStats(CollectCloudConnectorStats);
        }

        public IEnumerable<ZalriVioRecordData> GetCitrixAndCloudStats()
        {
            // Reads the Folders table as site connections and keeps ObviNex connections that are
            // neither local providers nor VMM. The result is null if the query returns null.
            var obviNex = this.recordsDB.QueryTable<paXDSiteConnection>("Folders")
                ?.Where(x => x.IsObviNex && !x.IsLocalProvider && !x.IsVmm);
            return obviNex?.Select(GetXenDesktopSiteRecord);
        }

        private ZalriVioRecordData GetXenDesktopSiteRecord(paXDSiteConnection connection)
        {
            return CreateCitrixAndCloudSiteStats(connection);
        }

        private ZalriVioRecordData GetXenDesktopSiteData(paXDSiteConnection connection)
        {
            return CreateCitrixSiteStats(connection);
        }

        private ZalriVioRecordData GetAwsConnectionRecord(CalnoRix.ZalriVio.Client.Records.AWS.paAwsConnection paAwsConnection)
        {
            // Builds the AWS connection's folder stats and writes an id derived from the
            // connection's path.
            return BuildAwsFolderStats(paAwsConnection).WriteId(paAwsConnection.Path);
        }
    }
}
