/*
 * Keeps track of which roles each cluster node holds, as rows in the "RoleAssignment" table of the
 * "Coordinator" records database, and drives activation and deactivation of those roles. Start
 * must run before the API methods, because it binds recordsDb, publishes the
 * "RoleActivatorService" and "RolesService" endpoints, subscribes to replicated assignment changes
 * and starts the remediation and health-check timers. Assignments are written as records through
 * RoleDataAccessor and then handed to ActivateRole, while deactivation goes through the
 * IRoleAssigner registered for the role. Status reports from nodes reach the coordinator through
 * ReceiveAssignmentStatus, which is ignored unless this monitor currently holds the Coordinator
 * position.
 */
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Notifications;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Diagnostics;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema.Extensions;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Exceptions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using ZalriVio.ClusterMonitor.Shared;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
namespace ZalriVio.ClusterMonitor
{
    public partial class RoleManager : ClusterComponent, IRoleManagerTestService, IRoleManager, IHealthCheckReporter
    {
        #region members

        /// <summary>
        /// Separate locks guard separate pieces of shared state, so that updates to the per-node
        /// mask table do not block on unrelated assignment or check work.
        /// </summary>
        private readonly object assignLock = new object();
        private readonly object activeRoleMaskLock = new object();
        private readonly object activeRoleMaskByNodeLock = new object();
        private readonly object checkLock = new object();

        MonitorCluster monitorCluster;

        private ITemplateActivator templateActivator;

        Dictionary<string, IRoleAssigner> roleAssigners;

        IRecordsDB recordsDb;
        DBRecordObservable nodesObservable;

        IRoleActivator roleActivator;

        IRoleHandlerFactory roleHandlerFactory;
        private const string ComponentName = "Role Manager";
        DBRecordObservable roleAssignmentObservable;

        IClusterController clusterController;
        ISystem system;
        IMonitorStateMachine stateMachine;
        IOutboundAgentServerStatusProvider outboundServerStatusProvider;

        /// <summary>
        /// Backing store for activeRoleMaskByNode, keyed by node id.
        /// </summary>
        Dictionary<string, int> activeRoleMaskCache;

        /// <summary>
        /// the active role mask as received from the nodes.
        /// </summary>
        private Dictionary<string, int> activeRoleMaskByNode
        {
            get
            {
                return activeRoleMaskCache;
            }
            set
            {
                activeRoleMaskCache = value;
            }
        }

        /// <summary>
        /// Backing store for remediationDictionary.
        /// </summary>
        Dictionary<string, RemediationElement> remediationCache;

        private Dictionary<string, RemediationElement> remediationDictionary
        {
            get
            {
                return remediationCache;
            }
            set
            {
                remediationCache = value;
            }
        }

        Timer activeRolesTimer;
        bool checkingActiveRoles;
        private int checkHealthMinutes;
        private int dueDateIntervalValue;
        private bool maintenanceModeEnabled;

        private int CheckNodeHealthEveryXMinutes
        {
            get
            {
                return checkHealthMinutes;
            }
            set
            {
                checkHealthMinutes = value;
            }
        }

        private int DueDateInterval
        {
            get
            {
                return dueDateIntervalValue;
            }
            set
            {
                dueDateIntervalValue = value;
            }
        }

        /// <summary>
        /// Read under activeRoleMaskLock by UpdateActiveRoleMask; while it is true, incoming node
        /// masks are discarded.
        /// </summary>
        bool healthCheckRunning;
        private log4net.ILog log = log4net.LogManager.GetLogger("ClusterMonitor");

        private Timer healthCheckTimer;

        /// <summary>
        /// Lazily resolved from ServiceDirector and cached on first use; if the lookup yields null,
        /// the lookup is repeated on the next access.
        /// </summary>
        private IMonitorClientsComponent MonitorClients
        {
            get
            {
                return monitorClientsCache
                       ?? (monitorClientsCache = ServiceDirector.GetService<IMonitorClientsComponent>());
            }
        }

