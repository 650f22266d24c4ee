using System;
using System.Threading;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Threading;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;

using ZalriVio.ClusterMonitor.Shared.DataStructure;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Base for cluster behaviours. It keeps execution and failure counters in a stat model, which
    /// is published only when RegisterStats returns true.
    /// </summary>
    public abstract class ClusterBehavior : IClusterBehavior
    {
        /// <summary>
        /// All cluster behaviours run in a background thread and hook on events to trigger actions.
        /// </summary>
        protected Runspace behaviorRunspace;
        protected MonitorCluster cluster;
        protected IStatsController diagnostics;
        protected BehaviorStat stat;
        private DateTime lastExecution;

        /// <summary>
        /// Default Constructor for the cluster behavior.
        /// Sets default behaviour 
        /// </summary>
        public ClusterBehavior()
        {
            // This runs inside the base constructor, so overrides of
            // GetSupportedBehaviorPositions, GetBehaviorName and RegisterStats execute before the
            // derived constructor body. They must not depend on derived fields.
            diagnostics = CalnoRix.ZalriVio.Stats.StatsController.GetController();
            BehaviourPosition = GetSupportedBehaviorPositions();
            InitializeStats(GetBehaviorName());
        }

        private void InitializeStats(String behaviorName)
        {
            // The "interval" key is formatted with "#.##", so 3.456 seconds shows as "3.46".
            var model = new ModelBuilder<BehaviorStat>().Module("bahaviors").Name(behaviorName)
                    .AppendKeyValue<string>("interval", (m) => m.SecondsFromLastExecution.ToString("#.##"))
                    .AppendKeyValue<string>("max", (m) => m.MaxInterval.Sample())
                    .AppendKeyValue<int>("total", (m) => m.ExecutionCount)
                    .AppendKeyValue<int>("errors", (m) => m.Failures)
                    .BuildStatModel();

            if (RegisterStats())
            {
                diagnostics?.AddStat(model);
            }

            // The stat object is kept even when it is not registered, so the counters are always
            // updated.
            stat = model.State;
        }

        /// <summary>
        /// Off by default. Derived behaviours opt in to publishing their stats.
        /// </summary>
        protected virtual bool RegisterStats()
        {
            return false;
        }

        protected void IncrementExecutions()
        {
            // The count is incremented atomically, but the interval fields and lastExecution are
            // written without synchronization.
            var executions = Interlocked.Increment(ref stat.ExecutionCount);
            var now = DateTime.UtcNow;

            // The first run has no previous time to compare against. Intervals are recorded only
            // from the second run on, so a run 5 seconds after the previous one records 5.
            if (executions > 1)
            {
                stat.SecondsFromLastExecution = now.Subtract(lastExecution).TotalSeconds;
                stat.MaxInterval.Append(stat.SecondsFromLastExecution);
            }

            lastExecution = now;
        }

        protected void IncrementErrors()
        {
            Interlocked.Increment(ref stat.Failures);
        }
        protected virtual String GetBehaviorName()
        {
            return "Gereral";
        }

        protected abstract eNodePosition GetSupportedBehaviorPositions();

        /// <summary>
        /// Gets whether the behavior should only be executed on a leader node or on any managing node in cluster
        /// </summary>
        public eNodePosition BehaviourPosition { get; protected set; }

        public bool isStarted { get; set; }

        /// <summary>
        /// Start the behavior. Arms the engaged trigger execution logic.
        /// </summary>
        public void Start()
        {
            OnStart();
        }

        /// <summary>
        /// Stop the behavior.
        /// </summary>
        public void Stop()
        {
            OnStop();
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        /// <summary>
        /// Order matters: the cluster and the runspace are set before OnInitializeComponents, so
        /// overrides can use both.
        /// </summary>
        void IClusterBehavior.InitializeComponents(IClusterController controller)
        {
            cluster = controller.Cluster;

            InitializeRunspace(controller);

            OnInitializeComponents(controller);
        }

        /// <summary>
        /// Intializes all dependant components.
        /// Controller will be persisted until property change notification should be stopped.
        /// </summary>
        /// <param name="controller">The cluster controller.</param>
        protected virtual void OnInitializeComponents(IClusterController controller)
        {
        }

        /// <summary>
        /// Internal initialization method called before intializing the components.
        /// </summary>
        /// <param name="controller">The cluster controller.</param>
        protected virtual void InitializeRunspace(IClusterController controller)
        {
            behaviorRunspace = controller.Behaviors.BehaviorsRunspace;
        }

        public void Dispose()
        {
            OnDisposing();
        }

        protected virtual void OnDisposing()
        {
        }

        private bool exited = false;

        /// <summary>
        /// Signal the behaviors that the node has exit the cluster.
        /// </summary>
        public void ExitCluster()
        {
            if (!exited)
            {
                return;
            }

            exited = false;

            OnExitCluster();
        }

        /// <summary>
        /// Signal the behavior that node has entered cluster.
        /// </summary>
        public void EnterCluster()
        {
            if (exited)
            {
                return;
            }

            exited = true;

            OnEnterCluster();
        }

        protected abstract void OnExitCluster();

        protected virtual void OnEnterCluster()
        {
            // By default, entering the cluster starts the behaviour again through OnStart.
            OnStart();
        }
    }

    /// <summary>
    /// Public fields are required because they are passed by ref to Interlocked.
    /// </summary>
    public class BehaviorStat
    {
        public double SecondsFromLastExecution;
        public int ExecutionCount;
        public int Failures;
        public MaxCounter MaxInterval = new MaxCounter();
    }
}
