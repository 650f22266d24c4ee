/*
 * Turns full state replication on when this node takes the backup coordinator role and off when
 * the role is removed. The base class records the active flag and timestamp first; the replication
 * manager is then looked up from the cluster controller on every call rather than cached.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Schema;
using log4net;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
	public class BackupCoordinatorRoleActivationHandler : BaseRoleActivationHandler
	{
		public BackupCoordinatorRoleActivationHandler(IClusterController clusterController, ISystem system)
		{
			this.clusterController = clusterController;
			this.monitorCluster = clusterController.Cluster;
			// Collects the name of each table in the "Cluster" catalog's schema provider into
			// dataTables.
			foreach (ZalriVioTableSchema schema in this.monitorCluster.DBCatalog["Cluster"].schemaProvider.Tables)
			{
				this.dataTables.Add(schema.Name);
			}
			this.system = system;
		}

		public override eRoleStatus ActivateRole(Guid roleAssignmentId)
		{
			// The base sets IsActive and UpdateTime, but its Assigned status is replaced by
			// Accepted once replication is enabled.
			eRoleStatus roleStatus = base.ActivateRole(roleAssignmentId);
			this.log.Info("Activation BackupCoordinator Role");
			this.clusterController.FindComponent<IStateReplicationManager>().EnableFullReplication();
			return eRoleStatus.Accepted;
		}

		public override eRoleStatus DeActivateRole(Guid roleAssignmentId)
		{
			// IsActive is cleared before replication is disabled, so a failure in
			// DisableFullReplication still leaves the role marked inactive.
			eRoleStatus roleStatus = base.DeActivateRole(roleAssignmentId);
			this.clusterController.FindComponent<IStateReplicationManager>().DisableFullReplication();
			return eRoleStatus.Removed;
		}

		private IClusterController clusterController;

		private MonitorCluster monitorCluster;

		private BlockingCollection<RemoteDBBinder> synchronizedBinders = new BlockingCollection<RemoteDBBinder>();

		private ISystem system;

		private ILog log = LogManager.GetLogger("ClusterMonitor");

		private IList<string> dataTables = new List<string>();
	}
}
