/*
 * Periodically gathers per-folder metric records from every cluster node except coordinator ones,
 * merges them by record id and then by property name, and reduces each property's values with a
 * rule registered by name. The constructor takes the "Main" records database from the cluster and
 * adds its rules to the map inherited from LocalAggregationMetricsManager, which already holds the
 * base class's entries. Start schedules Aggregate on the base loop helper with a cancellation
 * token guarded by syncRoot. Each pass queries the nodes, reduces the results, then calls
 * Writeback with the per-record dictionaries. Nearly every rule registered here uses
 * CentralAggCalc.AggregateSum; two use AggregateMin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Threading;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    /// <summary>
    /// Acts as a sibling repository and aggregates the agent date provided by LocalAggregationMetricsManager.
    /// The aggregated results are writtern to a LOCAL repository.
    /// </summary>
    public class CentralAggregationMetricsManager : LocalAggregationMetricsManager
    {
        /// <summary>
        /// Cluster whose nodes are queried on each pass; Aggregate dereferences it without a null
        /// check, so it must be non-null before Start is called.
        /// </summary>
        global::ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster cluster = null;

        /// <summary>
        /// Passes null for every base constructor argument; recordsDB is taken from the cluster's
        /// catalog instead of from the base class.
        /// </summary>
        public CentralAggregationMetricsManager(global::ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster cluster)
            : base(null,null,null,null)
        {
            this.cluster = cluster;
            if (cluster != null) {
                // Uses the catalog entry named "Main"; when cluster is null, recordsDB keeps
                // whatever value the base constructor left.
                recordsDB = cluster.DBCatalog["Main"];
            }
            // Must run after the base constructor has set up map. Any name that the base class
            // already registered makes AddAnAggregationMap throw, which fails construction.
            InitializePrimeAgAggFunctions();
        }


        /// <summary>
        /// Initiates the aggregation cycle by querying the cluster nodes for the folder information of all agents,
        /// and then following up with the aggregation logic, and data writeback
        /// </summary>
        public override void Start()
        {
            // The token is captured under the lock so that this run is tied to exactly one
            // CancellationTokenSource, even if another thread replaces cancel afterwards.
            CancellationToken stoken;
            lock (syncRoot)
            {
                // A source that was already cancelled would stop the new loop at once, so a fresh
                // one is created; this lets Start be called again after a cancellation.
                if (cancel.IsCancellationRequested)
                {
                    cancel = new CancellationTokenSource();
                }
                stoken = cancel.Token;
            }
            // The loop receives the captured token and FolderAggregationInterval, and runs the
            // Aggregate(CancellationToken) overload under the name "Aggregate".
            StartLoop(Aggregate, FolderAggregationInterval, stoken,"Aggregate");
        }


        /// <summary>
        /// One pass: query, reduce, write back. All work runs synchronously and an already
        /// completed task is returned; the token is not read inside the pass.
        /// </summary>
        Task Aggregate(CancellationToken token)
        {
            //Prob
            ResourceDescriptor rdFolders = new ResourceDescriptor("_Folders", RecordsDBQueryType.Records);
            // The request asks for "_Folders" records under the "Local Aggregation" scheme, which
            // is the data the local managers on the nodes provide.
            rdFolders.Scheme = "Local Aggregation";
            // filterNodes decides which nodes are asked, so coordinator nodes are skipped. The
            // result holds one record array per dictionary entry.
            var result = cluster.QueryNodes(rdFolders, (ClusterNode cn)=> { return filterNodes(cn); });
            var aggregationResult = Aggregate(result);
            Writeback(aggregationResult);
            return Task.FromResult(0);
        }

        /// <summary>
        /// Two-level grouping. Records from all arrays are first grouped by RecordId, and then each
        /// record's properties are grouped by PropertyName. Example: two arrays each hold record
        /// "f1", one with Sessions=3 and one with Sessions=5. These become InputByRecId["f1"] with
        /// two collections, then InputBypropertyName["Sessions"] = [3, 5], which is passed to the
        /// rule registered for "Sessions".
        /// </summary>
        protected Dictionary<string, Dictionary<string, object>> Aggregate(Dictionary<string, ZalriVioRecordData[]> dctQueryResult)
        {
            Dictionary<string, Dictionary<string, object>> aggregationResult = new Dictionary<string, Dictionary<string, object>>();

            //Build RecordId keyed dictionay of ZalriVio Folder records
            Dictionary<string, List<PropertyUpdateCollection>> InputByRecId = new Dictionary<string, List<PropertyUpdateCollection>>();
            // The dictionary keys of the query result are ignored; only the record arrays matter,
            // so the same record id coming from several entries is merged.
            foreach (ZalriVioRecordData[] records in dctQueryResult.Values)
            {
                foreach (ZalriVioRecordData record in records)
                {
                    List<PropertyUpdateCollection> Set = null;
                    // The first occurrence of a record id creates its list, and later occurrences
                    // append to it, so there is one list per distinct id.
                    if (!InputByRecId.TryGetValue(record.RecordId, out Set))
                    {
                        InputByRecId[record.RecordId] = Set = new List<PropertyUpdateCollection>();
                    }
                    Set.Add(record.Properties);
                }
            }
           

            Dictionary<string, Dictionary<string, object>> aggregations = new Dictionary<string, Dictionary<string, object>>();

            //Go through the input by record id
            //Each value represents an aggregation operation down to the folder
            foreach (string recKey in InputByRecId.Keys)
            {
                string reckey = recKey;
                // Add new dictionary entry for writeback request
                Dictionary<string, object> dctAggregationResult;
                // Every record id gets an entry even when none of its properties can be
                // aggregated. In that case its dictionary stays empty.
                aggregationResult[reckey] = dctAggregationResult = new Dictionary<string, object>();

                // ZalriVio folder metrics data sets
                List<PropertyUpdateCollection> lstDataSets = InputByRecId[reckey];

                //Unify data sets into a dictionary of individual readings
                List<PropertyUpdate> lstInput = new List<PropertyUpdate>();
                // Flattens the collections from all sources into one list, so the readings of the
                // same property from different sources end up side by side.
                foreach (PropertyUpdateCollection propColl in lstDataSets)
                {
                    lstInput.AddRange(propColl);
                }

                // GroupBy makes the property names unique, so ToDictionary cannot hit a duplicate
                // key; each value keeps the order in which the readings were collected.
                Dictionary<string, IEnumerable<PropertyUpdate>> InputBypropertyName = lstInput.GroupBy(ca => ca.PropertyName).ToDictionary(ca => ca.Key, ca => ca.AsEnumerable());

                //Go through all properties
                foreach (string propName in InputBypropertyName.Keys)
                {
                    // apply the aggregation rule
                    object propresult = ApplyAggregationRule(propName, InputBypropertyName);

                    // A null result means one of four things: no rule for the name, no values, a
                    // rule that threw, or a rule that returned null. In each case the property is
                    // left out of the record's result rather than written as null.
                    if (propresult != null)
                    {
                        dctAggregationResult[propName] = propresult;
                    }
                }
                // The same dictionary object that was stored in aggregationResult is stored here,
                // and this is the map that is returned.
                aggregations[reckey] = dctAggregationResult;
            }

            // Keys are record ids and values map property names to reduced values; both are passed
            // to Writeback by the caller.
            return aggregations;
        }

        /// <summary>
        /// applies the aggregation rule of an aggregate metric or an aggregate map
        /// </summary>
        /// <param name="measurementName"></param>
        /// <param name="propsIn"></param>
        /// <returns></returns>
        private object ApplyAggregationRule(string measurementName, Dictionary<string, IEnumerable<PropertyUpdate>> propsIn)
        {
            // Every "_agg" occurrence is removed to find the rule, so "Sessions_agg" and
            // "Sessions" both use the "Sessions" rule. The result is still stored under the
            // original property name.
            string aggname = measurementName.Replace("_agg", string.Empty);
            //get data map
            LocalAggregationMetricsManager.AggregationDataMap agg = null;
            // Properties whose stripped name has no entry in map, whether from the base class or
            // from this class, produce null and are dropped.
            if (map.TryGetValue(aggname, out agg))
            {
                IEnumerable<Object> propsInValues = GetInputForAggregate(measurementName, propsIn);
                // Rules are never called with an empty sequence; no values leads straight to null.
                if (propsInValues.Count() > 0)
                {
                    try
                    {
                        // Any exception from the rule is caught and ignored, so one bad reading
                        // cannot stop the pass. That property simply yields null for this record.
                        return agg.AggRule(propsInValues);
                    }
                    catch
                    {

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Chooses which readings feed a rule. The "&lt;name&gt;_agg" group is preferred, and the
        /// plain "&lt;name&gt;" group is used only when no "_agg" group exists. Example: when both
        /// "Sessions" and "Sessions_agg" are present, the key "Sessions" looks up "Sessions_agg"
        /// first and uses its values. The key "Sessions_agg" looks for "Sessions_agg_agg", fails,
        /// and also uses the "Sessions_agg" values, so both names get the same result.
        /// </summary>
        private static IEnumerable<object> GetInputForAggregate(string aggregationname, Dictionary<string, IEnumerable<PropertyUpdate>> propsIn)
        {
            List<object> result = new List<object>();
            string propertyInputName = $"{aggregationname}_agg";
            // If neither group is found, the returned list is empty and ApplyAggregationRule
            // returns null.
            IEnumerable<PropertyUpdate> propValues = null;

            //extract individual values as _agg or by the plain name
            if (propsIn.TryGetValue(propertyInputName, out propValues) || propsIn.TryGetValue(aggregationname, out propValues))
            {
                // Only the raw Value of each PropertyUpdate is passed on; property names and any
                // other fields are dropped at this point.
                result.AddRange(propValues.Select(pu => pu.Value));
            }
            return result;
        }

        /// <summary>
        /// Finallly, looks up the folders in the local repository and opens a source update transaction
        /// </summary>
        /// <param name="cf"></param>
        /// <returns></returns>
        private void Writeback(Dictionary<string, Dictionary<string, object>> cf)
        {
            //confirm that the folder is in the DB, may have disapeared in the meantime
            foreach (string recordid in cf.Keys)
            {
                // Looks up every aggregated record id in the "Folders" table of recordsDB, one
                // lookup per key in cf.
                paRecord rec = recordsDB.GetRecord("Folders", recordid);
            }
            // After the lookups, a transaction of type SourceUpdates is created on the same
            // records database.
            DBTransaction trans = recordsDB.CreateTransaction(DBTransactionType.SourceUpdates);
        }
        /// <summary>
        /// Returns false only when Template is exactly "coordinator" or "backupcoordinator". The
        /// comparison is ordinal and case-sensitive, so any other value, including null, is
        /// accepted.
        /// </summary>
        private bool filterNodes(ClusterNode cn)
        {
            if (cn.Template != "coordinator" && cn.Template != "backupcoordinator")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Registers a rule under a name that carries no "_agg" suffix, because lookups strip the
        /// suffix before searching map. The second AggregationDataMap argument is null for every
        /// entry added here.
        /// </summary>
        private void AddAnAggregationMap(string prtopname, Func<IEnumerable<Object>, Object> agg)
        {
            if (map.ContainsKey(prtopname))
            {
                // this is just a dev time check. You may remove it if you wish.
                // for this set to work correctly, there should be no such case
                throw new Exception("CentralAggregationMetricsMnager: Coincidence in mapping in LocalAggregationMetricsManager.");
            }
            map.Add(prtopname, new AggregationDataMap(prtopname, null, agg));
        }

      

        /// <summary>
        /// Each name may be registered once in total across this class and the base class; a repeat
        /// makes AddAnAggregationMap throw during construction.
        /// </summary>
        private void InitializePrimeAgAggFunctions()
        {
            AddAnAggregationMap("PageFaultPerSec", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("OnlineMachines", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("DisconnectedComputers", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("ComputerswithGPU", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("ManagedComputerCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("Machines", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("Processes", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("MonitoredProcesses", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("Sessions", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("UserSessions", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AvdMachinesWithRDPShortpathSupportForManagedNetworks", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AvdMachinesWithRDPShortpathSupportForPublicNetworks", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("FsLogixOfficeLogSize", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("FsLogixProfileLogSize", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("LogicalDisksCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("CitrixLicenseServersCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("HostCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("VMCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("VMHostCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("RunningVMCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("HostNICdroppedpackets", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("DatastoreCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("TotalDatastoresCapacity", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("DatastoreFreeSpace", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("DatastoreReadIOPS", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("DatastoreWriteIOPS", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("VMPhysicalMemoryUsed", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("VMActiveMemory", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("VMVirtualDiskReadIOPS", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("VMVirtualDiskWriteIOPS", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("VMVirtualDiskReadsKBps", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("VMVirtualDiskWritesKBps", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("GPUs", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("vGPUs", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("LowStressedGpusCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("MidStressedGpusCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("HighStressedGpusCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("CriticalStressedGpusCount", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdDesktopsAvailable", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdDesktopsDisconnected", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdDesktopsInUse", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdDesktopsNeverRegistered", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdDesktopsPreparing", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdDesktopsUnregistered", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdFailedMachines", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdPercentageofDesktopsAvailable", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdTotalDesktops", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("FolderxdUserSessions", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdUnmanagedComputers", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdUserConnectionFailuresPerHour", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdComputers", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("XDFolderPublishedInstancesInUse", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("XDFolderDesktopInstancesInUse", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("xdPublishedApplications", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("XDFolderPublishedAppsInUse", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("XDFolderInUsePublishedRatio", (values) => { return CentralAggCalc.AggregateSum(values); });
            // These entries pass AggregateSum as a method group instead of through a lambda; the
            // resulting delegate is called with the same values either way.
            AddAnAggregationMap("CVADConnectionFailures15min", new Func<IEnumerable<object>, object>(CentralAggCalc.AggregateSum));
            AddAnAggregationMap("CVADSuccessfulLaunchAttempts5min", new Func<IEnumerable<object>, object>(CentralAggCalc.AggregateSum));
            AddAnAggregationMap("CVADSuccessfulLaunchAttempts15min", new Func<IEnumerable<object>, object>(CentralAggCalc.AggregateSum));
            AddAnAggregationMap("CVADFailedLaunchAttempts5min", new Func<IEnumerable<object>, object>(CentralAggCalc.AggregateSum));
            AddAnAggregationMap("CVADFailedLaunchAttempts15min", new Func<IEnumerable<object>, object>(CentralAggCalc.AggregateSum));
            AddAnAggregationMap("CVADLaunchAttempts5min", new Func<IEnumerable<object>, object>(CentralAggCalc.AggregateSum));
            AddAnAggregationMap("CVADLaunchAttempts15min", new Func<IEnumerable<object>, object>(CentralAggCalc.AggregateSum));
            AddAnAggregationMap("CVADLaunchAttemptsFailureRate5min", new Func<IEnumerable<object>, object>(CentralAggCalc.AggregateSum));
            AddAnAggregationMap("CVADLaunchAttemptsFailureRate15min", new Func<IEnumerable<object>, object>(CentralAggCalc.AggregateSum));

            // A single additional summed metric, registered in the same way as the entries above.
            AddAnAggregationMap("xdDeliveryGroups", (values) => { return CentralAggCalc.AggregateSum(values); });
            
            // Instance, traffic, alarm and cost readings for this group are reduced with
            // AggregateSum, except the two entries that follow them.
            AddAnAggregationMap("AwsRunningInstances", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsStoppedInstances", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderNetworkIn", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderNetworkOut", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderDiskReadOperations", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderDiskWriteOperations", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsAvgCpuUtilzation", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderAlarmInAlarm", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderAlarmsInsuffiecientData", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderAlarmsOk", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsInstancesFailedStatus", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderNumOfUnUtilized", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderDetachedIps", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderDetachedSnapshots", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderDetachedStorage", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderUnUtilizedCost", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderAttachedStorage", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderAttachedSnapshots", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderEc2Cost", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderAttachedIps", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderUpfrontCost", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderTotalCost", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("AwsFolderMontlyCost", (values) => { return CentralAggCalc.AggregateSum(values); });
            // These two are the only registrations in this method that use AggregateMin instead of
            // AggregateSum.
            AddAnAggregationMap("AwsFolderDaysToNextRi", (values) => { return CentralAggCalc.AggregateMin(values); });
            AddAnAggregationMap("AwsFolderDaysToNextRiDate", (values) => { return CentralAggCalc.AggregateMin(values); });

            // Throughput, session and percentage readings for this group are all reduced with
            // AggregateSum.
            AddAnAggregationMap("NetScalerTotalBytesInsec", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerTotalBytesOutsec", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerApplianceswithUnsavedConfig", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerPercentageofLBsUp", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerPercentageofGWsUp", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerTotalHDXSessions", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerTotalLBUsersConnections", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerTotalSSLUsers", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerLBBytesInsec", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerLBBytesOutsec", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerLBTotalHitRate", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerGatewayTotalBytesInsec", (values) => { return CentralAggCalc.AggregateSum(values); });
            AddAnAggregationMap("NetScalerGatewayTotalBytesOutsec", (values) => { return CentralAggCalc.AggregateSum(values); });


            // The last registration. Readings reported under "UnmanagedMonitors" or
            // "UnmanagedMonitors_agg" both reach this rule.
            AddAnAggregationMap("UnmanagedMonitors", (values) => { return CentralAggCalc.AggregateSum(values); });
        }
    }
}
