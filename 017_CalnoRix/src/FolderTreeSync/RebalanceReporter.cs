/*
 * Builds the record of each rebalance cycle for one site: a log line of name=value pairs and, when
 * a stats controller is present, a tagged event under one event name and component.
 * ReportRebalance counts overloaded and underloaded nodes from the plan, logs them with the
 * thresholds and the plan and result figures, then sends the same figures as tags, adding the site
 * name and JSON of the nodes and failed moves. ReportSkipped reports a skip once and then stays
 * silent until ResetSkipNotice clears its flag. ReportFailure forwards an exception as an error.
 * All events go through ReportEvent, which does nothing when stats is null.
 */
using System;
using System.Linq;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Stats;

namespace FolderTreeSync
{
    /// <summary>
    /// Logs one line per site per rebalance cycle: why the cycle ran, how loaded each talking node
    /// is, and what it did (plain text, then structured name=value pairs).
    /// grep path: event_name=InboundRebalance
    ///
    /// Also reports each cycle and each skip as an event through CalnoRix ZalriVio.Stats, and each
    /// failed cycle as an error.
    /// </summary>
    internal class RebalanceReporter
    {
        /// <summary>
        /// Used both as event_name in the log line and as the name of every stats event, so one
        /// name finds the cycle in logs and in stats.
        /// </summary>
        internal const string RebalanceEventName = "InboundRebalance";
        internal const string ComponentName = "PartitionManager";

        private readonly ILog _log;
        private readonly MonitorCluster _clusters;
        private readonly IStatsController _stats;
        /// <summary>
        /// Set once a skip has been reported. While it is true, ReportSkipped writes nothing. Only
        /// ResetSkipNotice clears it.
        /// </summary>
        private bool _skipped;

        public RebalanceReporter(ILog log, MonitorCluster clusters, IStatsController stats)
        {
            _log = log;
            _clusters = clusters;
            _stats = stats;
        }

        /// <summary>
        /// Clears the skip marker, so the next skipped cycle is reported again.
        /// </summary>
        public void ResetSkipNotice()
        {
            _skipped = false;
        }


        public void ReportSkipped(int rebalanceIntervalMin)
        {
            // Reports only the first of a run of skips. For example, three skipped cycles in a row
            // give one log line and one event, unless ResetSkipNotice is called between them.
            if (_skipped)
                return;

            _log.Info($"event_name=InboundRebalanceSkipped reason=OutboundEnabled intervalMin={rebalanceIntervalMin} - rebalancing is configured but only runs while outbound communication is disabled");

            //A skip is expected behaviour, not a problem, so it is reported as an event.
            ReportEvent(
                    Tuple.Create<string, object>("outcome", "Skipped"),
                    Tuple.Create<string, object>("reason", "OutboundEnabled"),
                    Tuple.Create<string, object>("interval_min", rebalanceIntervalMin)
            );
            _skipped = true;
        }


        public void ReportRebalance(string siteId, int intervalMin, RebalanceThresholds thresholds, RebalancePlan plan, RebalanceResult applied, long durationMs)
        {
            // Counted once and reused in both the log line and the tags, so the two outputs agree.
            // Each count walks plan.Nodes once.
            var overloaded = plan.Nodes.Count(x => x.State == NodeLoadState.Overloaded);
            var underloaded = plan.Nodes.Count(x => x.State == NodeLoadState.Underloaded);

            // The N1 format gives one decimal with group separators in the current culture. For
            // example, a weight of 1234.56 logs as 1,234.6 under en-US.
            _log.Info(
                $"event_name={RebalanceEventName} site={siteId} outcome={plan.Status} nodes={plan.Nodes.Count} " +
                $"overloaded={overloaded} underloaded={underloaded} upperThreshold={thresholds.UpperThreshold} lowerThreshold={thresholds.LowerThreshold} " +
                $"fillRatio={thresholds.UpperThreshold} weightToMove={plan.WeightToMove:N1} absorbableWeight={plan.TotalAbsorbableWeight:N1} " +
                $"planned={plan.Moves.Count} moved={applied.Executed.Count} weightMoved={applied.TotalWeight:N1} failed={applied.Failed.Count} " +
                $"shortfall={plan.RemainingOverloadWeight:N1} durationMs={durationMs}");

            // Unlike the log line, the tags carry raw numbers, the site name looked up by id, and
            // JSON strings for the nodes and failed moves. Each node's load ratio comes from
            // InboundRebalancePlanner.CurrentLoadRatio.
            ReportEvent(
                    Tuple.Create<string, object>("site_id", siteId),
                    Tuple.Create<string, object>("site_name", GetSiteNameById(siteId)),
                    Tuple.Create<string, object>("outcome", plan.Status.ToString()),
                    Tuple.Create<string, object>("interval_min", intervalMin),
                    Tuple.Create<string, object>("upper_threshold", thresholds.UpperThreshold),
                    Tuple.Create<string, object>("lower_threshold", thresholds.LowerThreshold),
                    //The threshold above which a node is counted overloaded - same value UpperThreshold carries today.
                    Tuple.Create<string, object>("fill_ratio", thresholds.UpperThreshold),
                    Tuple.Create<string, object>("nodes", JsonConvert.SerializeObject(plan.Nodes.Select(x => new { x.NodeId, x.Name, x.Capacity, x.CurrentUsage, load = InboundRebalancePlanner.CurrentLoadRatio(x), state = x.State.ToString() }))),
                    Tuple.Create<string, object>("nodes_overloaded", overloaded),
                    Tuple.Create<string, object>("nodes_underloaded", underloaded),
                    Tuple.Create<string, object>("weight_to_move", plan.WeightToMove),
                    Tuple.Create<string, object>("absorbable_weight", plan.TotalAbsorbableWeight),
                    Tuple.Create<string, object>("weight_planned", plan.PlannedMoveWeight),
                    Tuple.Create<string, object>("weight_moved", applied.TotalWeight),
                    Tuple.Create<string, object>("shortfall", plan.RemainingOverloadWeight),
                    Tuple.Create<string, object>("moves_planed", plan.Moves.Count),
                    Tuple.Create<string, object>("failed_moves", JsonConvert.SerializeObject(applied.Failed)),
                    Tuple.Create<string, object>("duration_ms", durationMs)
                );
        }


        public void ReportFailure(string siteId, Exception exception)
        {
            // With no stats controller, the failure is dropped, and nothing is logged here.
            _stats?.ReportError(siteId, ComponentName, null, exception);
        }


        private void ReportEvent(params Tuple<string, object>[] tags)
        {
            // Stats reporting is optional. Without a controller, only the log lines are produced.
            if (_stats == null)
                return;

            _stats.ReportEvent(RebalanceEventName, ComponentName, null, tags);
        }


        private string GetSiteNameById(string siteId)
        {
            var sites = _clusters.Sites;
            // Returns an empty string rather than null, so the site_name tag always has a string
            // value.
            if (sites == null || siteId == null)
                return string.Empty;

            // Matches the site id by ordinal comparison, ignoring case, and the first match wins.
            // An unknown id, or a matched site with a null name, gives an empty string.
            return sites.FirstOrDefault(x => string.Equals(siteId, x.SiteId, StringComparison.OrdinalIgnoreCase))?.SiteName ?? string.Empty;
        }
    }
}
