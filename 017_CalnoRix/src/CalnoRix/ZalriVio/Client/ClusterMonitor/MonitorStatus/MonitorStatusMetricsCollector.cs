/*
 * Builds the "MonitorMetrics" table of the "Central Aggregation" records database from the
 * monitors of the local site. Each pass queries every node of the site in parallel for its own
 * "MonitorMetrics" records. It then adds synthetic "Unreachable" records for monitors whose node
 * query threw and for same-site monitors that have no matching node. Every record is stamped with
 * LastSeen and merged into the central table in one commit. The m_UnreachableMonitors dictionary
 * is touched only on the job's own thread, outside the parallel loop, and the table is emptied
 * both at construction and when the job stops.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ConfigurationModels.Models.Folders;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.ConfigurationModels.Models.SystemSettings;
using ZalriVio.ServiceDiscovery.Common.Structs;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.AdditionalActions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Monitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Folders.Converters;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Monitoring.SchemaConverters;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SystemSettings;
using CalnoRix.ZalriVio.Client.Utils;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.DataContracts;
using CalnoRix.ZalriVio.NetworkModels;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorStatus
{
    public class MonitorStatusMetricsCollector : RepetitiveJob
    {
        private readonly ILog m_Logger = LogManager.GetLogger(nameof(MonitorStatusMetricsCollector));
        /// <summary>
        /// Feeds m_AggregationInterval, so GetJobInterval hands the base job a 10-second interval.
        /// </summary>
        private const int MonitorRetryTime = 10; // in seconds
        private IClusterController m_Cluster;
        private TimeSpan m_AggregationInterval;
        private IRecordsDB m_LogRecordsDB;
        private paConsoleEngine m_ConsoleEngine;
        /// <summary>
        /// Keys are monitor ClientIds that had no matching cluster node, mapped to the UTC time
        /// they were first found missing. Entries are dropped when the node reappears or the
        /// monitor leaves the model.
        /// </summary>
        private Dictionary<string,DateTime> m_UnreachableMonitors;
        /// <summary>
        /// Stays null when the local node's SiteId matches no site, and that null is then written
        /// as SiteName on every synthetic record.
        /// </summary>
        private string m_Sitename;

        public MonitorStatusMetricsCollector(IClusterController cluster, paConsoleEngine consoleEngine)
        {
            m_Cluster = cluster;
            m_ConsoleEngine = consoleEngine;
            m_AggregationInterval = TimeSpan.FromSeconds(MonitorRetryTime);
            // The database is resolved through the service director rather than the cluster
            // parameter. It must be assigned before DeleteAll runs below, since DeleteAll reads
            // it.
            m_LogRecordsDB = Services.ServiceDirector.GetService<IClusterController>().Cluster.DBCatalog["Central Aggregation"];
            var siteEntity = ((ISiteMap)new SiteMap(m_Cluster.Cluster.Sites)).GetSiteBySiteId(m_Cluster.Cluster.LocalNode.SiteId);
            if (siteEntity != null)
            {
                m_Sitename = siteEntity.SiteName;
            }

            // Clears rows left over from an earlier run, so the table holds only what this
            // collector merges from now on.
            DeleteAll();

            m_UnreachableMonitors = new Dictionary<string, DateTime>();
        }

        protected override TimeSpan GetJobInterval()
        {
            return m_AggregationInterval;
        }

        protected override void DoJob(CancellationToken token)
        {
            try
            {
                // Reads each node's "Local Aggregation" scheme, while MergRecords writes to the
                // central database with no scheme set.
                var getFoldersStatistics = new ResourceDescriptor("MonitorMetrics", RecordsDBQueryType.Records) { Scheme = "Local Aggregation" };

                var nodes = m_Cluster.Cluster.Nodes.GetNodesForSite().ToArray();
                var fatNodes = new List<ClusterNode>();
                var results = new ConcurrentBag<ZalriVioRecordData[]>();
                // Cancellation is checked only here, so once the node queries start the pass runs
                // to completion.
                if (token.IsCancellationRequested) return;

                // Node queries run concurrently. The ConcurrentBag takes results safely from many
                // threads, but fatNodes is a plain List and so needs the lock below. A node
                // returning null adds nothing, and a node that throws is recorded as failed.
                var queryResults = Parallel.ForEach(nodes, clusterNode =>
                  {
                      try
                      {
                        
                          var localResult = clusterNode.Query(getFoldersStatistics);
                          if (localResult != null)
                          {
                              results.Add(localResult);
                          }
                      }
                      catch (Exception e)
                      {
                          m_Logger.Error("Error querying a single node for MonitorMetrics table", e);
                          lock (fatNodes)
                          {
                              fatNodes.Add(clusterNode);
                          }
                      }
                  });

                // Failed nodes get "Unknown" records without a status call to the monitor service,
                // and they are not added to m_UnreachableMonitors.
                var result = GetInactiveMonitors(fatNodes);
                if (result.Length > 0)
                {
                    results.Add(result);
                }
                // Failed nodes are still in nodes, so this call finds a node for them and adds no
                // second record. For example, if node A threw and monitor B has no node, the
                // output is one record for A from the line above and one for B from here.
                result = GetLocalMonitorData(nodes);
                if (result.Length > 0)
                {
                    results.Add(result);
                }
                // The bag gives no ordering guarantee, so the flattened array holds records in no
                // fixed order.
                var compositedResult = results.SelectMany(x=>x).ToArray();
                // Unreachable and "Unknown" records are stamped too, so their LastSeen is the time
                // of this pass.
                MarkLastSeen(compositedResult);
                MergRecords(compositedResult);
            }
            catch (Exception exception)
            {
                m_Logger.Error("An error occurred while aggregating folder stats from remote nodes", exception);
            }
        }

        /// <summary>
        /// Compares the monitor's ClusterSite with the local node's SiteId case-insensitively; two
        /// nulls also count as a match.
        /// </summary>
        private bool IsMonitorInSameSite(MonitorClientModel monitorClientModel)
        {
            return String.Equals(monitorClientModel.ClusterSite,m_Cluster.Cluster.LocalNode.SiteId, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns records only for same-site monitors whose ClientId equals no node ID (an exact,
        /// case-sensitive match). It also clears the unreachable mark of any monitor whose node is
        /// present again.
        /// </summary>
        private ZalriVioRecordData[] GetLocalMonitorData(ClusterNode[] clusterNodes)
        {
            var records = new List<ZalriVioRecordData>();
            var monitors = m_ConsoleEngine.MonitorClientsComponent.Model.Where(IsMonitorInSameSite).ToList();
            try
            {

                foreach (var monitor in monitors)
                {
                    var monitorId = monitor.ClientId;
                    var clusterNodeWithMonitor = clusterNodes.Where(node => node.ID == monitorId).FirstOrDefault();
                    if (clusterNodeWithMonitor == null)
                    {
                        HandleInaccessibleMonitor(monitor, records);
                    }
                    else if (m_UnreachableMonitors.ContainsKey(monitorId))
                    {
                        m_UnreachableMonitors.Remove(monitorId);
                    }
                }
                // Runs after the loop so that monitors deleted from the model stop being tracked.
                RemoveClosedMonitors(monitors);
                return records.ToArray();
            }
            catch (Exception exception)
            {
                m_Logger.Error("An error occurred while handling not active monitor", exception);
                return records.ToArray();
            }
        }

        /// <summary>
        /// Maps each node whose query threw to the same-site monitor with that ClientId. Nodes with
        /// no such monitor are skipped, so a failed node that hosts no monitor produces no record.
        /// </summary>
        private ZalriVioRecordData[] GetInactiveMonitors(List<ClusterNode> clusterNodes)
        {
            var records = new List<ZalriVioRecordData>();
            var monitors = m_ConsoleEngine.MonitorClientsComponent.Model.Where(IsMonitorInSameSite).ToArray();

            foreach (var clusterNode in clusterNodes)
            {
                var unreachableMonitor = monitors.Where(monitor => monitor.ClientId == clusterNode.ID).FirstOrDefault();
                if (unreachableMonitor == null)
                {
                    continue;
                }
                var record = CreateUnreachableMonitorRecord(unreachableMonitor, "Unknown");
                records.Add(record);
            }

            return records.ToArray();
        }

        /// <summary>
        /// Keeps the first-detection time: a monitor that stays missing across passes keeps its
        /// original entry, yet a fresh record is still produced on each pass.
        /// </summary>
        private void HandleInaccessibleMonitor(MonitorClientModel monitor, List<ZalriVioRecordData> records)
        {
            if (!m_UnreachableMonitors.ContainsKey(monitor.ClientId))
            {
                m_UnreachableMonitors.Add(monitor.ClientId,DateTime.UtcNow);
            }

            var record = CreateUnreachableMonitorRecord(monitor);
            if (record != null)
            {
                records.Add(record);
            }
        }

        /// <summary>
        /// Makes one synchronous service call per inaccessible monitor on each pass. Any exception
        /// from that call falls back to an "Unknown" status, so the method still returns a record.
        /// </summary>
        private ZalriVioRecordData CreateUnreachableMonitorRecord(MonitorClientModel monitorClientModel)
        {
            ZalriVioRecordData record = null;

            try
            {
                var status = GetMonitorStatus(monitorClientModel);
                record = CreateUnreachableMonitorRecord(monitorClientModel, status);
            }
            catch (Exception e)
            {
                record = CreateUnreachableMonitorRecord(monitorClientModel, "Unknown");
                m_Logger.Warn("Monitor is unreachable - Error occurred while querying monitor service status {0}", e);
            }

            return record;
        }

        private string GetMonitorStatus(MonitorClientModel monitorClientModel)
        {
            // The client comes from the local node, because the monitor itself has no reachable
            // node to ask.
            var monitorManagementService = m_Cluster.Cluster.LocalNode.GetOrCreateClient<IMonitorManagementService>("MonitorManagerService", true);
            var requestToMonitor = CreateRequestToMonitor(monitorClientModel.ServrFQDN);
            return monitorManagementService.Proxy.GetMonitorServiceStatus(requestToMonitor);
        }

        private RequestToMonitor CreateRequestToMonitor(string servrFQDN)
        {
            // Each request gets a new GUID as its RequestId, so no two requests share an id.
            var requestId = Guid.NewGuid().ToString();
            var requestToMonitor = new RequestToMonitor
            {
                TargetMonitorFullComputerName = servrFQDN,
                MonitorRequestType = MonitorRequestType.GetMonitorStatus,
                RequestId = requestId
            };
            return requestToMonitor;
        }

        /// <summary>
        /// The record key is the monitor's ClientId within "MonitorMetrics".
        /// </summary>
        private ZalriVioRecordData CreateUnreachableMonitorRecord(MonitorClientModel monitorClientModel, string monitorStatus)
        {
            var record = new ZalriVioRecordData("MonitorMetrics", monitorClientModel.ClientId);

            // Must run before the properties below, because those overwrite some defaults. For
            // example, MonitorFQDN is first set to an empty string here and then replaced with
            // ServrFQDN.
            AddEmptyValues(record);

            //Defaults for unreachable monitor
            record.AddOrUpdateProperty("MonitorServiceStatus", monitorStatus);
            record.AddOrUpdateProperty("MonitorStatus", eMonitorStatus.Unreachable.ToString());

            //Predefined from monitor client model
            record.AddOrUpdateProperty("PublicDNSName", monitorClientModel.PublicDNSName);
            record.AddOrUpdateProperty("SiteID", monitorClientModel.ClusterSite);
            record.AddOrUpdateProperty("sName", monitorClientModel.NetBios);
            record.AddOrUpdateProperty("MonitorFQDN", monitorClientModel.ServrFQDN);
            record.AddOrUpdateProperty("SiteName", m_Sitename);

            return record;
        }


        /// <summary>
        /// Collects the ids to drop first and removes them only afterwards, so the dictionary is
        /// never changed while its keys are being enumerated. For example, with {A, B} tracked and
        /// a model of {A, C}, only B is removed.
        /// </summary>
        private void RemoveClosedMonitors(List<MonitorClientModel> monitors)
        {
            var missingClientIds = new List<string>();
            var checkedKeys = m_UnreachableMonitors.Keys.ForEach(k =>
            {
                var existInModel = false;
                monitors.ForEach(x =>
                {
                    if (x.ClientId == k)
                    {
                        existInModel = true;
                    }
                });
                if (! existInModel)
                {
                    missingClientIds.Add(k);
                }
            });
            missingClientIds.ForEach(x => m_UnreachableMonitors.Remove(x));
            
        }

        /// <summary>
        /// The descriptor names the table only, and the Merge result is committed at once, so each
        /// pass writes in a single commit.
        /// </summary>
        private void MergRecords(IEnumerable<ZalriVioRecordData> records)
        {
            var resourceDescriptor = new ResourceDescriptor("MonitorMetrics", RecordsDBQueryType.Records);
            m_LogRecordsDB.Merge(resourceDescriptor, records).Commit();
        }

        /// <summary>
        /// DateTime.UtcNow is read once per record, so records in the same pass can differ by a few
        /// ticks.
        /// </summary>
        private void MarkLastSeen(IEnumerable<ZalriVioRecordData> records)
        {
            foreach (var record in records)
            {
                record.AddOrUpdateProperty("LastSeen", DateTime.UtcNow);
            }
        }

        /// <summary>
        /// Loads every row of the table and deletes them in one batch, which leaves an empty table.
        /// </summary>
        private void DeleteAll()
        {
            var allRecords = m_LogRecordsDB.GetTableRecords("MonitorMetrics");
            m_LogRecordsDB.DeleteBatch(allRecords.Values);
        }

        /// <summary>
        /// Gives every synthetic record a value for each listed metric. Numeric fields get
        /// PerfData.NA, text fields get an empty string and MonitorStartTime gets
        /// DateTime.MinValue.
        /// </summary>
        private void AddEmptyValues(ZalriVioRecordData record)
        {
            //Add default values
            record.AddOrUpdateProperty("MonitorStartTime", DateTime.MinValue);
            record.AddOrUpdateProperty("ConnectedInboundAgents", PerfData.NA);
            record.AddOrUpdateProperty("ConnectedOutboundAgents", PerfData.NA);
            record.AddOrUpdateProperty("ConnectedOutboundExtensions", PerfData.NA);
            record.AddOrUpdateProperty("ConnectedClouds", PerfData.NA);
            record.AddOrUpdateProperty("ConnectedEUCSites", PerfData.NA);
            record.AddOrUpdateProperty("ConnectedHypervisors", PerfData.NA);
            record.AddOrUpdateProperty("ConnectedNetScalers", PerfData.NA);
            record.AddOrUpdateProperty("ConnectedResources", PerfData.NA);
            record.AddOrUpdateProperty("ConnectedToConfiguration", PerfData.NA);
            record.AddOrUpdateProperty("UploaderConnected", PerfData.NA);
            record.AddOrUpdateProperty("DataCollectionInterval", PerfData.NA);
            record.AddOrUpdateProperty("AverageDataCollectionInterval", PerfData.NA);
            record.AddOrUpdateProperty("MaxDataCollectionInterval", PerfData.NA);
            record.AddOrUpdateProperty("MonitorTemplate", string.Empty);
            record.AddOrUpdateProperty("Capacity", PerfData.NA);
            record.AddOrUpdateProperty("CapacityUsage", PerfData.NA);
            record.AddOrUpdateProperty("WeightUsageInbound", PerfData.NA);
            record.AddOrUpdateProperty("WeightUsageOutbound", PerfData.NA);
            record.AddOrUpdateProperty("MemoryUsage", PerfData.NA);
            record.AddOrUpdateProperty("MonitorRoles", string.Empty);
            record.AddOrUpdateProperty("MonitorErrors", string.Empty);
            record.AddOrUpdateProperty("ActionsQueueSize", PerfData.NA);
            record.AddOrUpdateProperty("ClusterMembershipState", string.Empty);
            record.AddOrUpdateProperty("IsAlignedWithMaster", PerfData.NA);
            record.AddOrUpdateProperty("MonitorCPU", PerfData.NA);
            record.AddOrUpdateProperty("MonitorHealth", PerfData.NA);
            record.AddOrUpdateProperty("AutomatedActionsHealth", string.Empty);
            record.AddOrUpdateProperty("IsConfigurationServiceAccessible", PerfData.NA);
            record.AddOrUpdateProperty("IsInMaintananceMode", PerfData.NA);
            record.AddOrUpdateProperty("IsAgentInstalled", PerfData.NA);
            record.AddOrUpdateProperty("MonitorProcessPrivateUsage", PerfData.NA);
            record.AddOrUpdateProperty("MonitorProcessWorkingSetSize", PerfData.NA);
            record.AddOrUpdateProperty("OutboundConnectionErrors", PerfData.NA);
            record.AddOrUpdateProperty("MonitorFQDN", string.Empty);
            record.AddOrUpdateProperty("MonitorCPUSpeed", PerfData.NA);
            record.AddOrUpdateProperty("MonitorCPUCores", PerfData.NA);
            record.AddOrUpdateProperty("MonitorPhysicalMemory", PerfData.NA);
            record.AddOrUpdateProperty("LastCredentialsFetch", PerfData.NA);
        }

        /// <summary>
        /// Lets the base class stop first, then empties the table so no rows outlive the collector.
        /// </summary>
        protected override void OnStopping()
        {
            base.OnStopping();
            DeleteAll();
        }
    }
}
