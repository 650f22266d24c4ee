/*
 * Coordinator role handler that overrides neither activation method, so taking the role only sets
 * the base flag and timestamp and returns Assigned.
 */
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using log4net;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
	public class CoordinatorRoleActivationHandler : BaseRoleActivationHandler
	{
		public CoordinatorRoleActivationHandler(IClusterController clusterController, ISystem system)
		{
			this.clusterController = clusterController;
			this.monitorCluster = clusterController.Cluster;
			this.system = system;
		}

		private IClusterController clusterController;

		private MonitorCluster monitorCluster;

		private ISystem system;

		private ILog log = LogManager.GetLogger("ClusterMonitor");
	}
}
