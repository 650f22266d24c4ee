/*
 * Moves partitions off overloaded nodes onto other nodes of the same site, but only on the
 * coordinator and only while outbound agent communication is off. Tick checks the settings, the
 * configured interval and a running flag, then calls RunPass. RunPass builds a load view per site,
 * marks each node's load state, collects movable partitions from the overloaded nodes, asks the
 * planner for moves, runs them through the host and reports the outcome. Tick reads and writes
 * m_lastRunUtc and m_runningFlag on every call. RebalanceResult holds the tally for one dispatch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using log4net;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Stats;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Holds no node or partition state between passes; each pass rebuilds its view from partition
    /// storage and the cluster.
    /// </summary>
    public class InboundRebalancer
    {
        #region === Private Fields ===

        private readonly MonitorCluster        m_cluster;
        private readonly PartitionStorage      m_partitionStorage;
        private readonly IRecordsDB            m_coordinator;
        private readonly IRebalanceHost        m_host;
        private readonly IAgentSettingsComponent    m_agentSettings;
        private readonly IAdvancedSettingsComponent m_advancedSettings;
        private readonly IIndependentSitesHelper    m_independentSitesHelper;
        private readonly RebalanceReporter          m_audit;
        /// <summary>
        /// Start of the interval countdown; set at construction, by Reset, and just before each
        /// pass.
        /// </summary>
        private DateTime                       m_lastRunUtc;
        /// <summary>
        /// Zero when idle and one while a pass runs; it is changed only through Interlocked calls
        /// in Tick.
        /// </summary>
        private int                            m_runningFlag;
        private readonly ILog                  m_log = LogManager.GetLogger("InboundRebalancer");

        #endregion

        #region === Public Fields ===

        public static readonly TimeSpan TickInterval = TimeSpan.FromMinutes(5);

        #endregion

        #region === Constructors & Destructors ===

        public InboundRebalancer(MonitorCluster             cluster,
                                 PartitionStorage           partitionStorage,
                                 IRebalanceHost             host,
                                 IAgentSettingsComponent    agentSettingsComponent,
                                 IAdvancedSettingsComponent advancedSettingsComponent,
                                 IIndependentSitesHelper    independentSitesHelper,
                                 IStatsController           statsController)
        {
            // Only cluster, partition storage and host are required; the three settings and site
            // helpers may be null and are null-checked where they are used.
            m_cluster                = cluster ?? throw new ArgumentNullException(nameof(cluster));
            m_partitionStorage       = partitionStorage ?? throw new ArgumentNullException(nameof(partitionStorage));
            m_host                   = host ?? throw new ArgumentNullException(nameof(host));
            m_agentSettings          = agentSettingsComponent;
            m_advancedSettings       = advancedSettingsComponent;
            m_independentSitesHelper = independentSitesHelper;
            // The coordinator records database is looked up once, under the "Coordinator" key, and
            // CollectMovablePartitions uses it to find each node's partitions.
            m_coordinator            = cluster.DBCatalog["Coordinator"];
            m_audit                  = new RebalanceReporter(m_log, cluster, statsController);
            // Starting the countdown here means the first pass can only run one full interval
            // after construction.
            m_lastRunUtc             = DateTime.UtcNow;
        }

        #endregion

        #region === Public Methods ===

        // Each pass builds a fresh per-site view, plans with the shared planner, and dispatches
        // the moves through the host.
        public void Tick(object state)
        {
            try
            {
                // On a non-coordinator node the tick returns before reading settings, so no skip
                // notice or failure is reported there.
                if (!m_host.IsCoordinator())
                    return;

                InboundRebalanceSettingsModel settings = m_advancedSettings?.Object?.InboundRebalance
                                                       ?? new InboundRebalanceSettingsModel(0, 0.8f, 0.5f);
                // An interval of zero or less turns inbound rebalancing off without any report;
                // the fallback settings model is used when no advanced settings are available.
                if (settings.IntervalInMin <= 0)
                    return;

                // Thresholds are sanitized once per tick and the same values are used for
                // classification, planning and reporting.
                RebalanceThresholds thresholds = RebalanceThresholds.Sanitize(settings);

                AgentSettingsModel agentSettings = m_agentSettings?.AgentSettings;
                if (agentSettings == null)
                    return;

                // Inbound rebalancing only runs while outbound agent communication is disabled.
                if (agentSettings.EnableOutboundCommunication)
                {
                    // A skip is reported on every tick while outbound communication is on.
                    // ResetSkipNotice below clears that notice as soon as a tick finds it off
                    // again.
                    m_audit.ReportSkipped(settings.IntervalInMin);
                    return;
                }

                m_audit.ResetSkipNotice();

                DateTime now = DateTime.UtcNow;
                // Example: with an interval of 15 minutes, a tick 10 minutes after the last pass
                // returns here, and the first tick at or after 15 minutes goes on.
                if (now - m_lastRunUtc < TimeSpan.FromMinutes(settings.IntervalInMin))
                    return;

                // Re-entrancy guard: skip a tick if the previous pass is still going.
                if (Interlocked.CompareExchange(ref m_runningFlag, 1, 0) != 0)
                {
                    m_log.Debug("event_name=InboundRebalanceSkipped reason=AlreadyRunning");
                    return;
                }

                try
                {
                    // The timestamp is taken before the pass, so a pass that throws still waits a
                    // full interval before it is retried.
                    m_lastRunUtc = now;
                    RunPass(settings.IntervalInMin, thresholds);
                }
                finally
                {
                    // Clearing the flag in finally keeps an exception in RunPass from blocking
                    // every later pass.
                    Interlocked.Exchange(ref m_runningFlag, 0);
                }
            }
            catch (Exception ex)
            {
                // Every exception from the checks or the pass is caught here, so Tick itself never
                // throws to its caller; the failure is both logged and reported.
                m_log.Error("Inbound rebalancing pass failed.", ex);
                m_audit.ReportFailure("InboundRebalanceFailed", ex);
            }
        }

        /// <summary>
        /// Clears the skip notice and restarts the countdown, so the next pass waits a full
        /// interval from this call.
        /// </summary>
        public void Reset()
        {
            m_audit.ResetSkipNotice();
            m_lastRunUtc = DateTime.UtcNow;
        }

        /// <summary>
        /// Sites are handled one after another and independently. The planner only ever sees one
        /// site's nodes, so moves never cross sites.
        /// </summary>
        private void RunPass(int intervalMin, RebalanceThresholds thresholds)
        {
            foreach (KeyValuePair<string, List<NodeLoad>> siteEntry in BuildNodesBySite())
            {
                // The timing covers classification, candidate collection, planning and dispatch
                // for this site only.
                Stopwatch sw = Stopwatch.StartNew();

                // Classify overload against the current thresholds.
                foreach (NodeLoad node in siteEntry.Value)
                    node.State = InboundRebalancePlanner.ClassifyByLoad(node, thresholds);

                // This must follow the classification loop, because collection keeps only nodes
                // whose State was just set to Overloaded.
                List<MovablePartition> candidates = CollectMovablePartitions(siteEntry.Value);

                RebalancePlan plan = InboundRebalancePlanner.Plan(new RebalanceInput
                {
                    Nodes             = siteEntry.Value,
                    MovablePartitions = candidates,
                    Thresholds        = thresholds
                });

                RebalanceResult dispatch = DispatchMoves(plan);

                sw.Stop();
                // The report is written once per site, even when the plan holds no moves.
                m_audit.ReportRebalance(siteEntry.Key, intervalMin, thresholds, plan, dispatch, sw.ElapsedMilliseconds);
            }
        }

        #endregion

        #region === Private Methods ===

        // Per-site load view of the registered nodes that are Ready, not in maintenance and have
        // capacity. In independent-site mode only the current site is included.
        private Dictionary<string, List<NodeLoad>> BuildNodesBySite()
        {
            // A null site id means no site filter, so in normal mode every site gets its own
            // group.
            string siteId = m_independentSitesHelper != null && m_independentSitesHelper.IsIndependentSiteMode
                                ? m_independentSitesHelper.CurrentSiteId
                                : null;

            // Registered node ids the cluster does not know are dropped. Remaining nodes need
            // positive capacity, Ready status and no maintenance mode. Grouping and dictionary
            // keys ignore case, so "East" and "east" form one site. A site with no eligible node
            // gets no entry and so no report.
            return m_partitionStorage.GetRegisteredNodes()
                            .Select(nodeId => m_cluster.GetNode(nodeId))
                            .Where(node => node != null)
                            .Select(node => new NodeDataAccessor(node.NodeRecord))
                            .Where(node => node.Capacity > 0 && node.Status == eNodeState.Ready && !node.IsInMaintananceMode)
                            .Where(node => siteId == null ||
                                           string.Equals(node.SiteId, siteId, StringComparison.OrdinalIgnoreCase))
                            .GroupBy(node => node.SiteId, StringComparer.OrdinalIgnoreCase)
                            .ToDictionary(group => group.Key,
                                         group => group.Select(node => new NodeLoad
                                         {
                                             NodeId       = node.Id,
                                             Name         = node.Name,
                                             Capacity     = node.Capacity,
                                             CurrentUsage = node.CurrentUsage
                                         }).ToList(), StringComparer.OrdinalIgnoreCase);
        }

        // Allocated partitions on overloaded nodes, with the per-partition weight + record count
        // already populated for the planner.
        private List<MovablePartition> CollectMovablePartitions(IEnumerable<NodeLoad> nodes)
        {
            List<MovablePartition> result = new List<MovablePartition>();

            // Only nodes classified Overloaded supply candidates; partitions on other nodes are
            // never offered to the planner.
            foreach (NodeLoad node in nodes.Where(node => node.State == NodeLoadState.Overloaded))
            {
                // Partition records are matched on the NodeObjectGuid property equal to this
                // node's id.
                foreach (PartitionDataAccessor partitionEntry in m_coordinator
                    .QueryRecordsByPropertyValue("Partition", "NodeObjectGuid", node.NodeId)
                    .Select(entry => new PartitionDataAccessor(entry)))
                {
                    // Partitions that are not Allocated, or whose weight is zero or negative, are
                    // skipped before their content is read.
                    if (partitionEntry.Status != PartitionStatus.Allocated || partitionEntry.Weight <= 0)
                        continue;

                    int  recordCount  = 0;
                    bool hasExtension = false;

                    // The whole content is enumerated to get the record count, even once an
                    // extension item has been seen.
                    foreach (paRecord partitionRecord in m_partitionStorage.GetPartitionContent(partitionEntry.PartitionId))
                    {
                        recordCount++;
                        hasExtension = hasExtension || partitionRecord.GetPropertyData<eItemType>("ItemType").IsExtension();
                    }

                    if (recordCount == 0 || hasExtension) // Never move an empty partition or one that holds an extension.
                        continue;

                    // NodeId records the overloaded source node the partition would move from.
                    result.Add(new MovablePartition
                    {
                        PartitionId = partitionEntry.PartitionId,
                        NodeId      = node.NodeId,
                        Weight      = partitionEntry.Weight,
                        RecordCount = recordCount
                    });
                }
            }

            return result;
        }

        private RebalanceResult DispatchMoves(RebalancePlan plan)
        {
            RebalanceResult result = new RebalanceResult();

            foreach (PlannedMove move in plan.Moves)
            {
                // Moves run in the order the plan lists them, and each one is logged before it is
                // tried.
                m_log.DebugFormat("event_name=InboundRebalanceBeforeMove partition={0} weight={1} sourceNodeLoad={2} targetNodeLoad={3} from={4} to={5}",
                                  move.PartitionId, move.Weight, move.FromNode.Actualusage, move.ToNode.Actualusage, move.FromNode.NodeId, move.ToNode.NodeId);

                // A failed move leaves both nodes' usage unchanged, so later moves still see the
                // original loads.
                if (m_host.TryMovePartition(move.PartitionId, move.FromNode.NodeId, move.ToNode.NodeId, out string error))
                {
                    // Refresh the in-memory view so the next move in the same plan respects the
                    // updated target load.
                    move.FromNode.Actualusage -= move.Weight;
                    // Example: a move of weight 3 from a node at 10 to one at 4 leaves them at 7
                    // and 7 before the next move is logged or tried.
                    move.ToNode.Actualusage   += move.Weight;
                    result.Executed.Add(move);

                    m_log.DebugFormat("event_name=InboundRebalanceAfterMove partition={0} weight={1} sourceNodeLoad={2} targetNodeLoad={3} from={4} to={5}",
                                      move.PartitionId, move.Weight, move.FromNode.Actualusage, move.ToNode.Actualusage, move.FromNode.NodeId, move.ToNode.NodeId);
                }
                else
                {
                    m_log.WarnFormat("event_name=InboundRebalanceMoveFailed partition={0} weight={1} source={2} target={3} error=\"{4}\"",
                                     move.PartitionId, move.Weight, move.FromNode.NodeId, move.ToNode.NodeId, error);
                    // A failure entry records the partition, the target node and the error text,
                    // but not the source node.
                    result.Failed.Add(new PartitionMoveResult { PartitionId = move.PartitionId, To = move.ToNode.NodeId, Error = error });
                }
            }

            // The total is computed once, after the last move, and counts executed moves only.
            result.ComputeTotalWeight();
            return result;
        }

        #endregion
    }
}

namespace FolderTreeSync
{
    // Per-pass move-dispatch tally: executed moves, failed moves and the total weight moved.
    internal class RebalanceResult
    {
        /// <summary>
        /// Stays zero until ComputeTotalWeight is called.
        /// </summary>
        private float m_weightMoved;
        private readonly List<PlannedMove>          m_executed = new List<PlannedMove>();
        private readonly List<PartitionMoveResult>  m_failed   = new List<PartitionMoveResult>();

        /// <summary>
        /// The lists are exposed directly, and DispatchMoves adds to them through these properties.
        /// </summary>
        public List<PlannedMove>         Executed => m_executed;
        public List<PartitionMoveResult> Failed   => m_failed;
        public float                     TotalWeight => m_weightMoved;

        // Sum of successfully-executed move weights.
        public void ComputeTotalWeight()
        {
            // The sum is recomputed from scratch, so calling it twice does not double it; for
            // example, executed weights 2.5 and 1.5 give 4 whatever failed.
            m_weightMoved = Executed.Sum(move => move.Weight);
        }
    }
}
