using ZalriVio.ConfigurationModels.Models.MonitorClients;
using System;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Interfaces;
using ZalriVio.ClusterMonitor;
namespace CalnoRix.ZalriVio.Client.MasterService
{
    public class DebugMasterListener : ClusterMonitor.ClusterBehavior
    {
        private IClusterController _clusterController;
        private string _masterAddress;
        public DebugMasterListener(string coordinatorAddress, IClusterController controller)
        {
            _clusterController = controller;
            _masterAddress = coordinatorAddress;
            _clusterController.Started += onControllerStarted;
        }

        void onControllerStarted(object sender, EventArgs e)
        {
            // nothing
        }

        protected override eNodePosition GetSupportedBehaviorPositions()
        {
            return eNodePosition.Worker | eNodePosition.ActiveCoordinator | eNodePosition.Standalone;
        }

        protected override string GetBehaviorName()
        {
            return "MasterToLeaderMock";
        }

        protected override void OnStart()
        {
            // Only the inherited started flag is set; no master events are subscribed.
            isStarted = true;
            // nothing
        }

        protected override void OnStop()
        {
            // nothing
        }

        protected override void OnExitCluster()
        {
        }
    }
}