        #endregion

        #region C'tor


        /// <summary>
        /// Only stores the collaborators and creates empty tables, with a 5-minute health-check
        /// period and a DueDateInterval of 30; database access and services are set up later in
        /// Start.
        /// </summary>
        public RoleManager(MonitorCluster clusterMonitor, ITemplateActivator templateActivator, IRoleActivator roleActivator, IRoleHandlerFactory roleHandlerFactory)
        {
            this.monitorCluster = clusterMonitor;
            this.templateActivator = templateActivator;
            this.roleHandlerFactory = roleHandlerFactory;
            this.roleActivator = roleActivator;

            this.roleAssigners = new Dictionary<string, IRoleAssigner>();
            activeRoleMaskByNode = new Dictionary<string, int>();
            remediationDictionary = new Dictionary<string, RemediationElement>();
            CheckNodeHealthEveryXMinutes = 5;
            DueDateInterval = 30;
        }

        #endregion

        #region api

        /// <summary>
        /// Returns false when the node record is not found in "Nodes", otherwise the result of
        /// ActivateRole for the created or reused assignment.
        /// </summary>
        public bool AssignRole(eRole role, string workerNodeId)
        {
            log.Debug($"evant_name=AssignRole step=1 role:{role} node: {workerNodeId} ");

            // Rows are matched by node id, then by the role's integer value as a string; for a
            // role whose value is 3, only rows whose "Role" field is "3" qualify.
            IEnumerable<paRecord> roleRecord = from record in recordsDb.QueryRecordsByPropertyValue("RoleAssignment",
                                               "NodeObjectGuid", workerNodeId) where record["Role"] == ((int)role).ToString() select record;

            paRecord workerNodeRecord = monitorCluster.GetRecordsDB().GetRecord("Nodes", workerNodeId);

            log.Debug($"evant_name=AssignRole  step=2 roleRecord:{roleRecord.Count()} node: {workerNodeRecord?.ID} workerNodeId: {workerNodeId} ");

            if (workerNodeRecord == null)
            {
                return false;
            }
           
            NodeDataAccessor nodeDescriptor = new NodeDataAccessor(workerNodeRecord);

            RoleDataAccessor roleAssignment;

            // With no existing row, a new assignment with a fresh GUID id is inserted, taking its
            // SiteId from the node record; otherwise the first matching row is reused and only its
            // status is reset to Assigned.
            if (roleRecord.Count() == 0)
            {
                roleAssignment = new RoleDataAccessor((Guid.NewGuid()).ToString(),recordsDb)
                {
                    NodeId = workerNodeId,
                    Role = (eRole)role,
                    Status = eRoleStatus.Assigned,
                    SiteId = nodeDescriptor.SiteId
                };
                recordsDb.Insert(roleAssignment.GetRecord());
            }
            else
            {
                roleAssignment = new RoleDataAccessor(roleRecord.First());
                roleAssignment.Status = eRoleStatus.Assigned;
                // GetDirtyData is used here, so the update carries the changed status rather than
                // a full new record.
                recordsDb.Update(roleAssignment.GetDirtyData());
            }

            log.Info($"The Role {role} was assigned to node {workerNodeId}");

            return ActivateRole(roleAssignment);
        }

        /// <summary>
        /// Does nothing when no row matches the node and role; only the first matching row is
        /// deactivated, and only locally.
        /// </summary>
        public void RemoveRoleAssignment(eRole role, string workerNodeId)
        {
            var nodeRoleRows =
                from record in recordsDb.QueryRecordsByPropertyValue("RoleAssignment",
                    "NodeObjectGuid", workerNodeId) where record["Role"] == ((int)role).ToString() select record;

            if(nodeRoleRows.Count() > 0)
            {
                log.Info($"RemoveRoleAssignment  role{role} on Node {workerNodeId}");
                DeactivateRoleLocally(new RoleDataAccessor(nodeRoleRows.First()));
            }
        }

