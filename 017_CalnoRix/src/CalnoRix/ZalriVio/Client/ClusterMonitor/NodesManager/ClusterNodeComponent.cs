/*
 * Registers a set of named services on the local cluster node and owns the timers that expire
 * cached query results. The constructor receives the continual-query collaborators and the gateway
 * query provider. Initialize then captures the controller, its cluster and the system, and builds
 * a JSON query provider with two-minute result retention. Start must follow Initialize: it
 * resolves providers from the system, starts node services and retention or cleanup timers,
 * collects their returned handles, and creates each service on monitorCluster.LocalNode. Stop
 * disposes the collected handles and the management service.
 */
using System;
using Common.Logging;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Stats;
using ZalriVio.Common;
using CalnoRix.ZalriVio.Client.ClusterMonitor.CitrixRegistrationState;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterControllers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.ClusterMonitor.GraphConnector;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.UserMembership;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;
using CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records.DB;
using ClusterGateway.Driver;
using ClusterGateway.ResultCache;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Client.Throttling;
using ZalriVio.ClusterMonitor.Shared.DataStructure;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager
{
    /// <summary>
    /// Handles cluster gateway connectivity and exposes CalnoRix services and sync capabilities to other cluster nodes using cluster gateway.
    /// Provides access to cluster nodes query service
    /// </summary>
    public class ClusterNodeComponent : ClusterComponent, IClusterControllerComponent
    {
        /// <summary>
        /// Collects the disposable returned by each start call in Start, so the single Dispose in
        /// Stop releases all of them together.
        /// </summary>
        private DisposableContainer diposableContainer = new DisposableContainer();
        /// <summary>
        /// Created in Initialize from the controller's cluster, so it stays null until Initialize
        /// runs, and GetQueryDriver returns null before then.
        /// </summary>
        private RemoteDataAccess.JsonProviders.ClusterQueryProvider jsonQueryProvider;
        /// <summary>
        /// Kept in a field, unlike the other services created in Start, so Stop can dispose it; it
        /// stays null until Start reaches its creation.
        /// </summary>
        private Actions.MonitorManagementService monitorManagementService;
        /// <summary>
        /// These readonly collaborators come only through the constructor; Start shares the runners
        /// manager between the node query provider and the continual node query service.
        /// </summary>
        private readonly IContinualQueryDriverManager<QueryParams, Schema.ZalriVioRecordData> continualQueryDriverManager;
        private readonly ContinualQueryRunnersManager continualQueryRunnersManager;
        private readonly ClusterQueryProvider<QueryParams, Schema.ZalriVioRecordData> gatewayClusterQueryProvider;
        private readonly ClusterQueryProvider<QueryParams, Schema.ZalriVioRecordData> continualQueryProvider;
        private readonly ViewNodeResultsCache<QueryParams, Schema.ZalriVioRecordData> continualQueryCache;
        /// <summary>
        /// Cluster, system and controller are set only by Initialize; Start dereferences all three,
        /// so calling Start first throws a NullReferenceException.
        /// </summary>
        private MonitorCluster monitorCluster;
        private ISystem system;
        private IClusterController controller;

        /// <summary>
        /// Only stores its arguments; no timer starts and no service is registered until Start
        /// runs.
        /// </summary>
        public ClusterNodeComponent(
            IContinualQueryDriverManager<QueryParams, Schema.ZalriVioRecordData> continualQueryDriverManager,
            ClusterQueryProvider<QueryParams, Schema.ZalriVioRecordData> gatewayClusterQueryProvider,
            ContinualQueryRunnersManager continualQueryRunnersManager,
            ClusterQueryProvider<QueryParams, Schema.ZalriVioRecordData> continualQueryProvider,
            ViewNodeResultsCache<QueryParams, Schema.ZalriVioRecordData> continualQueryCache)
        {
            this.continualQueryDriverManager = continualQueryDriverManager;
            this.gatewayClusterQueryProvider = gatewayClusterQueryProvider;
            this.continualQueryRunnersManager = continualQueryRunnersManager;
            this.continualQueryProvider = continualQueryProvider;
            this.continualQueryCache = continualQueryCache;
        }

        /// <summary>
        /// Must run before Start, which reads every field assigned here.
        /// </summary>
        public void Initialize(IClusterController controller, ISystem system)
        {
            this.controller = controller;
            this.monitorCluster = controller.Cluster;
            this.system = system;

            this.jsonQueryProvider = new RemoteDataAccess.JsonProviders.ClusterQueryProvider(monitorCluster);
            // The two-minute retention is set here, ahead of the retention timer that Start begins
            // on this provider.
            this.jsonQueryProvider.ResultCacheRetention = TimeSpan.FromMinutes(2);
        }

        public override void Start()
        {
            // Providers resolved here are shared below: allowedPathProvider feeds the node query
            // provider, the data node service, the test query endpoint and the permission
            // evaluator, and repositoryTree feeds the node query provider and the graph connector.
            var repositoryTree = system.GetProvider<CalnoRix.ZalriVio.Client.Records.IRepositoryTree>();
            var allowedPathProvider = system.GetProvider<RemoteDataAccess.IAllowedFolderPathProvider>();
            // One node query provider instance backs both DataNodeService and the test query
            // endpoint.
            var nodesquery = new RemoteDataAccess.NodeQueryProvider(monitorCluster.DBCatalog, allowedPathProvider, repositoryTree, continualQueryRunnersManager);
            var nodeServices = new DataNodeService(monitorCluster, allowedPathProvider, nodesquery);
            // The action provider goes to both the management actions service and the graph
            // connector; the notification provider goes to the action notification service.
            var actionProvider = controller.FindComponent<Actions.IClusterActionProvider>();
            var notificationProvider = controller.FindComponent<Actions.IClusterNotificationProvider>();
            var db = system.GetProvider<IRecordsDB>();
            // Each start call returns a handle that goes into the container; the four retention
            // timers cover the JSON provider, the gateway and continual query providers, and the
            // continual-query cache.
            diposableContainer.Add(nodeServices.Start());
            diposableContainer.Add(jsonQueryProvider.StartRetentionTimer());
            diposableContainer.Add(gatewayClusterQueryProvider.StartRetentionTimer());
            diposableContainer.Add(continualQueryProvider.StartRetentionTimer());
            diposableContainer.Add(continualQueryCache.StartRetentionTimer());
            // Each CreateService call registers an implementation under its interface type and the
            // given name; some names differ from their types, for example the performance service
            // is registered as "PerformanceStatus".
            monitorCluster.LocalNode.CreateService<global::ZalriVio.ClusterMonitor.IDataNodeService>(nodeServices, "DataNodeService");
            monitorCluster.LocalNode.CreateService<IMemberNodeService>(new global::ZalriVio.ClusterMonitor.Shared.DataStructure.MemberNodeService(controller), "MemberNodeService");
            monitorCluster.LocalNode.CreateService<ClusterHealthCheck.IPerformanceNodeDataService>(new PerformanceNodeDataService(), "PerformanceStatus");
            monitorCluster.LocalNode.CreateService<global::ZalriVio.ClusterMonitor.IActionService>(new ActionService(monitorCluster, system), "ActionService");
            monitorCluster.LocalNode.CreateService<global::ZalriVio.ClusterMonitor.Shared.Interfaces.IClusterNodesManager>(new ClusterNodesManager(controller), "NodesManager");
            monitorCluster.LocalNode.CreateService<ITestQueryService>(new TestQueryEndpoint(monitorCluster, allowedPathProvider, nodesquery), "ITestQueryService");
            monitorCluster.LocalNode.CreateService<ITestEndpoint>(new TestEndpoint(controller, system), "TestEndpoint");
            monitorCluster.LocalNode.CreateService<IActionArgumentService>(new ActionArgumentService(monitorCluster), "ActionArgumentService");
            monitorCluster.LocalNode.CreateService<global::ZalriVio.ClusterMonitor.Shared.Interfaces.IWelteTia>(new WelteTia(), "WelteTia");
            monitorCluster.LocalNode.CreateService<RemoteDataAccess.Interfaces.IGetKeysService>(new GetKeysService(), "GetKeysService");
            // The topology service's cleanup timers are started and their handle collected before
            // the service itself is registered.
            var TopologyServices = new RemoteDataAccess.TopologyProviderService(monitorCluster);
            diposableContainer.Add(TopologyServices.StartCleanupTimers());
            monitorCluster.LocalNode.CreateService<ITopologyService>(TopologyServices, "TopologyService");
            monitorCluster.LocalNode.CreateService<IClusterActionsService>(new Actions.ClusterActionsService(actionProvider), "MgmtActions");
            // This service gets a SiteMap built from the cluster's sites, whereas the permission
            // evaluator below uses the ISiteMap resolved from the system.
            monitorCluster.LocalNode.CreateService<IUserMembershipService>(new global::FolderTreeSync.ClusterUserMembershipService(monitorCluster, new SiteMap(monitorCluster.Sites)), "UserMembershipService");
            // Shares jsonQueryProvider, the same instance that GetQueryDriver returns.
            monitorCluster.LocalNode.CreateService<IGraphConnectorService>(new GraphConnectorService(controller, repositoryTree, actionProvider, jsonQueryProvider), "GraphConnector");
            monitorCluster.LocalNode.CreateService<IClusterActionNotificationService>(new ClusterActionNotificationService(notificationProvider), "ActionNotificationService");
            monitorCluster.LocalNode.CreateService<IConnectionReservationService>(new global::FolderTreeSync.ConnectionReservationService(system.GetProvider<global::FolderTreeSync.IReservationSource>(), system.GetProvider<IConnectionsMetricsLogger>()), "ConnectionReservationService");
            monitorCluster.LocalNode.CreateService<IOutboundConnectionsService>(new global::FolderTreeSync.OutboundConnectionsService(system.GetProvider<global::FolderTreeSync.IAgentConnectionService>()), "OutboundConnectionService");
            // This service's stats controller comes from ServiceDirector rather than from the
            // system providers used elsewhere.
            monitorCluster.LocalNode.CreateService<IMonitorCredSynchronizerService>(new MonitorCredSynchronizerService(CalnoRix.Services.ServiceDirector.GetService<CalnoRix.ZalriVio.Stats.IStatsController>()), "MonitorCredentialsSynchronizerService");
            monitorCluster.LocalNode.CreateService<IOutboundExtensionService>(new OutboundExtensionService(system.GetProvider<IAgentConnectionProvider>()), "OutboundExtensionService");
            monitorManagementService = new MonitorManagementService(monitorCluster, system);
            monitorCluster.LocalNode.CreateService<IMonitorManagementService>(monitorManagementService, "MonitorManagerService");
            monitorCluster.LocalNode.CreateService<ISiteLevelPermissionEvaluatorService>(new SiteLevelPermissionEvaluator(monitorCluster, allowedPathProvider, db, system.GetProvider<ISiteMap>()), "SiteLevelPermissionEvaluatorService");

            // Combines the injected driver manager with the runners manager that also backs the
            // node query provider.
            var continualNodeQueryService = new ContinualNodeQueryService(continualQueryDriverManager, continualQueryRunnersManager);
            monitorCluster.LocalNode.CreateService<IContinualQueryDataNodeService<Schema.ZalriVioRecordData>>(continualNodeQueryService, "ContinualNodeQueryService");
            // Uses the same records DB resolved for the site-level permission evaluator.
            monitorCluster.LocalNode.CreateService<IRegistrationFailureEventsService>(new RegistrationFailureEventsService(db), "RegistrationFailureEventsService");
        }

        /// <summary>
        /// The JSON query provider that communicates with the cluster gateway and provides access to actual queries
        /// </summary>
        public RemoteDataAccess.JsonProviders.ClusterQueryProvider GetQueryDriver()
        {
            return jsonQueryProvider;
        }

        /// <summary>
        /// Returns the constructor-injected provider, which is available even before Initialize or
        /// Start.
        /// </summary>
        public ClusterQueryProvider<QueryParams, Schema.ZalriVioRecordData> GetGatewayClusterQueryDriver()
        {
            return gatewayClusterQueryProvider;
        }

        public override void Stop()
        {
            // Releases every handle collected in Start; the services created on the local node are
            // not removed here.
            diposableContainer.Dispose();
            // Null-conditional because Stop can run without a completed Start, which leaves the
            // field null.
            monitorManagementService?.Dispose();
        }
    }
}
