/*
 * Manages the local node's membership in a monitor cluster: joining through the leader, leaving,
 * and announcing a master claim to other monitors. AttachToCluster sends a register request to the
 * leader's NodesManager endpoint and, on success, records a rollback step on the transition that
 * sends a leave message to the same leader. Stop sends leave notices in parallel to the
 * coordinator and, when the local node holds the coordinator position, to nodes whose template has
 * a coordinator role. Initialize must run before Stop, AttachToCluster or
 * ChallengeClusterWithMasterClaim, because it supplies the components those methods use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager
{
	public class ClusterJoinProvider : ClusterComponent, IClusterJoinProvider
	{
		MonitorCluster _cluster;
		IErrorProvider _errorProvider;
		IStatsController _statsController;
		IClusterController _clusterController;
		IBehaviorTaskRunspace _taskController;
		IStateReplicationManager _stateReplicationManager;
		IMonitorStateMachine _monitorStateManager;
		IMonitorsConfigurationListener _monitorsConfigurationListener;

		log4net.ILog _log = log4net.LogManager.GetLogger("ClusterMonitor");

		public ClusterJoinProvider(MonitorCluster cluster)
		{
			_cluster = cluster;
			_statsController = StatsController.GetController();
		}
		/// <summary>
		/// Resolves the error provider from the service directory; if that lookup throws, another
		/// IErrorProvider instance is assigned so later calls still have a provider.
		/// </summary>
		public override void Start()
		{
			try
			{
				_errorProvider = ServiceDirector.GetService<ISystem>().GetProvider<IErrorProvider>();
			}
			catch { _errorProvider = new global::A.EWW(); }
		}
		public override void Stop()
		{
			// Sends the same leave payload to every target, built once from the local node record
			// before the parallel loop starts.
			StatsController.GetController()?.ReportEvent("LeaveCluster", "ClusterMember", _cluster.LocalNode.BaseAddress);

			var localNodeRecordData = _cluster.LocalNode.NodeRecord.GetRecordData();
			var leaveClusterData = new LeaveClusterData()
			{
				NodeRecordData = localNodeRecordData
			};

			try
			{
				// The node sequence is turned into a list first so GetAllNodes is read once on
				// this thread rather than by the parallel workers. Each target fails
				// independently, and only a failure against the current coordinator is reported.
				Parallel.ForEach(GetAllNodes().ToList(), nodeToLease =>
				{
					try
					{
						var manager = nodeToLease.GetNodesManager();
						manager.Proxy.LeaveCluster(leaveClusterData);
					}
					catch (Exception e)
					{
						if (nodeToLease == _cluster.Coordinator)
						{
							StatsController.GetController()?.ReportError("LeaveClusterError", "ClusterMember", _cluster.LocalNode?.BaseAddress, e);
						}
					}
				});
			}
			catch (Exception e)
			{
				StatsController.GetController()?.ReportError("LeaveClusterError", "ClusterMember", _cluster.LocalNode?.BaseAddress, e);
			}
		}

		/// <summary>
		/// Yields the coordinator first, if there is one, and yields each other node at most once,
		/// since they are filtered to exclude the coordinator. This relies on _monitorStateManager
		/// and _clusterController, which are only set by Initialize.
		/// </summary>
		private IEnumerable<ClusterNode> GetAllNodes()
		{
			var coordinator = _cluster.Coordinator;
			if (coordinator != null)
			{
				yield return coordinator;
			}

			if (_monitorStateManager.AssertPosition(MembershipType.Coordinator))
			{//Only in case the member immidiatly resigns from his assigned position, he will have a coordinator role assigned.

				var localTemplateActivator = _clusterController.RoleManager?.TemplateActivator;
				if (localTemplateActivator != null)
				{
					//if I am the coordinator and I have some coordinator mates
					foreach (var node in _cluster.Nodes.GetNodes().Where(x => x != coordinator && localTemplateActivator.HasCoordinatorRole(x.Template)))
					{
						yield return node;
					}
				}
			}
		}

		/// <summary>
		/// Wires in the sibling components this provider depends on; the cluster controller is kept
		/// for role lookups and service clients.
		/// </summary>
		void IClusterControllerComponent.Initialize(IClusterController cluster, ISystem system)
		{
			_clusterController = cluster;

			_taskController = cluster.FindComponent<IBehaviorTaskRunspace>();
			_stateReplicationManager = cluster.FindComponent<IStateReplicationManager>();
			_monitorStateManager = cluster.FindComponent<IMonitorStateMachine>();
			_monitorsConfigurationListener = cluster.FindComponent<IMonitorsConfigurationListener>();
		}

		public void AttachToCluster(MembershipState state, TransitionState transition)
		{
			string leaderAddress = state.LeaderBaseAddress + "/NodesManager";
			try
			{
				// The token is bound to the leader's base address and the claim's master id, and
				// is reused by RollbackJoin if the transition rolls back.
				var token = new TokenGeneratorClientSideByAddress(_clusterController, state.LeaderBaseAddress, state.Claim.MasterId);
				//==========================================================================
				// open communication to the leader
				//==========================================================================
				using (var leaderNodesManager = _cluster.ServiceFactory.CreateClient<IClusterNodesManager>(leaderAddress, token))
				{
					//==========================================================================
					// send register node request
					//==========================================================================
					var localNodeRecordData = _cluster.LocalNode.NodeRecord.GetRecordData();
					var registerNodeResposnse = new RequestRequestJoinClusterData() { Claim = state.Claim, NodeRecordData = localNodeRecordData };
					var response = leaderNodesManager.Proxy.RegisterNode(registerNodeResposnse);
					if (response.Successs)
					{
						// The rollback is registered only after the leader accepts the node, so a
						// failed registration never sends a rollback leave.
						transition.OnRollback(() => RollbackJoin(leaderAddress, token));

						if (response.AllNodes != null)
						{//This can happens in case of background join, where we get only partial information about all other node during the join operation itself.
							_stateReplicationManager.ApplyNodesSnapshot(response.AllNodes);
						}

						// Clears the cluster error flag that a previous failed join may have set
						// in the general catch below.
						_errorProvider.SetErrorFlag(MonitorErrorFlags.Cluster, false);

						_statsController?.ReportEvent("JoinCluster", "ClusterMember", state.LeaderBaseAddress, new Tuple<string, object>("localSiteId", _cluster.LocalNode.SiteId));
					}
					else
					{
						// A positive FailReason is raised as InteractionFailureException, which
						// the first catch rethrows without logging. Zero or a negative value
						// becomes a plain Exception, which the general catch logs and flags as a
						// cluster error before rethrowing.
						if (response.FailReason > 0)
						{
							throw new InteractionFailureException((InteractionFailReason)response.FailReason, response.Perception);
						}
						throw new Exception($"Failed to join {state.LeaderBaseAddress} for unknown reason");
					}
				}
			}
			catch (InteractionFailureException)
			{
				throw;
			}
			catch (Exception ex)
			{
				_statsController?.ReportError("JoinClusterError", "ClusterMember", ex.Message, ex);
				var error = _errorProvider.ErrorBuffer.AddError(eErrorStatus.JoinToCluster, "Failed to join cluster", "Failed to join cluster");
				_errorProvider.SetErrorFlag(MonitorErrorFlags.Cluster, true);
				throw;
			}
		}

		/// <summary>
		/// Tells the leader to drop this node, with IsJoinRollback set to mark it as an undo of the
		/// join. All exceptions are swallowed, so a rollback never throws into the transition.
		/// </summary>
		void RollbackJoin(string leaderAddress, ITokenGeneratorClientSide token)
		{
			try
			{
				//==========================================================================
				// send register node request
				//==========================================================================
				var localNodeRecordData = _cluster.LocalNode.NodeRecord.GetRecordData();
				var leaveClusterData = new LeaveClusterData()
				{
					NodeRecordData = localNodeRecordData,
					IsJoinRollback = true
				};

				using (var leaderNodesManager = _cluster.ServiceFactory.CreateClient<IClusterNodesManager>(leaderAddress, token))
				{
					leaderNodesManager.Proxy.LeaveCluster(leaveClusterData);
				}
			}
			catch (Exception) { }
		}

		public void ChallengeClusterWithMasterClaim(MasterClaim claim)
		{
			//This can happers in case another domain (monitor) within the following domains (beyond the master reach) won the race for Monitor's base address correlation.
			//The effort in contacting them is done in 'hope' this message will get to one of the first domain monitors that isn't connected to any master yet.

			var monitors = _monitorsConfigurationListener.GetMonitors().Where(x => String.Compare(_clusterController.Cluster.LocalNode.ID, x.ClientId, true) != 0);
			// Addresses are built eagerly with ToList, so the configuration is read when this
			// method is called, not when the task body runs. The local monitor is excluded by a
			// case-insensitive match of its node ID against each ClientId.
			var rollbackAddresses = monitors.Select(x => _monitorsConfigurationListener.ReadMonitorBaseAddress(x.ClientId) + "/MemberNodeService").ToList();

			//In case there isn't any additional monitors there is no issue, The system will rollback eventualy.
			var task = _taskController.CreateTask(() =>
			{
				foreach (var address in rollbackAddresses)
				{
					try
					{
						// Strips the last path segment to get the monitor's base address for the
						// token; for example, "base/MemberNodeService" becomes "base". The token
						// carries no master id.
						var remoteMonitorBaseAddress = address.Substring(0, address.LastIndexOf('/'));
						var memberNodeRollbackToken = new TokenGeneratorClientSideByAddress(_clusterController, remoteMonitorBaseAddress, null);
						using (var client = _clusterController.Cluster.ServiceFactory.CreateClient<IMemberNodeService>(address, memberNodeRollbackToken))
						{
							client.Proxy.ChallengeMasterPerception(claim);
						}
					}
					catch (Exception) { }
				}
			});
		}
	}
}
