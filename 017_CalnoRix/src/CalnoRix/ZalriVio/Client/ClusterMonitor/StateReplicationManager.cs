/*
 * Replicates records held by the cluster coordinator into local record databases and keeps the
 * local node list in step with the coordinator's node records. AttachToCoordinator disposes the
 * previous bindings and stores the new membership state. It then binds one database binder each
 * for the partition, role-assignment and node-partition resources. Node records come from the
 * local "Coordinator" database when this member is leader, and through a remote binder otherwise.
 * A per-resource ReplicationStatus map, guarded by one lock, records pull times. Optional full
 * replication copies every "Cluster" table into "BackupCoordinator", and faulted binders are
 * rebound on a background task.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
	public class StateReplicationManager : ClusterComponent, IStateReplicationManager
	{
		private MonitorCluster cluster;
		private IStatsController statsController;
		/// <summary>
		/// Read at attach time and also, on each check, by the event validator lambda, so disabling
		/// makes backup validators report invalid at once.
		/// </summary>
		private bool enableFullReplication;
		/// <summary>
		/// Null while detached; validators compare the state they captured with this field, so they
		/// turn invalid after a detach or a re-attach with another state object.
		/// </summary>
		private MembershipState membershipState;
		private IRemoteObservableFactory remoteObservableFactory;
		/// <summary>
		/// Entries are added on attach and overwritten on re-attach, but this class never removes
		/// them; read and write it only under resourceToStatusDictSync.
		/// </summary>
		private Dictionary<ResourceDescriptor, ReplicationStatus> resourceToStatusDict;

		private DisposableContainer activeDisposables = new DisposableContainer();
		/// <summary>
		/// It is added to activeDisposables on attach, so detaching or re-attaching also disposes
		/// any backup binders.
		/// </summary>
		private DisposableContainer backupReplicationDisposables = new DisposableContainer();
		private object resourceToStatusDictSync = new object();

		public StateReplicationManager() { }

		/// <summary>
		/// Must run before AttachToCoordinator, because it sets the cluster and creates the status
		/// map that attaching writes into.
		/// </summary>
		public void Initialize(IClusterController controller, ISystem system)
		{
			this.cluster = controller.Cluster;
			this.statsController = StatsController.GetController();
			this.resourceToStatusDict = new Dictionary<ResourceDescriptor, ReplicationStatus>();
		}

		public void DetachFromCoordinator()
		{
			// The state is cleared before disposing, so callbacks still running see their
			// validators as invalid.
			this.membershipState = null;
			activeDisposables.Dispose();
		}

		private IRemoteBindingValidator CreateBindingValidator()
		{
			// Without an attached state the binders are given a null validator.
			if (this.membershipState == null)
				return null;

			return new MembershipBindingValidator(
				this.membershipState,
				rp => rp == this.membershipState
			);
		}

		private IRemoteBindingValidator CreateEventValidator()
		{
			if (this.membershipState == null)
				return null;

			return new MembershipBindingValidator(
				this.membershipState,
				rp => this.enableFullReplication ? rp == this.membershipState : false
			);
		}

		private class MembershipBindingValidator : IRemoteBindingValidator
		{
			private MembershipState s;
			private Func<MembershipState, bool> isReadyFunc;
			public MembershipBindingValidator(MembershipState s, Func<MembershipState, bool> isReadyFunc)
			{
				this.s = s;
				this.isReadyFunc = isReadyFunc;
			}

			public bool IsValid()
			{
				return this.isReadyFunc(this.s);
			}
		}

		public void AttachToCoordinator(MembershipState state, IRemoteObservableFactory factory)
		{
			var advancedSettings = ServiceDirector.GetService<IAdvancedSettingsComponent>().Object;
			this.remoteObservableFactory = factory;
			// Bindings for the previous state are dropped before the new state is stored.
			activeDisposables.Dispose();
			this.membershipState = state;

			var bindingValidator = CreateBindingValidator();
			var db = cluster.GetRecordsDB();

			// specify our local partitions
			List<ResourceDescriptor> local_res_desc = new List<ResourceDescriptor>();

			// In MSA mode all index partitions are replicated; otherwise only those whose SiteId
			// matches the local node.
			if (advancedSettings?.IsMsaMode == true)
			{
				local_res_desc.Add(CreateGlobalPartitionsResourceDesc());
			}
			else
			{
				local_res_desc.Add(CreateSitePartitionsResourceDesc());
			}


			local_res_desc.Add(CreateAssignedRolesResourceDesc());
			local_res_desc.Add(CreateNodePartitions());

			lock (resourceToStatusDictSync)
			{
				// The indexer overwrites, so re-attaching resets LastPulledTime and
				// LastRemoteNodeId for these resources.
				local_res_desc.ForEach(rd => resourceToStatusDict[rd] = new ReplicationStatus());
			}

			var coordinator = cluster.Coordinator;

			var binders = local_res_desc.Select(rd => coordinator.CreateDbBinder(rd, db, bindingValidator)).ToList();
			binders.ForEach(b => activeDisposables.Add(b));

			foreach (var b in binders)
			{
				// Callbacks are registered on each binder before Bind is called.
				b.OnBindingFaulted((bn, err) => OnBindingFaulted(bn, err));
				b.OnPullUpdate(_ => OnPullUpdate(_));
				b.Bind();
			}

			// listen to any change in the Nodes
			var nodesResource = CreateNodesResourceDesc();

			// The returned disposable is not needed here because both methods add it to
			// activeDisposables themselves.
			if (state.IsLeader())
				SubscribeStateProviderForLocalNode(db, nodesResource, activeDisposables);
			else
				SubscribeStateProviderForClusterNodes(coordinator, db, nodesResource, bindingValidator, activeDisposables);

			activeDisposables.Add(backupReplicationDisposables);
			// start backup coordinator components
			if (enableFullReplication)
			{
				// Only workers start backup replication on attach; EnableFullReplication starts it
				// without this check.
				if (state.IsWorker())
					SetupBackupCoordinatorManager();
			}
		}

		private IDisposable SubscribeStateProviderForClusterNodes(ClusterNode coordinator, IRecordsDB db, ResourceDescriptor nodesResource, IRemoteBindingValidator bindingValidator, DisposableContainer activeDisposables)
		{
			RemoteDBBinder binding;
			lock (resourceToStatusDictSync)
			{
				resourceToStatusDict[nodesResource] = new ReplicationStatus();
			}

			binding = coordinator.CreateDbBinder(nodesResource, db, bindingValidator);
			activeDisposables.Add(binding);
			// The first handler reconciles the whole node list from a snapshot; the second applies
			// a batch of individual adds, removes and updates.
			binding.OnEvents(
					nodesSnapshot =>
					{
						ApplyNodesSnapshot(
							db,
							nodesSnapshot);
					},
				batch =>
				{
					batch.Run(
						data => cluster.BuildNode(false, data),
						remove => OnNodeRemoved(remove.RecordId),
						update => UpdateNode(update, db)
					);
				}
			);

			binding.OnBindingFaulted((bn, err) => OnBindingFaulted(bn, err));
			binding.OnPullUpdate(_ => OnPullUpdate(_));
			binding.Bind();
			return binding;
		}

		public void ApplyNodesSnapshot(IEnumerable<ZalriVioRecordData> nodesData)
		{
			ApplyNodesSnapshot(cluster.GetRecordsDB(), nodesData);
		}

		private void ApplyNodesSnapshot(IRecordsDB db, IEnumerable<ZalriVioRecordData> nodesData)
		{
			// When either a new node connects, or
			// a disconnected node reconnects - the list
			// of nodes gets re-synchornized.

			ListExtensions.SyncLists(nodesData,
				cluster.Nodes.GetNodes(),
				(d, n) => n.NodeRecord.ID == d.RecordId,
				data => cluster.BuildNode(false, data),
				node => OnNodeRemoved(node.NodeRecord.ID),
				data => UpdateNode(data, db)
			);
		}

		public ReplicationStatus GetReplicationStatus(ResourceDescriptor resource)
		{
			// Returns null for a resource that was never registered on attach.
			lock (resourceToStatusDictSync)
			{
				ReplicationStatus status = null;
				resourceToStatusDict.TryGetValue(resource, out status);
				return status;
			}
		}

		private IDisposable SubscribeStateProviderForLocalNode(IRecordsDB db, ResourceDescriptor nodesResource, DisposableContainer resultContainer)
		{
			var nodes = cluster.DBCatalog["Coordinator"].CreateRecordObservable(nodesResource);
			resultContainer.Add(nodes);
			nodes.Stats.Owner = "MemberNode";
			nodes.OnSnapshot(
				nodesSnapshot =>
				{
					ListExtensions.SyncLists(nodesSnapshot,
						cluster.Nodes.GetNodes(),
						(r, n) => n.NodeRecord.ID == r.ID,
						r => cluster.BuildNode(false, r.GetRecordData()),
						node => OnNodeRemoved(node.NodeRecord.ID),
						r => UpdateNode(r.GetRecordData(), db)
					);
				}
			).OnRemove(remove => OnNodeRemoved(remove.Record.ID
			))
			.OnUpdate(update => UpdateNode(UpdateRecordData(update),
				db
			));
			nodes.Activate();
			return nodes;
		}

		private void UpdateNode(ZalriVioRecordData updatedNodeData, IRecordsDB db)
		{
			// The node is updated before the status check, so a disconnected node still gets its
			// latest properties.
			cluster.Nodes.UpdateNode(updatedNodeData);

			// handle stale member nodes:

			var nodeState = (eNodeState)updatedNodeData.GetPropertyValueOrDefault("Status", eNodeState.Ready);
			// A missing "Status" property counts as Ready, so only an explicit Disconnected disconnects
			// the node.
			if (nodeState == eNodeState.Disconnected)
			{
				var nodeToRemove = cluster.GetNode(updatedNodeData.RecordId);
				OnNodeDisconnected(nodeToRemove);
			}
		}

		private static ZalriVioRecordData UpdateRecordData(UpdateRecordEventArgs update)
		{
			// The update context's properties overwrite the record's: a record with Status Ready
			// and a context with Status Disconnected yields Disconnected, which UpdateNode then
			// acts on.
			var resultRec = update.Record.GetRecordData();
			foreach (var kvp in update.Context.HashTable)
			{
				resultRec.AddOrUpdateProperty(kvp.Key, kvp.Value);
			}
			return resultRec;
		}

		private void OnNodeDisconnected(ClusterNode staleNode)
		{
			// The member id and address are reported before its connections are closed.
			statsController?.ReportEvent("NodeDisconnected", "Replication", "", new Tuple<string, object>("memberId", staleNode.ID), new Tuple<string, object>("memberAddress", staleNode.BaseAddress));
			staleNode.DisconnectAll();
		}

		private void OnNodeRemoved(string nodeId)
		{
			// A removal of the local node is ignored, so this member never drops itself from its
			// own list.
			if (cluster.LocalNode.ID != nodeId)
			{
				cluster.Nodes.RemoveNode(nodeId);
			}
		}

		public void RemoveNodeFromBackupReplica(ZalriVioRecordData node)
		{
			// Without full replication there is no backup copy to delete from.
			if (!enableFullReplication)
				return;

			cluster.DBCatalog["BackupCoordinator"].Delete(node);
		}

		private ResourceDescriptor CreateNodePartitions()
		{
			// Selects the partition-to-record entries whose NodeObjectGuid equals the local node
			// ID.
			return new ResourceDescriptor("PartitionToRecord", RecordsDBQueryType.PropertyIndex)
			{
				IndexProperty = "NodeObjectGuid",
				Key = cluster.LocalNode.ID,
				Scheme = "Coordinator"
			};
		}

		private ResourceDescriptor CreateSitePartitionsResourceDesc()
		{
			var siteId = cluster.LocalNode.SiteId;

			// A null or empty site id falls back to a fixed key, so a site-scoped resource is
			// still bound.
			if (string.IsNullOrEmpty(siteId))
				siteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";

			return new ResourceDescriptor()
			{
				ResourceName = "IndexPartitions",
				QueryType = RecordsDBQueryType.PropertyIndex,
				IndexProperty = "SiteId",
				Scheme = "Coordinator",
				Key = siteId
			};
		}

		private ResourceDescriptor CreateGlobalPartitionsResourceDesc()
		{
			return new ResourceDescriptor("IndexPartitions", RecordsDBQueryType.Records)
			{
				Scheme = "Coordinator"
			};
		}

		public ResourceDescriptor CreateAssignedRolesResourceDesc()
		{
			return new ResourceDescriptor()
			{
				ResourceName = "RoleAssignment",
				QueryType = RecordsDBQueryType.PropertyIndex,
				IndexProperty = "NodeObjectGuid",
				Scheme = "Coordinator",
				Key = cluster.LocalNode.ID,
			};
		}

		private ResourceDescriptor CreateNodesResourceDesc()
		{
			return new ResourceDescriptor("Nodes", RecordsDBQueryType.Records)
			{
				Scheme = "Coordinator"
			};
		}

		private void SetupBackupCoordinatorManager()
		{
			var bkcDb = cluster.DBCatalog["BackupCoordinator"];
			var coordinator = cluster.Coordinator;

			try
			{
				var bindingValidator = CreateEventValidator();

				// One descriptor per table in the "Cluster" schema, each bound from the
				// coordinator into the backup database.
				var binders = cluster.DBCatalog["Cluster"].schemaProvider.Tables
					.Select(t => new ResourceDescriptor(t.Name, RecordsDBQueryType.Records) { Scheme = "Coordinator" })
					.ToList()
					.Select(rd => coordinator.CreateDbBinder(rd, bkcDb, bindingValidator))
					.ToList();
				foreach (var binder in binders)
				{
					// Each binder joins the backup container before Bind, so a later disable
					// disposes those already bound.
					this.backupReplicationDisposables.Add(binder);
					binder.OnBindingFaulted((bn, err) => OnBindingFaulted(bn, err));
					binder.Bind();
				}
			}
			catch (Exception ex)
			{
				// On failure the error is reported and full replication is switched off, disposing
				// any binders made so far, before the exception goes back to the caller.
				statsController?.ReportError("ErrorReplicationBackup", "Replication", null, ex);
				DisableFullReplication();
				throw ex;
			}
		}

		public void EnableFullReplication()
		{
			// Calling it again while enabled does nothing.
			if (enableFullReplication)
				return;

			// Any leftover backup binders are cleared before a new set is built.
			backupReplicationDisposables.Dispose();
			enableFullReplication = true;
			SetupBackupCoordinatorManager();
		}

		public void DisableFullReplication()
		{
			enableFullReplication = false;
			backupReplicationDisposables.Dispose();
		}

		private void OnPullUpdate(RemoteDBBinder RemoteBinder)
		{
			lock (resourceToStatusDictSync)
			{
				ReplicationStatus replicationStatus;
				// Resources missing from the map are skipped without error.
				resourceToStatusDict.TryGetValue(RemoteBinder.Resource, out replicationStatus);
				if (replicationStatus != null)
				{
					replicationStatus.LastPulledTime = DateTime.UtcNow;
					replicationStatus.LastRemoteNodeId = RemoteBinder.remoteNodeId;
				}
			}
		}

		private void OnBindingFaulted(RemoteDBBinder RemoteBinder, Exception err)
		{
			// Before the first attach there is no factory, so faults are ignored.
			if (this.remoteObservableFactory == null)
				return;

			Task.Run(
				async () =>
				{
					// throttle binding to 1 minute to prevent binding storms

					var eventValidator = RemoteBinder.GetEventValidator();

					// Throttles rebinding: if the last rebind was 20 seconds ago and the validator
					// is still valid, the task waits a full minute; at 90 seconds it rebinds at
					// once.
					var v = DateTime.UtcNow - RemoteBinder.LastRebindUtc;
					if (v.TotalSeconds < 60)
					{
						if (eventValidator.IsValid())
						{
							await Task.Delay(TimeSpan.FromMinutes(1));
						}
					}

					// Checked again after the delay, because the member may have detached or
					// disabled full replication meanwhile.
					if (eventValidator.IsValid())
					{
						// The validator is also handed to the factory as a predicate, so the new
						// observable can stop once the binding turns invalid.
						this.remoteObservableFactory.CreateRemoteObservable(
							RemoteBinder.RemoteNode.ID,
							RemoteBinder.Resource,
							(rebindingClient) => { RemoteBinder.Rebind(rebindingClient); },
							() => eventValidator.IsValid());
					}
				}
			);
		}

		public void MoveClusterModel(string sourceSchema, string targetSchema)
		{
			// Every table name of the "Cluster" schema is moved, whatever the two schemas given.
			var allModels = cluster.DBCatalog["Cluster"].schemaProvider.Tables
			.Select(x => x.Name).ToList();

			var srcDB = cluster.DBCatalog[sourceSchema];
			var targetDB = cluster.DBCatalog[targetSchema];

			foreach (var m in allModels)
			{
				var records = srcDB.Query(m);
				// Each table is committed to the target before its records are deleted from the
				// source; the move is made per table, not as one step across all tables.
				targetDB.Merge(new ResourceDescriptor(m, RecordsDBQueryType.Records), records.Select(x => x.GetRecordData())).Commit();

				srcDB.BulkDelete(records);
			}
		}
	}
}