        /// <summary>
        /// The key is the enum name of the role, and Dictionary.Add throws on a second registration
        /// for the same role, so each role has at most one assigner.
        /// </summary>
        public void RegisterRoleAssigner(eRole role, IRoleAssigner roleAssigner)
        {
            log.Debug($"add assigner for role: {role} roleAssigner:{roleAssigner} ");
            roleAssigners.Add(role.ToString(), roleAssigner);
        }

        /// <summary>
        /// The handler is registered with the factory before Initialize, which gives it this
        /// manager as a back-reference.
        /// </summary>
        public void RegisterRoleActivator(eRole role, IRoleActivationHandler roleActivator)
        {
            this.roleHandlerFactory.RegisterRoleHandler((eRole)role, roleActivator);
            roleActivator.Initialize(this);
        }

        /// <summary>
        /// Single throws unless exactly one node has the requested id, and First throws when that
        /// node holds no assignment for the role, so these cases surface as exceptions rather than
        /// as a Failed status.
        /// </summary>
        public FreeRoleResponse FreeRole(FreeRoleRequest request)
        {
            IEnumerable<paRecord> allNodes = monitorCluster.DBCatalog["Coordinator"].Query("Nodes");
            var node1 = allNodes.Select(n => new NodeDataAccessor(n)).Single(n => n.Id == request.NodeId);

            var query = monitorCluster.DBCatalog["Coordinator"].Query("RoleAssignment").Select(n => new RoleDataAccessor(n)).Where(n => n.Role == request.Role);
            var roleDesc = query.Where(n => n.NodeId == request.NodeId).First();

            var roleAssigner = GetRoleAssigner(request.Role);
            // The assigner's boolean result maps to Removed on true and Failed on false.
            bool res = roleAssigner.DeActivateRole(node1);

            return new FreeRoleResponse { Status = res ? eRoleStatus.Removed : eRoleStatus.Failed };

        }

        /// <summary>
        /// Only the coordinator processes the request; any exception while locating the node or
        /// removing it from its roles is returned in Error instead of being thrown.
        /// </summary>
        public MaintananceResposnse EnterMaintananceMode(MaintananceModeRequest request)
        {
            try
            {
                if (stateMachine.AssertPosition(MembershipType.Coordinator) == false)
                {
                    return new MaintananceResposnse { Success = false, Error = $"monitor {monitorCluster.LocalNode.ID} is not a master node" };
                }

                var node = monitorCluster.GetNode(request.NodeId);
                NodeDataAccessor nodeDesc = new NodeDataAccessor(node.NodeRecord);
                RemoveNodeFromRoles(nodeDesc.GetRecord());

            }
            catch (Exception ex)
            {
                return new MaintananceResposnse { Success = false, Error = ex.Message };
            }

            return new MaintananceResposnse() { Success = true };
        }

        public ITemplateActivator TemplateActivator
        {
            get
            {
                return this.templateActivator;
            }
        }

        public bool IsInMaintananceMode
        {
            get
            {
                return maintenanceModeEnabled;
            }
            set
            {
                maintenanceModeEnabled = value;
            }
        }

        public IRoleActivator GetRoleActivator()
        {
            return this.roleActivator;
        }
        /// <summary>
        /// Assignments that no longer exist are ignored. A Removed status is turned into a
        /// deactivation by the role's assigner, and nothing happens if the node is no longer known
        /// to the cluster. Any other status is stored through UpdateRoleStatus with an empty
        /// message.
        /// </summary>
        public void ReceiveAssignmentStatus(string assignmentId, eRoleStatus status)
        {
            if (stateMachine.AssertPosition(MembershipType.Coordinator) == false)
            {
                return;
            }
            //check that the record exists            
            paRecord assignmentRecord = recordsDb.GetRecord("RoleAssignment", assignmentId);

            if (assignmentRecord == null)
            {
                return;
            }

            RoleDataAccessor data = new RoleDataAccessor(assignmentRecord);

            if (status == eRoleStatus.Removed)
            {
                string nodeId = data.NodeId;
                ClusterNode node = monitorCluster.Nodes.GetNode(nodeId);

                if (node != null)
                {
                    bool res = GetRoleAssigner(data.Role).DeActivateRole(new NodeDataAccessor(node.NodeRecord));
                }
            }
            else
            {
                UpdateRoleStatus(data, status, string.Empty);
            }
        }

