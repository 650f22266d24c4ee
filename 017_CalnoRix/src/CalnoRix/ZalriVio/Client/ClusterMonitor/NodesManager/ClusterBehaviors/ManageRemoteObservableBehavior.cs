/*
 * Polls every remote observable the cluster knows of, on both worker and active coordinator nodes,
 * through a repeating job in the behavior's own runspace. Entering the cluster schedules
 * PullUpdates to start after 3 seconds and repeat every 3 seconds. Stopping or exiting aborts that
 * job, and disposing releases the runspace.
 */
using System;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.Threading.Jobs;
using CalnoRix.Threading;
using log4net;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors
{
    public class ManageRemoteObservableBehavior : ClusterBehavior
    {
        ActionJob observablesJob;

        private ILog Logger = LogManager.GetLogger("ClusterMonitor");

        public ManageRemoteObservableBehavior()
        {
            
        }

        protected override eNodePosition GetSupportedBehaviorPositions()
        {
            return eNodePosition.Worker | eNodePosition.ActiveCoordinator;
        }

        protected override string GetBehaviorName()
        {
            return "RemoveObservables";
        }

        protected override void OnEnterCluster()
        {
            observablesJob = behaviorRunspace.Create(PullUpdates);
            // The job stays suspended while its start delay and repeat interval are set and it is
            // begun, and is resumed only after that.
            observablesJob.Suspend();
            observablesJob
                .StartIn(TimeSpan.FromSeconds(3))
                .RepeatExecution(TimeSpan.FromSeconds(3));
            var job = observablesJob.Begin();
            observablesJob.Resume();
        }

        protected override void InitializeRunspace(IClusterController controller)
        {
            // Jobs run in a dedicated runspace named "ManageRemoteObservables", which OnDisposing
            // disposes.
            Runspace rs = controller.FindComponent<IBehaviorTaskRunspace>().CreateRunspace("ManageRemoteObservables");
            behaviorRunspace = rs;
        }

        protected override bool RegisterStats()
        {
            return true;
        }

       

        public void PullUpdates()
        {
            IncrementExecutions();
            // Each pass counts as one execution; one client's failure is logged and counted as an
            // error, and the loop goes on to the remaining clients.
            foreach (ObservableClient client in cluster.GetRemoteObservables())
            {
                try
                {
                    client.PullUpdates();
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                    IncrementErrors();
                }
            }
        }

        protected override void OnStop()
        {
            observablesJob.Abort(10000);
        }


        protected override void OnDisposing()
        {
            base.OnDisposing();
            behaviorRunspace?.Dispose();
        }

        protected override void OnExitCluster()
        {
            // Exiting reuses OnStop's abort; entering again creates a new job.
            OnStop();
        }
    }
}
