/*
 * Runs on the active coordinator as a watchdog that scans the other cluster nodes on a timer and
 * removes those that have stayed out of the Ready state too long. Entering the cluster starts a
 * repeating job. Each pass first checks coordinator membership through the state machine found
 * during component initialization. For every stale node it then records a diagnostic resource,
 * sets a status on the local node, deletes the node's record from the Coordinator catalog and
 * reports a NodeThrown stats event. Leaving the cluster or stopping aborts the job.
 */
using System;
using System.Linq;
using CalnoRix.Threading.Declarations;
using CalnoRix.Threading.Jobs;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors
{
    public class MonitorNodesStatusBehavior : ClusterBehavior
    {
        /// <summary>
        /// Defaults in seconds: one pass every 3 seconds, and removal once a non-Ready node was
        /// last seen more than 120 seconds ago.
        /// </summary>
        public const int HealthCheckIntervalSeconds = 3;
        public const int NodeRemovalTimeoutSeconds = 120;

        ActionJob mActionJob;
        private IMonitorStateMachine mStateMachine;
        private int mMaxAllowedAttemptsConnClient = 1;
        private int mPeriodInSec = HealthCheckIntervalSeconds;
        private int mNodeRemovalTimeoutSec = NodeRemovalTimeoutSeconds;

        public MonitorNodesStatusBehavior(int periodInSec = HealthCheckIntervalSeconds, int maxAllowedAttemptsConnClient = 1) : base()
        {
            mPeriodInSec = periodInSec;
            mMaxAllowedAttemptsConnClient = maxAllowedAttemptsConnClient;
        }

        protected override eNodePosition GetSupportedBehaviorPositions()
        {
            return eNodePosition.ActiveCoordinator;
        }

        protected override string GetBehaviorName()
        {
            return "NodeWatchdog";
        }

        protected override void OnEnterCluster()
        {
            // The first pass runs one period after entering, not at once, and then repeats every
            // period; with the default of 3, passes run at about 3, 6 and 9 seconds.
            mActionJob = behaviorRunspace.Create(LoopThroughNodes);
            mActionJob.StartIn(TimeSpan.FromSeconds(mPeriodInSec))
                      .RepeatExecution(TimeSpan.FromSeconds(mPeriodInSec));
            mActionJob.Begin();
        }

        protected override void OnStop()
        {
            mActionJob?.Abort(10000);
        }

        protected override bool RegisterStats()
        {
            return true;
        }

        public void LoopThroughNodes()
        {
            // mStateMachine is set in OnInitializeComponents, which must run before the first
            // pass. A pass on a node that does not assert Coordinator membership does nothing and
            // is not counted as an execution.
            if (!mStateMachine.AssertPosition(MembershipType.Coordinator))
                return;

            IncrementExecutions();

            // The local node is skipped, and ToArray takes a snapshot so the deletions below run
            // over a fixed list.
            foreach (var node in cluster.Nodes.GetNodes().Where(x => !(x is LocalClusterNode)).ToArray())
            {
                var monitorNode = new NodeDataAccessor(node.NodeRecord);
                if (monitorNode.Status != eNodeState.Ready)
                {
                    // The test is strictly greater: a non-Ready node last seen 121 seconds ago is
                    // removed, while one seen exactly 120 seconds ago waits for the next pass.
                    // Ready nodes are never removed, whatever their LastSeen.
                    if ((DateTime.UtcNow - monitorNode.LastSeen).TotalSeconds > mNodeRemovalTimeoutSec)
                    {
                        IncrementErrors();
                        cluster.Diagnostics.AddResourceToTable(cluster.LocalNode, monitorNode.Address, "Node", node.ID);
                        cluster.LocalNode.SetResourceStatus(node.ID, $"Removed - LastSeen on {monitorNode.LastSeen}");
                        cluster.DBCatalog["Coordinator"].Delete(monitorNode.GetDirtyData());
                        // The ?. skips reporting when no stats controller is available.
                        StatsController.GetController()?.ReportEvent("NodeThrown", "Coordinator", null,
                            new Tuple<string, object>[]
                            {
                                new Tuple<string, object>("Node", monitorNode.Address),
                                new Tuple<string, object>("LastSeen", monitorNode.LastSeen)
                            });
                    }
                }
            }
        }

        protected override void OnInitializeComponents(IClusterController controller)
        {
            base.OnInitializeComponents(controller);
            mStateMachine = controller.FindComponent<IMonitorStateMachine>(); 
        }

        protected override void OnExitCluster()
        {
            OnStop();
        }
    }
}