        private IMonitorClientsComponent monitorClientsCache;

        /// <summary>
        /// sends the role manager service an update on the status of an activation process
        /// </summary>
        /// <param name="request"></param>
        public void SendUpdateOnRoleActivationStatus(ReportRoleActivationStatusRequest request)
        {
            try
            {
                var coodinatorNode = clusterController.Cluster.Coordinator;
                if (coodinatorNode == null)
                {
                    return;
                }
                
                coodinatorNode.CreateClient<IRoleManagerService>("RolesService").Proxy.ReportRoleActivationStatus(request);
            }
            catch (Exception ex)
            {
                log.Error("Failed to notify the coordinator with the role activation state changes.", ex);
            }
        }

        #endregion

        #region Private Methods

        #region inits and events

        /// <summary>
        /// Watches every record of the "RoleAssignment" table. The dispatch handler is attached
        /// before Activate, so ProcessRoleReplication is already in place when the observable
        /// starts delivering changes.
        /// </summary>
        private void CreateRoleAssignmentObservable()
        {
            roleAssignmentObservable = monitorCluster.GetRecordsDB().CreateRecordObservable(new ResourceDescriptor("RoleAssignment",
                RecordsDBQueryType.Records));

            DBObservable<paRecord, AddRecordEventArgs, RemoveRecordEventArgs, UpdateRecordEventArgs> dbObservable =
                roleAssignmentObservable.OnDispatch(ProcessRoleReplication);

            roleAssignmentObservable.Activate();
        }

        /// <summary>
        /// A mask reported while a health check runs is dropped rather than queued. Otherwise it
        /// overwrites the previous mask for that node, so only the latest report per node is kept.
        /// </summary>
        public void UpdateActiveRoleMask(string nodeId, int activeRoleMask)
        {
            lock (activeRoleMaskLock)
            {
                if (healthCheckRunning)
                {
                    return;
                }
            }

            lock (activeRoleMaskByNodeLock)
            {
                activeRoleMaskByNode[nodeId] = activeRoleMask;
            }
        }

        /// <summary>
        /// recordsDb is bound first because every later step and the API methods query it.
        /// </summary>
        public override void Start()
        {
            recordsDb = monitorCluster.DBCatalog["Coordinator"];

            var roleActivatorService = new RoleActivatorService(this.stateMachine, this.roleActivator, this.clusterController);
            var roleAssignmentService = new RoleManagerService(this);

            // The role activator and role manager services are exposed on the local node under the
            // names that SendUpdateOnRoleActivationStatus and other nodes use to reach them.
            var service = monitorCluster.LocalNode.CreateService<IRoleActivatorService>(roleActivatorService, "RoleActivatorService");
            var service2 = monitorCluster.LocalNode.CreateService<IRoleManagerService>(roleAssignmentService, "RolesService");

            CreateRoleAssignmentObservable();

            StartRemediationTimer();

            StartHealthCheckTimer();

            // Outbound server start failures and monitor-client template updates are subscribed
            // last, after the timers are running.
            outboundServerStatusProvider = system.GetProvider<IOutboundAgentServerStatusProvider>();
            outboundServerStatusProvider.OutboundServerStartFailed += OnOutboundServerFailed;

            MonitorClients.MonitorClientsTemplateUpdate += OnMonitorClientsUpdated;

        }

        #endregion

        #endregion

    }
}
