/*
 * Assembles and wires a cluster controller, in two phases. Build publishes a service factory
 * through ServiceDirector, builds a MonitorCluster sized from the configuration, lets the subclass
 * set up querying and supply components, registers a WebSocket channel manager, wraps cluster and
 * components in a ClusterController, and attaches the default behaviors. Several steps publish
 * services that later steps read back from ServiceDirector, so the call order inside Build
 * matters. RegisterComponenets is the second phase: it initializes the controller with an engine
 * and then hands off to the subclass. The subclass can draw on the helpers here for role assigners
 * and activators, listeners, the status component, the partition adapter and health checks.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.WebSocket;
using ZalriVio.WebSocket.SocketIO;
using FolderTreeSync;
using paClient.Core;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ConfigurationService;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorStatus;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.WebSocket;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Subclasses must supply the query provider, the component list, controller component
    /// registration and the view node role activator; the virtual hooks let them replace any other
    /// piece.
    /// </summary>
    public abstract class ClusterFactory : IClusterFactory
    {
        protected ClusterFactory()
        {
        }

        /// <summary>
        /// Builds the controller in a fixed order; each step below depends on services or objects
        /// produced by the steps before it.
        /// </summary>
        public IClusterController Build()
        {
            // Must run first: BuildMonitorCluster reads IServiceFactory back from ServiceDirector
            // with GetService.
            InitServiceFactory();

            var monitorCluster = BuildMonitorCluster();
            // The subclass hook runs only once the cluster structure exists, because it receives
            // that cluster.
            InitClusterQueryProvider(monitorCluster);

            // The components come from the subclass and are handed unchanged to the
            // ClusterController constructor below.
            var clusterComponents = GetClusterComponents(monitorCluster);

            // Registered before the controller is created; the message creator is bound to this
            // cluster.
            InitWebSocketManager(monitorCluster);

            var clusterController = new ClusterController(monitorCluster, clusterComponents);

            // Behaviors are created after the controller because at least one of them takes the
            // controller in its constructor.
            var initialBehaviors = CreateInitialBehaviors(clusterController);

            clusterController.RegisterBehaviors(initialBehaviors);

            // Registered last; nothing else in Build reads this service.
            InitActionPermissionsEvaluator();

            return clusterController;
        }

        protected virtual void InitActionPermissionsEvaluator()
        {
            ServiceDirector.SetService<IActionApiValidationHandlerFactory>(new ActionApiValidationHandlerFactory());
        }

        protected virtual void InitServiceFactory()
        {
            ServiceDirector.SetService<IServiceFactory>(new ServiceFactory());
        }

        protected abstract void InitClusterQueryProvider(MonitorCluster monitorCluster);
        protected abstract IClusterComponent[] GetClusterComponents(MonitorCluster monitorCluster);
        
        /// <summary>
        /// Forwards WebSocket API events to the performance logger. It turns the parameter sequence
        /// into an array, passes null when no parameters are given, and always sends null as the
        /// second argument.
        /// </summary>
        private void OnReportWebSocketAPIEvent(string eventName, string text, System.Collections.Generic.IEnumerable<System.Tuple<string, object>> additionalParams)
        {
            QueryAPIPerformanceLogger.ReportEvent(eventName, null, text, additionalParams?.ToArray());
        }

        public virtual void InitWebSocketManager(MonitorCluster cluster)
        {
            ServiceDirector.SetService<IWebSocketChannelManager>(new WebSocketChannelManager(new SocketIoChannelCreator(), new MonitorMessageCreator(cluster), OnReportWebSocketAPIEvent));
        }

        /// <summary>
        /// The node count comes from GetConfiguration, so an override of that method changes the
        /// cluster size. The service factory must already be registered by InitServiceFactory.
        /// </summary>
        protected virtual MonitorCluster BuildMonitorCluster()
        {
            ClusterConfiguration.ClusterConfiguration config = GetConfiguration();
            var structure = new ClusterMonitorBuilder(null)
            {
                NumberOfNodes = config.NumerOfNodes,
                ServiceFactory = ServiceDirector.GetService<IServiceFactory>()
            }.BuildStructure();

            return structure;
        }

        /// <summary>
        /// Init runs before the subclass registrations, so those registrations see a controller
        /// already bound to the engine.
        /// </summary>
        public virtual void RegisterComponenets(ISystem engine, IClusterController controller)
        {
            controller.Init(engine);
            RegisterControllerComponents(engine, controller);
        }

        public abstract void RegisterControllerComponents(ISystem engine, IClusterController controller);
        
        /// <summary>
        /// One role handler factory instance is shared by the activator and the manager, so both
        /// resolve roles through the same factory.
        /// </summary>
        public virtual IRoleManager InitRoleManager(MonitorCluster monitorCluster)
        {
            ITemplateActivator templateActivator = new TemplatesActivator();
            IRoleHandlerFactory roleFactory = new RoleHandlerFactory();
            IRoleActivator roleActivator = new RoleActivator(monitorCluster, roleFactory);
            IRoleManager roleManager = new RoleManager(monitorCluster, templateActivator, roleActivator, roleFactory);
            return roleManager;
        }

        /// <summary>
        /// The storage is created once and shared by the assigner, the divider and the manager, so
        /// all three work over the same partition data.
        /// </summary>
        protected virtual IPartitionManager InitPartitionManager(MonitorCluster monitorCluster)
        {
            // Backed by the catalog entry named "Coordinator"; the constant is passed through as
            // is.
            var storage = new PartitionStorage(monitorCluster.DBCatalog["Coordinator"], 5);
            IPartitionAssigner assigner = new PartitionAssigner(monitorCluster, storage);
           
            // The system is looked up with TryGetService rather than GetService, unlike most
            // lookups in this class.
            IPartitionDivider divider = new PartitionDivider(storage, monitorCluster, ServiceDirector.TryGetService<ISystem>());
            IPartitionManager manager = new PartitionManager(storage, monitorCluster, assigner, divider);
            return manager;
        }

        public virtual IClusterJoinProvider InitClusterJoinProvider(MonitorCluster cluster)
        {
            return new ClusterJoinProvider(cluster);
        }

        protected virtual AssociationNodeManager InitAssociationNodeManager(MonitorCluster monitorCluster)
        {
            // The second constructor argument is deliberately passed as null.
            return new AssociationNodeManager(monitorCluster, null);
        }

        protected virtual IClusterComponent CreateMonitorConfigurationListener(MonitorCluster cluster)
        {
            return new MonitorsConfigurationListener(cluster);
        }

        protected virtual IClusterComponent InitActionsProvider()
        {
            return new Actions.ClusterActionProvider();
        }

        protected virtual IClusterComponent CreateReplicationManager()
        {
            return new StateReplicationManager();
        }

        protected virtual IClusterComponent CreateStateMachine()
        {
            return new MonitorStateMachine();
        }

        /// <summary>
        /// Returns the default behaviors that Build registers on a new controller. The numeric
        /// arguments are passed straight to the behavior constructors. Only the report behavior
        /// receives the controller.
        /// </summary>
        protected virtual IClusterBehavior[] CreateInitialBehaviors(IClusterController contrller)
        {
            var behaviors = new IClusterBehavior[]
            {
                new ManageRemoteObservableBehavior(),
                new MonitorNodesStatusBehavior(3, 1),
                new ReportNodesStatusBehavior(contrller, 3),
                new ClearDiagnosticBehavior(),
            };
            return behaviors;
        }

        protected virtual IClusterComponent InitActionNotificationProvider()
        {
            return new Actions.ClusterNotificationProvider();
        }


        /// <summary>
        /// Builds the status component from the engine's repository tree provider and the
        /// controller's cluster, then registers it with the controller.
        /// </summary>
        protected virtual void RegisterMonitorStatusComponenet(IClusterController controller, ISystem engine)
        {
            var statusComponenet = new MonitorStatusComponent(engine.GetProvider<ZalriVio.Client.Records.IRepositoryTree>(), controller.Cluster);
            controller.RegisterComponenet(statusComponenet);
        }

        /// <summary>
        /// Reads controller.PartitionManager, so the partition manager must already be set on the
        /// controller before this runs.
        /// </summary>
        protected virtual void RegisterConfigurationAdapters(IClusterController controller, ISystem engine)
        {
            IPartitionManager partitionManager = controller.PartitionManager;
            var partitionAdapter = new PartitionConfigurationAdapter(partitionManager, ServiceDirector.GetService<IPublicConfiguration>());
            controller.RegisterComponenet(partitionAdapter);
        }

        /// <summary>
        /// Reuses an IClusterMasterListener already registered in ServiceDirector. Otherwise it
        /// builds one from the registered master service and independent sites helper. Either way
        /// the listener is registered as a behavior, not as a component.
        /// </summary>
        protected virtual void RegisterMasterListener(IClusterController controller, ISystem engine)
        {
            IClusterMasterListener masterListener = ServiceDirector.TryGetService<IClusterMasterListener>();
            if (masterListener == null)
            {
                IClusterMasterService masterService = ServiceDirector.GetService<IClusterMasterService>();
                IIndependentSitesHelper independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>();
                masterListener = new ClusterMasterListener(masterService, controller, engine.GetProvider<IPublicConfiguration>(), independentSitesHelper);
            }
            controller.RegisterBehavior(masterListener);
        }

        /// <summary>
        /// The ISystem service is cast directly to paConsoleEngine, so any other engine type makes
        /// this throw InvalidCastException.
        /// </summary>
        protected void RegisterLicenseBreachHandler(IClusterController controller)
        {
            var engine = (paConsoleEngine)ServiceDirector.GetService<ISystem>();
            controller.RegisterBehavior(new AgentsManagement.Stats.LicenseBreachHandler(controller, engine.GetProvider<InformationSources.IInformationSourceManager>()));
        }

        /// <summary>
        /// Both health check dependencies are resolved with GetService, so they must be registered
        /// before this is called.
        /// </summary>
        public void RegisterClusterHealthCheckBehavior(IClusterController controller)
        {
            var clusterHealthCheckBehavior = new ClusterHealthCheckBehaviour(
                ServiceDirector.GetService<ClusterHealthCheck.IHealthCheckManager>(),
                ServiceDirector.GetService<ClusterHealthCheck.IHealthCheckService>());
            controller.RegisterBehavior(clusterHealthCheckBehavior);
        }

        /// <summary>
        /// Starts as a fresh default configuration; the private setter means only this class can
        /// replace it, and GetConfiguration returns it unless overridden.
        /// </summary>
        public ClusterConfiguration.ClusterConfiguration Configuration { get; private set; } = new ClusterConfiguration.ClusterConfiguration();

        /// <summary>
        /// Registers an assigner and, for most roles, an activator with the controller's role
        /// manager. It reads RoleManager, PartitionManager and the IMonitorsConfigurationListener
        /// and IAssociationNodeManager components from the controller, so those must be in place
        /// first.
        /// </summary>
        protected virtual void BuildDataNodeTemplateAndRoles(IClusterController controller, ISystem engine)
        {
            var monitoringRoleAssigner = new MonitoringRoleAssigner(controller.RoleManager, controller.PartitionManager);
            var folderAggreagationAssigner = new FolderAggreagationRoleAssigner(controller.RoleManager, controller.Cluster);
            var associationNodeAssigner = new IndexNodeRoleAssigner(controller.Cluster, controller.RoleManager, controller.FindComponent<IMonitorsConfigurationListener>());
            var licenseAggregationRoleAssigner = new LicenseAggregationAssigner(controller.RoleManager, controller.Cluster);
            var brokerRoleAssigner = new BrokerRoleAssigner(controller.RoleManager, controller.Cluster, engine.GetProvider<IAdvancedSettingsComponent>(), engine.GetProvider<IAgentSettingsComponent>());
            var monitorsManagerRoleAssigner = new MonitorsManagerRoleAssigner(controller.Cluster, controller.RoleManager, controller.FindComponent<IMonitorsConfigurationListener>());
            var globalAggregationRoleAssigner = new GlobalAggregationRoleAssigner(controller.RoleManager, controller.Cluster, ServiceDirector.GetService<IIndependentSitesHelper>());
            var citrixIncidentManagerAssigner = new CitrixIncidentManagerRoleAssigner(ServiceDirector.GetService<ITreeItemUpdateDispatcher>(),
                controller.RoleManager, controller.Cluster, ServiceDirector.GetService<InformationSources.IInformationSourceEngine>());

            // Assigners are registered in one pass; each role key maps to the assigner created
            // above.
            controller.RoleManager.RegisterRoleAssigner(eRole.Monitoring, monitoringRoleAssigner);
            controller.RoleManager.RegisterRoleAssigner(eRole.FolderAggregation, folderAggreagationAssigner);
            controller.RoleManager.RegisterRoleAssigner(eRole.AssocIndex, associationNodeAssigner);
            // ViewNode gets its assigner here, but its activator only comes from the subclass's
            // RegisterViewNodeRoleActivator at the end.
            controller.RoleManager.RegisterRoleAssigner(eRole.ViewNode, new ViewRoleAssigner(controller.RoleManager));
            controller.RoleManager.RegisterRoleAssigner(eRole.LicenseAggregation, licenseAggregationRoleAssigner);
            controller.RoleManager.RegisterRoleAssigner(eRole.Broker, brokerRoleAssigner);
            controller.RoleManager.RegisterRoleAssigner(eRole.MonitorsManager, monitorsManagerRoleAssigner);
            controller.RoleManager.RegisterRoleAssigner(eRole.GlobalAggregation, globalAggregationRoleAssigner);
            controller.RoleManager.RegisterRoleAssigner(eRole.CitrixIncidentManager, citrixIncidentManagerAssigner);
            // A single settings instance is shared by the folder aggregation, global aggregation
            // and Citrix incident manager handlers.
            var rolesActivationSettings = new RolesActivationSettings();
            var monitoringActivationHandler = new MonitoringRoleActivationHandler(controller.Cluster, controller.PartitionManager, engine.GetProvider<Client.ClusterMonitor.ConfigurationService.IPartitionedRepositoryTreeADapter>(), ServiceDirector.GetService<IPublicConfiguration>(), engine.GetProvider<InformationSources.IInformationSourceManager>(), engine.GetProvider<InformationSources.IAggregationMetricsManager>(), engine.TaskScheduler, engine.GetProvider<IRecordsDB>());
            var folderAggregationActivationHandler = new FolderAggregationActivationHandler(controller.Cluster, engine.GetProvider<IRepositoryTree>(), engine.GetProvider<IAllowedFolderPathProvider>(), engine.GetProvider<AgentsManagement.Stats.IndependentSites.ILocalAggregationStatsInspector>(), rolesActivationSettings);
            var licenseAggregationActivationHandler = new LicenseAggregationActivationHandler(controller.Cluster, engine.GetProvider<IIndependentSitesHelper>(), engine.GetProvider<AgentsManagement.Stats.IndependentSites.ILocalAggregationStatsInspector>());
            var brokerActivationHandler = new BrokerRoleActivationHandler(engine.TaskScheduler);
            var monitorsManagerActivationHandler = new MonitorsManagerActivationHandler();
            var globalAggregationActivationHandler = new GlobalAggregationRoleActivator(engine.GetProvider<ITaskScheduler>(), controller.Cluster, engine.GetProvider<IRepositoryTree>(), engine.GetProvider<IIndependentSitesHelper>(), engine.GetProvider<IIndependentSitesClientManager>(), engine.GetProvider<IAllowedFolderPathProvider>(), engine.GetProvider<AgentsManagement.Stats.IndependentSites.IGlobalAggregationStatsInspector>(), rolesActivationSettings);
            var citrixIncidentManagerActivationHandler = new CitrixIncidentManagerActivationHandler(engine.GetProvider<ITaskScheduler>(), controller.Cluster, engine.GetProvider<IRecordsDB>(), rolesActivationSettings, engine.GetProvider<IComputersComponent>(), engine.GetProvider<IRepositoryTree>());

            // Activators are registered after all the assigners above, each under the same role
            // key as its assigner.
            controller.RoleManager.RegisterRoleActivator(eRole.Monitoring, monitoringActivationHandler);
            controller.RoleManager.RegisterRoleActivator(eRole.FolderAggregation, folderAggregationActivationHandler);
            controller.RoleManager.RegisterRoleActivator(eRole.LicenseAggregation, licenseAggregationActivationHandler);
            controller.RoleManager.RegisterRoleActivator(eRole.Broker, brokerActivationHandler);
            controller.RoleManager.RegisterRoleActivator(eRole.GlobalAggregation, globalAggregationActivationHandler);
            controller.RoleManager.RegisterRoleActivator(eRole.CitrixIncidentManager, citrixIncidentManagerActivationHandler);
            // The ActiveCoordinator assigner is registered here, among the activators, without a
            // matching activator until further down.
            controller.RoleManager.RegisterRoleAssigner(eRole.ActiveCoordinator, new CoordinatorRoleAssigner(controller.RoleManager));
            controller.RoleManager.RegisterRoleActivator(eRole.MonitorsManager, monitorsManagerActivationHandler);

            // Both coordinator activators take the whole controller and engine instead of
            // individual providers.
            controller.RoleManager.RegisterRoleAssigner(eRole.BackupCoordinator, new BackupCoordinatorRoleAssigner(controller.RoleManager, controller.Cluster));
            controller.RoleManager.RegisterRoleActivator(eRole.BackupCoordinator, new BackupCoordinatorRoleActivationHandler(controller, engine));
            controller.RoleManager.RegisterRoleActivator(eRole.ActiveCoordinator, new CoordinatorRoleActivationHandler(controller, engine));


            // Looks up the association node manager among the controller's components at
            // registration time.
            controller.RoleManager.RegisterRoleActivator(eRole.AssocIndex, new IndexNodeRoleActivator(controller.FindComponent<IAssociationNodeManager>()));
            RegisterViewNodeRoleActivator(controller, engine);
        }

        protected abstract void RegisterViewNodeRoleActivator(IClusterController controller, ISystem engine);

        /// <summary>
        /// The single point BuildMonitorCluster uses to obtain settings; overriding it replaces the
        /// Configuration property as the source.
        /// </summary>
        protected virtual ClusterConfiguration.ClusterConfiguration GetConfiguration()
        {
            return Configuration;
        }

        /// <summary>
        /// Fills the "Main" catalog entry from the engine's records database only when it is empty,
        /// so an existing entry is kept.
        /// </summary>
        protected virtual void EnsureMainSchemaInCatalog(IClusterController controller, ISystem engine)
        {
            if (controller.Cluster.DBCatalog["Main"] == null)
            {
                controller.Cluster.DBCatalog["Main"] = engine.GetProvider<IRecordsDB>();
            }
        }
    }
}
