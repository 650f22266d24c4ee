/*
 * Handles cluster membership requests on the coordinator as a single-instance WCF service: nodes
 * join, send heartbeats, leave and enter maintenance, and each change is written to the
 * "Coordinator" database of the shared MonitorCluster. Join and heartbeat first check the caller's
 * claim against the local state machine for the coordinator role. They turn any failure into a
 * numeric fail reason in the response instead of throwing. The offline master poll gathers each
 * configured monitor's master perception in parallel and picks the largest group by master id. It
 * grants an offline claim only on a majority with no dispute, and pushes the prevailing perception
 * in the background to monitors that disagree.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using System.ServiceModel;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// One instance serves all calls and calls may run concurrently, so the fields below are shared
    /// across request threads and are not marshalled to a synchronization context.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ClusterNodesManager : IClusterNodesManager
    {
        /// <summary>
        /// Only the controller constructor sets monitor, logic and configurationListener; the
        /// cluster-only constructor leaves them null, so methods that use them need the controller
        /// constructor.
        /// </summary>
        private readonly MonitorCluster cluster;
        private readonly IClusterController monitor;
        private readonly IMonitorStateMachine logic;
        private readonly IMonitorsConfigurationListener configurationListener;
        private ILog logger = LogManager.GetLogger("clusterMonitor");


        public ClusterNodesManager(MonitorCluster cluster)
        {
            this.cluster = cluster;
        }

        /// <summary>
        /// The state machine and configuration listener are looked up once here as controller
        /// components and reused for every call.
        /// </summary>
        public ClusterNodesManager(IClusterController controller)
        {
            this.cluster = controller.Cluster;
            this.monitor = controller;
            this.logic = controller.FindComponent<IMonitorStateMachine>();
            this.configurationListener = controller.FindComponent<IMonitorsConfigurationListener>();
        }

        public void LeaveCluster(LeaveClusterData nodeState)
        {
            // The live node is found by the record id sent by the leaving node, and the accessor
            // wraps its current record.
            var accessor = new NodeDataAccessor(this.cluster.Nodes.GetNode(nodeState.NodeRecordData.RecordId).NodeRecord);

            var data = accessor.GetDirtyData();

            // On the coordinator the node record is deleted and the method returns, so the backup
            // replica step below runs only on non-coordinators.
            if (logic.AssertPosition(MembershipType.Coordinator))
            {
                this.cluster.DBCatalog["Coordinator"].Delete(data);

                StatsController.GetController()
                    ?.ReportEvent("LeaveClusterAccepted", "ClusterMember", accessor.Address);
                return;
            }

            // When the leave undoes a failed join, the backup replica is left untouched.
            if (!nodeState.IsJoinRollback)
            {
                monitor.FindComponent<IStateReplicationManager>().RemoveNodeFromBackupReplica(data);
            }
        }

        /// <summary>
        /// This resolves the controller from ServiceDirector on every call rather than using the
        /// one passed to the constructor.
        /// </summary>
        public List<paRecord> GetNodesByRole(eRole role)
        {
            return ServiceDirector.GetService<IClusterController>().RoleManager.GetNodesByRole(role);
        }

        public RegisterNodeResposnse RegisterNode(RequestRequestJoinClusterData request)
        {
            var response = new RegisterNodeResposnse();

            var claim = request.Claim;
            try
            {
                // The perception is set before the claim check, so a rejected response still
                // carries the local master perception, unless that call itself throws.
                response.Perception = logic.GetMasterPerception();
                // If the caller's claim does not match coordinator state, the mismatch throws an
                // InteractionFailureException, which the first catch turns into its error code.
                if (logic.InvalidateStateAndClaim(claim, MembershipType.Coordinator, out var mismatch))
                {
                    var requestRecord = request.NodeRecordData;

                    this.logger.Debug($"node {requestRecord.Properties["Address"].GetStringValue()} request to join");

                    // A node with no configured monitor base address is refused with
                    // NotInConfiguration.
                    if (string.IsNullOrEmpty(this.configurationListener.ReadMonitorBaseAddress(requestRecord.RecordId)))
                    {
                        throw new InteractionFailureException(InteractionFailReason.NotInConfiguration);
                    }

                    requestRecord.AddOrUpdateProperty("Status", eNodeState.Ready);
                    requestRecord.AddOrUpdateProperty("LastSeen", DateTime.UtcNow);

                    var ccdb = this.cluster.DBCatalog["Coordinator"];

                    // Usage is the sum of the weights of partitions assigned to this node; with
                    // weights 2 and 3 CurrentUsage becomes 5, and with no partitions it is 0.
                    var usage = ccdb.QueryRecordsByPropertyValue("Partition", "NodeObjectGuid", requestRecord.RecordId)
                        .Sum(paRec => new PartitionDataAccessor(paRec).Weight);

                    requestRecord.AddOrUpdateProperty("CurrentUsage", usage);
                    var recordToAdd = ccdb.CreateRecord(requestRecord);

                    // An existing record is updated and a cluster node is built only if none
                    // exists yet; a new record is inserted and always gets a node built.
                    if (ccdb.GetRecord("Nodes", recordToAdd.ID) != null)
                    {
                        ccdb.Update(recordToAdd.GetRecordData());
                        if (this.cluster.GetNode(requestRecord.RecordId) == null)
                        {
                            var node = this.cluster.BuildNode(false, recordToAdd.GetRecordData());
                        }
                    }
                    else
                    {
                        ccdb.Insert(recordToAdd);
                        var node = this.cluster.BuildNode(false, recordToAdd.GetRecordData());
                    }


                    // The roster is read after the insert or update, so the joining node finds
                    // itself in AllNodes.
                    var roster = ccdb.Query("Nodes").Select(rec => rec.GetRecordData()).ToArray();

                    var coordinatorData = cluster.LocalNode.NodeRecord.GetRecordData();

                    response.AllNodes = roster;
                    response.CoordinatorData = coordinatorData;
                    response.Successs = true;
                    StatsController.GetController()?.ReportEvent("JoinClusterAccepted", "ClusterMember",
                        null, new Tuple<string, object>("member", requestRecord.Properties["Address"].GetStringValue()),
                        new Tuple<string, object>("localSiteId", cluster.LocalNode.SiteId));
                }
                else
                {
                    mismatch.ThrowInteractionException();
                }
            }
            catch (InteractionFailureException ife)
            {
                response.Successs = false;
                // Expected refusals report their InteractionFailReason as an int; unexpected
                // exceptions use -1 below and are also logged and reported.
                response.FailReason = (int)ife.ErrorCode;
            }
            catch (Exception e)
            {
                response.Successs = false;
                response.FailReason = -1;

                this.logger.Error("JoinClusterFailed", e);
                StatsController.GetController()?.ReportError("JoinClusterFailed", "ClusterMember", null, e);
            }

            return response;
        }

        /// <summary>
        /// A heartbeat writes LastSeen, usage, role mask and the outbound-server flag into the node
        /// record, then updates the role manager's active mask.
        /// </summary>
        public NodeMgrResponse ReportHeartbeat(HeartbeatRequest request)
        {
            this.logger.Debug("Processing Heartbeat on service");
            var response = new NodeMgrResponse();

            var claim = request.Claim;
            try
            {
                if (logic.InvalidateStateAndClaim(claim, MembershipType.Coordinator, out var mismatch))
                {
                    var node = this.cluster.GetNode(request.NodeId);
                    // Nodes the cluster does not know, or that are in the Unknown state, are
                    // refused with NodeNotRegistered and must register again.
                    if (node != null && node.State != ClusterNodeState.Unknown)
                    {
                        var accessor = new NodeDataAccessor(node.NodeRecord)
                        {
                            LastSeen = DateTime.UtcNow,
                            ActualUsage = request.TotalUsage,
                            Role = (eRole) request.ActiveRoleMask,
                            OutboundAgentServerIsRunning = request.OutboundAgentServerIsRunning
                        };

                        // Only the accessor's dirty data, holding the values set above, is written
                        // to the Coordinator database.
                        this.cluster.DBCatalog["Coordinator"].Update(accessor.GetDirtyData());

                        response.Successs = true;

                        // The role manager is updated only after the database write; if Update
                        // throws, the mask stays as it was.
                        this.monitor.RoleManager.UpdateActiveRoleMask(request.NodeId, request.ActiveRoleMask);
                    }
                    else
                    {
                        throw new InteractionFailureException(InteractionFailReason.NodeNotRegistered);
                    }
                }
                else
                {
                    mismatch.ThrowInteractionException();
                }
            }
            catch (InteractionFailureException ife)
            {
                response.Successs = false;
                response.FailReason = (int)ife.ErrorCode;
            }
            catch (Exception e)
            {
                response.Successs = false;
                response.FailReason = -1;

                this.logger.Error("Heartbit error", e);
                StatsController.GetController()?.ReportError("ReportHeartbeatFailed", "ClusterMember", null, e);
            }

            return response;
        }

        /// <summary>
        /// Pairs a monitor's client id with its configured base address for remote calls.
        /// </summary>
        private class MonitorEndpoint
        {
            public string Id { get; set; }
            public string address { get; set; }
        }

        MonitorEndpoint TransformMonitorToId(MonitorClientModel input)
        {
            return new MonitorEndpoint() {  
                Id = input.ClientId,
                address = configurationListener.ReadMonitorBaseAddress(input.ClientId)
            };
        }

        public OfflinePoleResult ConductOfflineMasterPole()
        {
            var result = new OfflinePoleResult();

            var monitors = this.configurationListener.GetMonitors()
                .Select(TransformMonitorToId).
                ToArray();

            // The total counts every configured monitor, including those that give no answer, so
            // unreachable monitors count against the quorum.
            var total = monitors.Length;

            var nodesPerception = GetPerceptions(monitors);

            // Monitors whose call failed carry a null perception and are left out of the vote.
            var perceptions = nodesPerception.Where(x => x.Item2 != null).Select(x => x.Item2).ToList();

            // Perceptions are grouped by master id, ignoring case, and the largest group wins; on
            // a tie, the group that comes first from the unordered bag is taken.
            var group = perceptions
                .GroupBy(x => x.MasterId, StringComparer.OrdinalIgnoreCase).Select(x => new { x.Key, list = x.ToList() })
                .OrderByDescending(x => x.list.Count)
                .ToList().FirstOrDefault();

            // The group is null only when no monitor returned a perception, and then the result is
            // returned as constructed.
            if (group != null)
            {
                // Current is the best perception over all answers, while local is the best within
                // the winning group.
                var current = perceptions.Best();
                var local = group.list.Best();
                var votes = group.list.Count;

                // Integer division sets the bar: with 5 monitors, 5/2 is 2, so at least 3 votes
                // are needed; with 4 monitors, 3 votes are also needed.
                var quorumIsSatisfied = (total / 2) < votes;
                var currentIsConflicted = current.HasDispute(local);

                result.Successs = quorumIsSatisfied && !currentIsConflicted;

                if (result.Successs)
                {
                    result.Claim = local.ConvertToOffline();
                }

                // Monitors whose perception disputes the overall best one are chosen to receive
                // it, whether or not the poll succeeded.
                var oldMastersNotParticipating = nodesPerception.Where(x => x.Item2.HasDispute(current))
                    .Select(x => x.Item1)
                    .ToHashSet(StringComparer.OrdinalIgnoreCase);

                var invalidOldMasters = monitors.Where(cma => oldMastersNotParticipating.Contains(cma.Id));

                SendPerceptionConflictToOldMasters(current, invalidOldMasters.ToList());
            }

            return result;
        }

        void SendPerceptionConflictToOldMasters(MasterClaim localPerception, List<MonitorEndpoint> nodes)
        {
            // The task is not awaited, so the poll returns at once while the conflicting members
            // are notified in the background.
            Task conflictResolutionTask = Task.Run(() =>
            {
                SendPerceptionConflictToMember(nodes, localPerception.ConvertToOffline());
            });
        }

        void SendPerceptionConflictToMember(IEnumerable<MonitorEndpoint> memberNodes, MasterClaim localPerception)
        {
            // The local node is challenged in-process and remote ones through their member
            // service; each member's exception is swallowed so one failure does not stop the rest.
            Parallel.ForEach(memberNodes, member =>
            {
                var id = member.Id;

                try
                {
                    if (string.Compare(this.monitor.Cluster.LocalNode.ID, id, true) == 0)
                    {
                        this.logic.ChallengeMasterPerception(localPerception);
                    }
                    else
                    {
                        // The service address is the base address plus "/MemberNodeService", while
                        // the token generator is keyed by the bare base address.
                        var address = member.address + "/MemberNodeService";
                        var nodeBaseAddress = member.address;
                        var generator = new TokenGeneratorClientSideByAddress(monitor, nodeBaseAddress);
                        // Each client is disposed right after its single call.
                        using (var client =
                            this.monitor.Cluster.ServiceFactory.CreateClient<IMemberNodeService>(address, generator))
                        {
                            client.Proxy.ChallengeMasterPerception(localPerception);
                        }
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Queries all monitors in parallel into a ConcurrentBag because entries are added from
        /// several threads; the bag keeps no order.
        /// </summary>
        private ConcurrentBag<Tuple<string, MasterClaim>> GetPerceptions(MonitorEndpoint[] monitors)
        {
            var monitorResponses = new ConcurrentBag<Tuple<string, MasterClaim>>();

            var resultGetMasterPerceptions = Parallel.ForEach(monitors, member =>
            {
                MasterClaim perception = null;
                var id = member.Id;
                try
                {
                    // The local node id is compared with the monitor id ignoring case, so the
                    // local monitor is asked in-process instead of over the network.
                    if (string.Compare(this.monitor.Cluster.LocalNode.ID, id, true) == 0)
                    {
                        perception = this.logic.GetMasterPerception();
                    }
                    else
                    {
                        var address = member.address + "/MemberNodeService";
                        var nodeBaseAddress = member.address;
                        var generator = new TokenGeneratorClientSideByAddress(monitor, nodeBaseAddress);
                        using (var client = this.monitor.Cluster.ServiceFactory.CreateClient<IMemberNodeService>(address,
                            generator))
                        {
                            perception = client.Proxy.GetMasterPerception();
                        }
                    }
                }
                catch (Exception)
                {
                }

                // The add sits outside the try, so every monitor gets one entry, with a null
                // perception when its call failed.
                monitorResponses.Add(Tuple.Create(id, perception));
            });

            return monitorResponses;
        }

        public MaintananceResposnse EnterMaintenanceMode(MaintananceModeRequest request)
        {
            // The role manager decides the request; only on success is the node record flagged and
            // the node's RolesService told to enter maintenance.
            var result = this.monitor.RoleManager.EnterMaintananceMode(request);

            if (result.Success)
            {
                this.ChangeClusterProxyRoleInConfigurationClient(request.NodeId);

                var roleManager = this.cluster.GetNode(request.NodeId).CreateClient<IRoleManagerService>("RolesService");
                roleManager.Proxy.EnterMaintananceMode();
            }

            return result;
        }

        void ChangeClusterProxyRoleInConfigurationClient(string nodeId)
        {
            var monitorBD = this.cluster.DBCatalog["Coordinator"];
            // A node id missing from the Nodes table is silently ignored.
            if (!monitorBD.GetTableRecords("Nodes").ContainsKey(nodeId)) return;

            var nodeRecord = monitorBD.GetTableRecords("Nodes")[nodeId];
            // The IsInMaintananceMode property of the node's record is set to true.
            var isUpdated = nodeRecord.UpdateRecordProperty(nodeRecord.GetRecordData(), "IsInMaintananceMode", true);
        }

        public MaintananceResposnse ExitMaintananceMode(MaintananceModeRequest request)
        {
            // Returns a newly constructed response and changes no node, record or role state.
            return new MaintananceResposnse();
        }
    }
}
