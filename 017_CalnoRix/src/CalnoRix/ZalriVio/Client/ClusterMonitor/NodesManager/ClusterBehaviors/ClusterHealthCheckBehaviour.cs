/*
 * Reports cluster health-check status on a repeating schedule while this node is the active
 * coordinator. OnStart publishes the health-check service on the local node and creates a disarmed
 * timer. Entering the cluster sets isConnectedAsMaster and reports at once. Each report then arms
 * the timer once for 60 seconds, so reports chain one after another without overlapping. Stopping
 * or exiting clears the flag and disarms the timer under the same lock.
 */
using System;
using log4net;
using System.Threading;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ClusterMonitor.Shared.DataStructure;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors
{
    public class ClusterHealthCheckBehaviour : ClusterBehavior
    {
        private const int reportStatusIntervalInMilSeconds = 60000;
     
        private readonly IHealthCheckManager healthManager;
        private readonly IHealthCheckService healthCheckService;
        private Timer healthCheckStatusTimer;
        private bool isConnectedAsMaster;
        private object isConnectedAsMasterLock = new object();


        private static readonly ILog Logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.HealthCheckBehaviour");

        public ClusterHealthCheckBehaviour(IHealthCheckManager healthManager, IHealthCheckService healthCheckService)
        {
            this.healthManager = healthManager;
            this.healthCheckService =  healthCheckService;
  
        }
  
        protected override eNodePosition GetSupportedBehaviorPositions()
        {
            return eNodePosition.ActiveCoordinator;
        }

        protected override void OnStart()
        {
            try
            {
                // A failure to publish the service is only logged; the timer is still created, so
                // reporting can go ahead.
                InitHealthCheckService(this.cluster);
            }
            catch (Exception ex)
            {
                Logger.Error("Cannot create health check service.", ex);
            }
            // Created disarmed; only ReportHealthCheckStatusAsync arms it.
            healthCheckStatusTimer = new Timer(healthCheckStatusTimer_run, null, Timeout.Infinite, Timeout.Infinite);
        }

        protected override void OnEnterCluster()
        {
            lock (isConnectedAsMasterLock)
            {
                isConnectedAsMaster = true;
            }

            ReportHealthCheckStatusAsync();

        }

        public void InitHealthCheckService(MonitorCluster cluster)
        { 
            IService service = cluster.LocalNode.CreateService<IHealthCheckService>(healthCheckService, "HealthCheckStatus");
        }

        private void ReportHealthCheckStatusAsync()
        {
            // The report itself runs outside the lock, so a report already under way can finish
            // after a disconnect, but it will not arm the timer again.
            healthManager.HealthCheckStatusReportsForClusterPulse();
            lock (isConnectedAsMasterLock)
            {
                if (isConnectedAsMaster)
                {
                    // A one-shot due time with no period: the next tick is scheduled only after
                    // this report has completed.
                    var changed = healthCheckStatusTimer.Change(reportStatusIntervalInMilSeconds, Timeout.Infinite);
                }
            }
        }

        protected override void OnStop()
        {
            DisconnectFromMaster();
        }

        protected override void OnExitCluster()
        {
            DisconnectFromMaster();
        }

        private void DisconnectFromMaster()
        {
            lock (isConnectedAsMasterLock)
            {
                isConnectedAsMaster = false;
                // Because the flag is cleared under the lock, a report that checks it afterwards
                // will not arm the timer again.
                var changed = healthCheckStatusTimer.Change(Timeout.Infinite, Timeout.Infinite);

            }
        }

        protected override string GetBehaviorName()
        {
            return "ClusterHealthCheckBehaviour";
        }

        private void healthCheckStatusTimer_run(object state)
        {
            ReportHealthCheckStatusAsync();
        }
    }
}
