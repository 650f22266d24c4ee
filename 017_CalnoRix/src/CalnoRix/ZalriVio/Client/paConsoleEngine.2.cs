/*
 * Builds and registers the client engine's services at startup in one ordered pass.
 * RegisterServices reuses the connections and observables thread pools from ServiceDirector when
 * they exist, creates named partitioned pools when they don't, and ties the observables pool's
 * regulator to the connections pool. It then creates providers, repositories, observers and
 * managers. Most are stored in engine fields through InitializeService; others are published with
 * ServiceDirector.SetService. The order of calls matters, because later constructors and lambdas
 * read fields and services set by earlier lines. The isMonitor flag decides whether the triggers
 * observer is built and registered, and the method ends by wiring event handlers and starting the
 * database observers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriVio.PowerShell.Common;
using ZalriVio.WCFConnector.Engines;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.EventLog;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.SharedCredentialsSync;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.ConfigurationChanges;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.Data;
using CalnoRix.ZalriVio.Client.Analytics;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Incidents.Observer;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.OutboundExtensionConnection;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.MonitorRecord;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Core.CalnoRix.Security.Sessions;
using CalnoRix.Core.CalnoRix.Security.Sessions.Services;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client
{
    public partial class paConsoleEngine : IServiceProvider, ISystem, IComponentDependenciesProvider, IEventLog, ICloudServicesConsumer
    {
        /// <summary>
        /// Runs the whole registration sequence. Each InitializeService call gets its engine field
        /// by ref together with a factory lambda, so the field can be filled in during that call.
        /// Any line that later reads such a field must stay below the call that fills it.
        /// </summary>
        private void RegisterServices(bool isMonitor)
        {
            // The numbered debug markers ("Init 1", "Init 2", "Init 3") show in the log how far
            // registration got before a failure.
            log.DebugFormat("Init 1");
            this.InitializeService<IZalriVioRemoting, ZalriVioRemoting>(ref zalriVioRemoting, () => new ZalriVioRemoting());
            log.DebugFormat("Init 2");
            // Both pools are looked up with TryGetService first, so a pool already registered
            // elsewhere is reused rather than duplicated.
            IPartitionedTaskFactory<Guid> connectionsTaskFactory = ServiceDirector.TryGetService<IConnectionsThreadPool>();
            IObservablesThreadPool taskFactory = ServiceDirector.TryGetService<IObservablesThreadPool>();
            if (connectionsTaskFactory == null)
            {
                // No connections pool was registered, so a local one named "Connections" is built.
                // It also becomes the factory handed to InitializeService further down.
                PartitionedThreadPool<Guid> threadPool =
                    new PartitionedThreadPool<Guid>(true, "Connections");

                connectionsTaskFactory = threadPool;
            }
            if (taskFactory == null)
            {
                // Same fallback for the observables pool, named "Observables".
                taskFactory = new PartitionedThreadPool<Guid>(true, "Observables");
            }
            // The observables pool's regulator is pointed at the connections pool, whichever
            // instance was chosen above. The high threshold of 30000 is set above the low one of
            // 15000, and Enabled is set only after the target and both thresholds.
            taskFactory.Regulator.ForPool = connectionsTaskFactory;
            taskFactory.Regulator.HighThreshold = 30000;
            taskFactory.Regulator.LowThreshold = 15000;
            taskFactory.Regulator.Enabled = true;

            IObservableLoggerFactory loggerFactory = ServiceDirector.TryGetService<IObservableLoggerFactory>();
            // This one config provider instance is shared by the data provider, the margin
            // indicator, the configuration change manager and the MonitorWeightServiceManager
            // itself, so all four read the same configuration object.
            var weightRegulatorConfigProvider = new WeightRegulatorConfigProviderManager();
            var statsController = ServiceDirector.TryGetService<IStatsController>();
            var clusterController = ServiceDirector.TryGetService<IClusterController>();
            // The nested constructors build the weight service graph from the inside out before it
            // is published as IMonitorWeightServiceManager.
            ServiceDirector.SetService<IMonitorWeightServiceManager>(new MonitorWeightServiceManager(
                new MonitorWeightServiceDataProvider(
                    weightRegulatorConfigProvider,
                    new SignificantMarginIndicator(weightRegulatorConfigProvider),
                    new ConfigurationWeightChangeManager(weightRegulatorConfigProvider, statsController, clusterController)),
                    weightRegulatorConfigProvider));

            // The outbound connection manager is built from four components fetched with
            // GetService. It is published only under the IAgentsOutboundConnectionInfoProvider
            // interface.
            var outboundExtensionConnectionManager = new OutboundExtensionConnectionManager(
                ServiceDirector.GetService<IClusterController>(),
                ServiceDirector.GetService<IAdvancedSettingsComponent>(),
                ServiceDirector.GetService<IComputersComponent>(),
                ServiceDirector.GetService<IAgentSettingsComponent>());

            ServiceDirector.SetService<IAgentsOutboundConnectionInfoProvider>(outboundExtensionConnectionManager);

            // The factory lambda returns the connections pool picked above rather than a new
            // object, so partitionedTaskFactory holds that same pool.
            this.InitializeService<IPartitionedTaskFactory<Guid>, IPartitionedTaskFactory<Guid>>(ref partitionedTaskFactory, () => connectionsTaskFactory);

            this.InitializeService<ISchemaProvider, SchemaProvider>(ref schemaProvider, () => new SchemaProvider());
            this.InitializeService<IOrganizationProvider, OrganizationHashProvider>(ref organizationProvider, () => new OrganizationHashProvider());
            this.InitializeService<IRecordCreationProvider, RecordCreationProvider>(ref recordCreationProvider, () => new RecordCreationProvider());
            this.InitializeService<IStressProvider, RecordsStressProvider>(ref stressProvider, () => new RecordsStressProvider());
            this.InitializeService<ITimeProvider, SessionTimeProvider>(ref timeProvider, () => new SessionTimeProvider());
            this.InitializeService<IFolderTreeSyncConfigProvider, FolderTreeSyncConfigProvider>(ref folderTreeSyncConfigProvider, () => new FolderTreeSyncConfigProvider());

            // recordsDb and repositoryTree are filled here and at the paFolderTree line. They come
            // before the stress configuration adapter, whose lambda reads both fields when it
            // runs.
            this.InitializeService<IRecordsDB, RecordsDB>(ref recordsDb, () => new RecordsDB());
            this.InitializeService<ILocationChangesDispatcher, LocationChangesDispatcher>(ref locationChangesDispatcher, () => new LocationChangesDispatcher());
            this.InitializeService<IRepositoryTreeAdapter, RepositoryTreeAdapter>(ref repositoryTreeAdapter, () => new RepositoryTreeAdapter());
            this.InitializeService<IRepositoryTree, paFolderTree>(ref repositoryTree, () => new paFolderTree());
            // The lambda reads this.recordsDb and this.repositoryTree at the moment it is invoked,
            // not when it is written. Moving this line above either of their InitializeService
            // calls would hand the adapter whatever those fields held at that point.
            this.InitializeService<IRecordsStressConfigurationAdapter, RecordsStressConfigurationAdapter>(ref recordsStressConfigurationAdapter, () => new RecordsStressConfigurationAdapter(recordsDb, repositoryTree));
            this.InitializeService<IAllowedFolderPathProvider, AllowedFolderPathProvider>(ref allowedFolderPathProvider, () => new AllowedFolderPathProvider());

            this.InitializeService<IPermissionsEvaluationProvider, PermissionsEvaluationProvider>(ref permissionsEvaluator, () => new PermissionsEvaluationProvider());

            this.InitializeService<IAgentChannelFactory, AgentChannelFactory>(ref agentChannelFactory, () => new AgentChannelFactory());
            // A local passed by ref must be definitely assigned, hence the null initialiser.
            // Whatever InitializeService stores ends up in this local rather than in an engine
            // field.
            IExtensionConnectionProvider extensionConnectionProvider = null;
            this.InitializeService<IExtensionConnectionProvider, ExtensionConnectionProvider>(ref extensionConnectionProvider, () => new ExtensionConnectionProvider());
            this.InitializeService<IAuthKeyPairProvider, AuthKeyPairProvider>(ref authKeyPairProvider, () => new AuthKeyPairProvider());
            // The auth key pair provider is also published explicitly in ServiceDirector once
            // InitializeService has set the field.
            ServiceDirector.SetService<IAuthKeyPairProvider>(authKeyPairProvider);

            RegistryVerboseSettingsProvider auxiliaryProvider = new RegistryVerboseSettingsProvider();
            ComputerDeferredActionHandler computerDeferredHandler = new ComputerDeferredActionHandler(this.TreeItemUpdateDispatcher, this.ComputersComponent);

            this.InitializeService<IAgentsStateRepository, AgentStateRepository>(ref agentsStateRepository, () => new AgentStateRepository());
            this.InitializeService<IConnectionsMetricsLogger, ConnectionsMetricsLogger>(ref connectionsMetricsLogger, () => new ConnectionsMetricsLogger());
            this.InitializeService<IAgentConnectionProvider, AgentConnectionProvider>(ref agentConnectionProvider, () => new AgentConnectionProvider());
            this.InitializeService<IAgentDeploymentProvider, AgentDeploymentProvider>(ref agentDeploymentProvider, () => new AgentDeploymentProvider());
            // agentsManager is read later by the console action manager and, in monitor mode, by
            // the triggers observer, so it must be set before them.
            this.InitializeService<IAgentsManager, AgentsManager>(ref agentsManager, () => new AgentsManager());

            var EventRetention = this.ConfigurationManager.PrivateConfig.UserPreferences.EventsRetentionPeriod;
            this.InitializeService<IEventLogController, EventLogController>(ref eventLogController, () => new EventLogController());

            this.InitializeService<IAgentDeplymentRepositoryChangesAdapter, AgentDeplymentRepositoryChangesAdapter>(ref deploymentRepositoryChangesAdapter, () => new AgentDeplymentRepositoryChangesAdapter());
            this.InitializeService<ILinuxRecordsHandler, LinuxRecordsHandler>(ref linuxRecordsHandler, () => new LinuxRecordsHandler());
            this.InitializeService<IInformationSourceEngine, InformationSourceEngine>(ref informationSourceEngine, () => new InformationSourceEngine());
            this.InitializeService<ITriggerRepository, TriggerRepository>(ref triggerRepository, () => new TriggerRepository());
            this.InitializeService<IInformationSourceManager, InformationSourceManager>(ref informationSourceManager, () => new InformationSourceManager());
            this.InitializeService<IRepositoryTreeConfigurationAdapter, RepositoryTreeConfigurationAdapter>(ref repositoryTreeConfigurationAdapter, () => new RepositoryTreeConfigurationAdapter());
            this.InitializeService<IComputerRepositoryObserver, ComputerRepositoryObserver>(ref computerRepositoryObserver, () => new ComputerRepositoryObserver());
            this.InitializeService<ISugguestPoDObserver, SugguestPoDObserver>(ref suggestPodObserver, () => new SugguestPoDObserver());
            this.InitializeService<IXDSiteConnectionObserver, XDSiteConnectionObserver>(ref xdSiteConnectionObserver, () => new XDSiteConnectionObserver());
            this.InitializeService<IRelatedEntitiesProvider, RelatedEntitiesProvider>(ref relatedEntitiesProvider, () => new RelatedEntitiesProvider());
            this.InitializeService<IRecordCsvProvider, RecordCsvProvider>(ref recordCsvProvider, () => new RecordCsvProvider());
            this.InitializeService<ITableExportProvider, AutoExportManager>(ref tableExportProvider, () => new AutoExportManager());


            // The license restrictions manager is kept in a field and published as
            // ILicenseInfoProvider before the license cache observer and the incidents inspector
            // are initialised.
            licenseRestrictionsManager = new LicenseRestrictionsManager(this.IsMonitor);
            ServiceDirector.SetService<ILicenseInfoProvider>(licenseRestrictionsManager);
            this.InitializeService<ILicenseCacheObserver, RecordsClientObserver>(ref licenseCacheHolder, () => new RecordsClientObserver());
            this.InitializeService<IIncidentsInspector, IncidentsInspector>(ref incidentsInspector, () => new IncidentsInspector());
            this.InitializeService<IDBObserverContainer, DBObserverContainer>(ref dbObserverContainer, () => new DBObserverContainer());


            // Sets up the independent sites helper for this mode. It runs before the lines below
            // that read this.IndependentSitesHelper or fetch IIndependentSitesHelper from
            // ServiceDirector: the sites cache, the nodes provider, the credentials writer, the
            // triggers observer and both aggregation submitters.
            InitializeIndependentSitesHelper(isMonitor);

            ServiceDirector.SetService<ISharedCredentialsSyncStatsHelper>(new SharedCredentialsSyncStatsHelper());
            ServiceDirector.SetService<ILocalAggregationStatsInspector>(new LocalAggregationStatsInspector());
            ServiceDirector.SetService<IGlobalAggregationStatsInspector>(new GlobalAggregationStatsInspector());

            // GetProvider is called after repositoryTree was initialised above, so the helper is
            // given the repository tree from this pass.
            ServiceDirector.SetService<IObviNexHelper>(
                new ObviNexHelper(GetProvider<IRepositoryTree>()));

            // The sites cache is built first because the nodes provider takes it as a constructor
            // argument. Both are published only after both exist.
            VisibleUserSitesCache visibleUserSitesCache = 
                new VisibleUserSitesCache(
                    clusterController, 
                    this.IndependentSitesHelper);

            VisibleSiteNodesProvider visibleSiteNodesProvider = 
                new VisibleSiteNodesProvider(
                    visibleUserSitesCache, 
                    ServiceDirector.GetService<IClusterController>().Cluster, 
                    this.IndependentSitesHelper);

            ServiceDirector.SetService<IVisibleUserSitesCache>(visibleUserSitesCache);
            ServiceDirector.SetService<IVisibleSiteNodesProvider>(visibleSiteNodesProvider);

            ISharedCredentialsComponent sharedCredentialsComponent = 
                ServiceDirector.GetService<ISharedCredentialsComponent>();

            // The copy manager wraps the same shared credentials component that is passed to
            // CredentialsWriter, so both work against one component instance.
            var copyCredentialsManager = new CopyCredentialsManager(sharedCredentialsComponent);

            ICredentialsWriter credentialsWriter = 
                new CredentialsWriter(
                    sharedCredentialsComponent,
                    ServiceDirector.GetService<IOrganizationSettingsComponent>(),
                    this.IndependentSitesHelper,
                    copyCredentialsManager,
                    ServiceDirector.GetService<IMonitorClientsComponent>(),
                    isMonitor);

            ServiceDirector.SetService<ICredentialsWriter>(credentialsWriter);

            // Needs agentsManager, recordsDb and relatedEntitiesProvider, which were all filled by
            // earlier InitializeService calls, plus the auditing manager and security policies
            // already available to the engine.
            this.consoleActionManager = new Instructions.ConsoleActionsManagerScope(
                this.agentsManager,
                this.recordsDb,
                this.relatedEntitiesProvider,
                ServiceDirector.GetService<global::Auditing.Interfaces.IActionAuditingManager>(),
                SecurityPoliciesComponent);
            // These observers each take recordsDb, and the process aggregation observer also takes
            // repositoryTree. They are created before StartDbObservers runs at the end of the
            // method.
            this.processAggObserver = new ProcessAggObserver(this.recordsDb, this.repositoryTree);
            this.xdSiteUsersObserver = new XDSiteUsersObserver(this.recordsDb);
            this.monitorsObserver = new MonitorsObserver(this.recordsDb);
            // Takes the shared AdvancedTriggersManager.Current instance rather than constructing a
            // new one.
            this.advancedTriggersManager = AdvancedTriggersManager.Current;

            // In monitor mode only, the triggers observer is created and published as
            // IContinuedComputerDownIncidentsProvider. In other modes this method sets neither the
            // field nor that service.
            if (isMonitor)
            {
                this.triggersObserver = 
                    new TriggersObserver(
                        this.recordsDb,
                        this.stressProvider,
                        this.agentsManager,
                        this.incidentsInspector,
                        ServiceDirector.GetService<IIndependentSitesHelper>());

                ServiceDirector
                    .SetService<IContinuedComputerDownIncidentsProvider>(this.triggersObserver);
            }

            this.computerToSessionObserver = new ComputerToSessionObserver(this.recordsDb);
            this.InitializeService<ITriggersManager, TriggersStore>(ref triggersManager, () => new TriggersStore());
            this.InitializeService<IViewManager, ViewManager>(ref viewManager, () => new ViewManager());

            this.InitializeService<IErrorProvider, ErrorFlagsProvider>(ref errorProvider, () => new ErrorFlagsProvider());
            this.InitializeService<ConsoleServices, Instructions.InstructionsServiceProvider>(ref consoleServices, () => new Instructions.InstructionsServiceProvider());
            this.InitializeService<IAnalyticProvider, GoogleAnalyticsClientProvider>(ref analyticProvider, () => new GoogleAnalyticsClientProvider());
            // The handler is attached right after analyticProvider is set, so the event can only
            // be raised after the field holds an instance.
            this.analyticProvider.GoogleAnalyticsServiceFoundedEvent += new EventHandler(HandleAnalyticsInit);
            this.InitializeService<ITaskScheduler, SystemTaskScheduler>(ref scheduler, () => new SystemTaskScheduler());
            this.InitializeService<IClaimBasedAuthorization, ClaimBasedAuthorization>(ref ClaimBasedAuthorization, () => new ClaimBasedAuthorization());
            // The resolver is created into the presetResolver field first. The factory below
            // returns that same object, so the field and whatever InitializeService registers are
            // one instance; the local only exists to satisfy the ref parameter.
            presetResolver = new PresetResolver();
            IPresetResolver resolver = null;
            this.InitializeService<IPresetResolver, PresetResolver>(ref resolver, () => this.presetResolver);
            ServiceDirector.SetService<IUserMembershipProvider>(new ClusterUserMembershipProvider(ServiceDirector.GetService<IClusterController>()));
            ServiceDirector.SetService<IDefaultGlobalSitePicker>(new DefaultGlobalSitePicker());
            ServiceDirector.SetService<IIndependentSitesClientManager>(new IndependentSitesClientManager());
            // Two separate AggregationDataStore objects are created: one published as
            // IAggregationDataStore and another as AggregationDataSource.
            ServiceDirector.SetService<IAggregationDataStore>(new AggregationDataStore());
            ServiceDirector.SetService<AggregationDataSource>(new AggregationDataStore());
            // This registers the serializer by interface and implementation type, not by instance.
            // The submitters below fetch it through GetService<IRecordDataSerializer>().
            ServiceDirector.SetService<IRecordDataSerializer, ProtobufAggregationDataSerializer>(true);
            // Both submitters read the sites helper, the serializer and the sites client manager
            // from ServiceDirector, so they must follow the lines that register those services.
            ServiceDirector.SetService<IAggregationConfig>(new AggregationDataSubmitter(ServiceDirector.GetService<IIndependentSitesHelper>(), ServiceDirector.GetService<IRecordDataSerializer>(), ServiceDirector.GetService<IIndependentSitesClientManager>()));
            ServiceDirector.SetService<AgentStatsProvider>(new LicenseAggregationDataSubmitter(ServiceDirector.GetService<IIndependentSitesHelper>(), ServiceDirector.GetService<IRecordDataSerializer>(), ServiceDirector.GetService<IIndependentSitesClientManager>()));
            // Starts the engine with an empty list of global message filters.
            this.GlobalMessageFilters = new List<IMessageFilter>();
        
            // The disconnect handler is attached after informationSourceEngine was initialised
            // above.
            this.informationSourceEngine.ComputerDisconnected += OnMachineRecordUnavailable;
            log.DebugFormat("Init 3");
            // The database observers are started last, once every observer and the records
            // database they use have been created.
            StartDbObservers();
        }
    }
}
