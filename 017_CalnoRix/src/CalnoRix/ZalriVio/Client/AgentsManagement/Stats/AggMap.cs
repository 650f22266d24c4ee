/*
 * Classifies the field names of two table schemas so that aggregation code can decide, for each
 * field, how its values are combined and whether they roll up to a parent. The constructor fills
 * several fixed-name categories (identity, non-overridable, expandable and non-expandable) from
 * literal lists. It derives the counter categories from the schemas' field metadata, and after
 * construction the class itself only reads these sets. Most queries are plain membership tests on
 * case-sensitive sets. GetAggMethod consults an override map before falling back to a
 * counter-based default, and ShouldExpandToParent combines several sets with a veto list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class AggMap
    {
        /// <summary>
        /// Per-field overrides of the aggregation method, checked first by GetAggMethod; nothing in
        /// this class adds entries, so any entry comes from callers filling the dictionary that
        /// ReduceByKeyMethods returns by reference.
        /// </summary>
        private Dictionary<string, AggMethod> _reduceByKeyMethods = new Dictionary<string, AggMethod>();
        /// <summary>
        /// Per-field functions computing a value from a record; like the override map, it is handed
        /// out by reference through Expressions and filled by callers, not here.
        /// </summary>
        private Dictionary<string, Func<ZalriVioRecordData, object>> _expressions = new Dictionary<string, Func<ZalriVioRecordData, object>>();
        private ZalriVioTableSchema _zalriVioTableSchema;
        private ZalriVioTableSchema _stats;
        /// <summary>
        /// Fixed names treated as identity fields; membership makes a field a candidate in
        /// ShouldExpandToParent.
        /// </summary>
        private HashSet<string> _identityFields;
        /// <summary>
        /// Union of counter names from both schemas: main-schema counters plus stats-schema fields
        /// that are counters or typed as CounterStat.
        /// </summary>
        private HashSet<string> _statCounters;
        private HashSet<string> _nonOverridableFields;
        /// <summary>
        /// Names accepted by ShouldIncludeUpdateFromAllFolders; it is filled inside
        /// InitializeNonExpandableCounterStats rather than by a method of its own.
        /// </summary>
        private readonly HashSet<string> _expandableCounterStats;
        private readonly HashSet<string> _expandableNonCounterFields;
        /// <summary>
        /// Names vetoed by ShouldExpandToParent even when another set would qualify them.
        /// </summary>
        private readonly HashSet<string> _nonExpandableCounterStats;
        /// <summary>
        /// Counters of the main schema only, auxiliary ones included; it is created after the other
        /// initializers run, so its creation must stay before InitializePrimaryCounterFields.
        /// </summary>
        private HashSet<string> _primaryCounterFields;

        /// <summary>
        /// Zero-valued starting stats for each non-auxiliary counter of the main schema; it is
        /// initialized inline because InitializeMandatoryCounters writes to it through the property
        /// during construction.
        /// </summary>
        private Dictionary<string, CounterStat> _mandatoryStats = new Dictionary<string, CounterStat>();

        public AggMap(ZalriVioTableSchema zalriVioTableSchema, ZalriVioTableSchema stats)
        {
            _zalriVioTableSchema = zalriVioTableSchema;
            _stats = stats;

            _identityFields = new HashSet<string>();
            _statCounters = new HashSet<string>();
            _nonOverridableFields = new HashSet<string>();
            _expandableNonCounterFields = new HashSet<string>();
            _nonExpandableCounterStats = new HashSet<string>();
            _expandableCounterStats = new HashSet<string>();

            // Every set used by these initializers is created above;
            // InitializeNonExpandableCounterStats fills two sets, so both must exist before it
            // runs.
            InitializeIdentityFields();
            InitializeExpandableFields();
            InitializeNonOverridableFields();
            InitializeNonExpandableCounterStats();
            InitializeStatCounters();
            InitializeMandatoryCounters();

            _primaryCounterFields = new HashSet<string>();
            InitializePrimaryCounterFields();
        }

        private void InitializeNonExpandableCounterStats()
        {
            _nonExpandableCounterStats.AddMany(new[] { "xdPublishedApplications", "HostsDatastoreCount", "AzureProvState", "AzStatus",
                "HzDCIsLastCycleFromCache", "HzDCTotalTime", "HzDCTimeSinceNonCached", "ConnectionError", "IsConnected", "SourceName", "VirtualDisksCount", "FSLogixDisksCount", "AzRateLimitUsagePercentage", "AzureAipVariancePercentage", "AzBudgetState", "AzBudgetPercentRemaining" });

            _expandableCounterStats.AddMany(new[] { "TotalUserSessions", "ManagedUserSessions", "HzUserSessions", "XdUserSessions", "AvdUserSessions", "LogicalDisksCount", "LowStressedUserSessions", "MedStressedUserSessions", "HighStressedUserSessions", "CriticalStressedUserSessions",
                "CVADSuccessfulLaunchAttempts5min", "CVADSuccessfulLaunchAttempts15min", "CVADFailedLaunchAttempts5min", "CVADFailedLaunchAttempts15min", "CVADLaunchAttempts5min", "CVADLaunchAttempts15min" });
        }

        private void InitializeExpandableFields()
        {
            var res1 = _expandableNonCounterFields.Add("AzureCurrenciesInUse");
            var res2 = _expandableNonCounterFields.Add("AZRegionsCostMonthToDate");
            var azureAnnualCost = _expandableNonCounterFields.Add("AzAnnualCost");
            // AzureCurrency is also in the non-overridable list; each query checks only its own
            // set, so one name can answer differently depending on the question asked.
            var azureCurrency = _expandableNonCounterFields.Add("AzureCurrency");

            _expandableNonCounterFields.AddMany(new[] { "vSANDiskConfiguration" });
        }

        private void InitializeStatCounters()
        {
            var fields = _zalriVioTableSchema.GetFields();
            // A name appearing in both schemas is stored once, since the set ignores duplicates.
            fields.Where(x => x.IsCounter).ToList().ForEach(x => _statCounters.Add(x.Name));

            // Stats fields qualify either by the counter flag or by having CounterStat as column
            // type, so a CounterStat column without the flag still counts.
            _stats.GetFields().Where(x => x.IsCounter || x.ColumnType == typeof(CounterStat)).ToList().ForEach(x => _statCounters.Add(x.Name));
        }

        private void InitializeMandatoryCounters()
        {
            foreach (var field in _zalriVioTableSchema.GetFields())
            {
                // Auxiliary counters are skipped here but still appear among the primary counter
                // fields; the indexer overwrites, so a repeated name yields a single entry.
                if (field.IsCounter && !field.IsAuxilaryField)
                {
                    MandatoryStats[field.Name] = new CounterStat(0f);
                }
            }
        }

        private void InitializeNonOverridableFields()
        {
            _nonOverridableFields.AddMany(new[] { "HAStatus", "DRSStatus", "DRSAutomationlevel", "HzHealthStatus",
                "xdDeliveryGroupAvailability", "xdDeliveryType", "xdSessionSupport", "xdDesktopKind", "xdIsRemotePC",
                "xdMaintenanceMode", "xdEnabled", "xdMinimumFunctionalLevel", "xdSiteName", "xdDeliveryGroupGUID",
                "AzureProvState", "AzStatus", "AzureSubscriptionID", "AzureTags", "AzureQuotaID", "AzureTenantID",
                "AzureCurrency",
                "CVADDataCollectionApplicationInstancesRequests",
                "CVADDataCollectionApplicationInstancesTime",
                "CVADDataCollectionApplicationsRequests",
                "CVADDataCollectionApplicationsTime",
                "CVADDataCollectionCatalogsRequests",
                "CVADDataCollectionCatalogsTime",
                "CVADDataCollectionCloudConnectorsRequests",
                "CVADDataCollectionCloudConnectorsTime",
                "CVADDataCollectionDeliveryGroupsRequests",
                "CVADDataCollectionDeliveryGroupsTime",
                "CVADDataCollectionMachinesRequests",
                "CVADDataCollectionMachinesTime",
                "CVADDataCollectionResourceLocationsRequests",
                "CVADDataCollectionResourceLocationsTime",
                "CVADDataCollectionSessionsRequests",
                "CVADDataCollectionSessionsTime",
                "CVADDataCollectionConnectionFailureLogsRequests",
                "CVADDataCollectionConnectionFailureLogsTime",
                "CVADDataCollectionConnectionsRequests",
                "CVADDataCollectionConnectionsTime",
                "CVADDataCollectionState",
                "CVADDataCollectionTotalTime",
                "CVADDataCollectionRetryCount",
                "CVADDataCollectionRetryCountLastHour",
                "CVADDataCollectionMachine",
                "CVADLastSuccessfulDataCollection",
                "CVADDataCollectionMachinesThrottlingErrors",
                "CVADDataCollectionSessionsThrottlingErrors",
                "CVADDataCollectionApplicationsThrottlingErrors",
                "CVADDataCollectionApplicationInstancesThrottlingErrors",
                "CVADLastFullDataCollection",
                "CVADLastIncrementalDataCollection",
                "CVADLastErrorDataCollection",
                "CVADDataCollectionFullReloadTime",
                "CVADDataCollectionIncrementalReloadTime",
                "CVADDataCollectionApplicationsFullRequests",
                "CVADDataCollectionApplicationsIncrementalRequests",
                "CVADDataCollectionApplicationsFullTime",
                "CVADDataCollectionApplicationsIncrementalTime",
                "CVADDataCollectionApplicationInstancesFullRequests",
                "CVADDataCollectionApplicationInstancesIncrementalRequests",
                "CVADDataCollectionApplicationInstancesFullTime",
                "CVADDataCollectionApplicationInstancesIncrementalTime",
                "CVADDataCollectionCatalogsFullRequests",
                "CVADDataCollectionCatalogsFullTime",
                "CVADDataCollectionCloudConnectorsFullRequests",
                "CVADDataCollectionCloudConnectorsFullTime",
                "CVADDataCollectionDeliveryGroupsFullRequests",
                "CVADDataCollectionDeliveryGroupsFullTime",
                "CVADDataCollectionMachinesFullRequests",
                "CVADDataCollectionMachinesIncrementalRequests",
                "CVADDataCollectionMachinesFullTime",
                "CVADDataCollectionMachinesIncrementalTime",
                "CVADDataCollectionResourceLocationsFullRequests",
                "CVADDataCollectionResourceLocationsFullTime",
                "CVADDataCollectionSessionsFullRequests",
                "CVADDataCollectionSessionsIncrementalRequests",
                "CVADDataCollectionSessionsFullTime",
                "CVADDataCollectionSessionsIncrementalTime",
                "CVADDataCollectionConnectionFailureLogsFullRequests",
                "CVADDataCollectionConnectionFailureLogsIncrementalRequests",
                "CVADDataCollectionConnectionFailureLogsFullTime",
                "CVADDataCollectionConnectionFailureLogsIncrementalTime",
                "CVADDataCollectionConnectionsFullRequests",
                "CVADDataCollectionConnectionsIncrementalRequests",
                "CVADDataCollectionConnectionsFullTime",
                "CVADDataCollectionConnectionsIncrementalTime"
                });
        }

        private void InitializeIdentityFields()
        {
            _identityFields.AddMany(new[] { "ObjectGuid", "objectId", "parentId", "SeverityLevel", "Name", "FolderType", "Path", "FolderAwsRegion",
                "FolderKind", "vParent" });
        }

        private void InitializePrimaryCounterFields()
        {
            // Unlike _statCounters this ignores the stats schema, and unlike MandatoryStats it
            // keeps auxiliary counters.
            _zalriVioTableSchema.GetFields().Where(x => x.IsCounter).ToList().ForEach(x => _primaryCounterFields.Add(x.Name));
        }

        public Dictionary<string, AggMethod> ReduceByKeyMethods
        {
            get => _reduceByKeyMethods;
            private set => _reduceByKeyMethods = value;
        }

        public Dictionary<string, Func<ZalriVioRecordData, object>> Expressions
        {
            get => _expressions;
            private set => _expressions = value;
        }

        public Dictionary<string, CounterStat> MandatoryStats
        {
            get { return _mandatoryStats; }
            private set => _mandatoryStats = value;
        }

        /// <summary>
        /// An explicit override wins over the isCounter flag; for example, a counter with no
        /// override gives Sum and a non-counter with no override gives None. The flag comes from
        /// the caller rather than from IsCounter, so the two can disagree.
        /// </summary>
        public AggMethod GetAggMethod(string fieldName, bool isCounter)
        {
            if (ReduceByKeyMethods.TryGetValue(fieldName, out var result))
                return result;

            if (isCounter)
                return AggMethod.Sum;

            //By default we don't do anything with the aggregations for other columns
            return AggMethod.None;
        }

        public bool IsCounter(string fieldName)
        {
            // Covers both schemas, so a stats-only CounterStat column counts here even though it
            // has no mandatory stat.
            return _statCounters.Contains(fieldName);
        }

        /// <summary>
        /// Determines if a given field name's folder count should be expanded to calculate its total.
        /// Only counters, identity fields and expandable non counter fields are expanded, except for counters
        /// that can't be expanded since they don't have meaning on different folders.
        /// </summary>
        /// <param name="fieldName">Field Name</param>
        /// <returns>True if yes, otherwise false</returns>
        public bool ShouldExpandToParent(string fieldName)
        {
            // Worked cases: 'Name' is an identity field and is not vetoed, so the result is true;
            // 'vSANDiskConfiguration' is an expandable non-counter, so true; a counter named
            // 'SourceName' would qualify but is in the non-expandable list, so false; a name in
            // none of the three sets returns false without the veto list being checked.
            if (IsCounter(fieldName) || IsIdentityField(fieldName) || ShouldExpandNonCounterFieldToParent(fieldName))
                return IsExpandableCounterStat(fieldName);
            return false;
        }

        private bool IsExpandableCounterStat(string fieldName)
        {
            // Tests absence from the non-expandable list and does not consult
            // _expandableCounterStats, so any qualifying name that is not vetoed returns true.
            return !_nonExpandableCounterStats.Contains(fieldName);
        }

        public bool ShouldIncludeUpdateFromAllFolders(string fieldName)
        {
            // Independent of ShouldExpandToParent: only the fixed list counts, whatever the
            // schemas mark as counters.
            return _expandableCounterStats.Contains(fieldName);
        }

        public IEnumerable<string> GetStatCounters()
        {
            // Returns the set itself, not a copy.
            return _statCounters;
        }

        public bool IsNonOverridableField(string fieldName)
        {
            // Fixed list only; schema metadata plays no part, so a new field becomes
            // non-overridable only once it is added to InitializeNonOverridableFields.
            return _nonOverridableFields.Contains(fieldName);
        }

        public bool ShouldExpandNonCounterFieldToParent(string fieldName)
        {
            return _expandableNonCounterFields.Contains(fieldName);
        }

        public bool IsIdentityField(string fieldName)
        {
            // The set uses the default ordinal, case-sensitive comparer, so 'objectid' would not
            // match 'objectId'.
            return _identityFields.Contains(fieldName);
        }

        public bool IsMandatoryCounter(string fieldName)
        {
            // True only for non-auxiliary counters of the main schema, since those are the only
            // keys InitializeMandatoryCounters adds.
            return _mandatoryStats.ContainsKey(fieldName);
        }

        internal IEnumerable<string> GetPrimaryCounterFields()
        {
            // Returns the set itself, not a copy.
            return _primaryCounterFields;
        }
    }
}
