/*
 * Builds a paConsoleEngine and wires it into the static ServiceDirector in a fixed order, then
 * returns it. The constructor creates the director, and CreateEngine then runs a chain of
 * protected virtual Init steps. Most steps register factory lambdas that read other services, or
 * the _engine field, only when the service is first resolved, so they depend on the engine
 * existing and ISystem being registered early. Subclasses change behaviour by overriding hooks
 * such as CreateClusterFactory, InitCloudServices and InitConfigurationLoader, whose base versions
 * do nothing or return null. Dispose clears the director and then releases the engine, runspaces
 * and owned objects, ignoring errors at each step.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using paClient.Core.Identities;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.SharedCredentialsSync;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixLicensing;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.EventAggregator;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders.SizingGuidelines;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Virtual;
using CalnoRix.ZalriVio.Client.Virtual.ChannelFactory;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Services;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Threading;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Auditing.DataStorageProviders;
using CalnoRix.ZalriVio.Client.Auditing.Snapshot;
using CalnoRix.UMPrivateCloud.Lib.Shared;
using CalnoRix.UMPrivateCloud.Lib;
using CalnoRix.UserManagementLib.SxUserManagement;
using System.Linq;
using CalnoRix.Core;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.Client.HistoricalReporting;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl
{
    /// <summary>
    /// Each instance builds one engine per CreateEngine call and keeps it in _engine, which both
    /// Dispose and the service lambdas below rely on.
    /// </summary>
    public class ZalriVioEngineInitialiazer : IZalriVioInitializer, IDisposable
    {
        /// <summary>
        /// Assigned only by CreateEngineInstance; the lambdas registered below read it when they
        /// run, so they must not be resolved before CreateEngine has created the engine.
        /// </summary>
        protected paConsoleEngine _engine;

        /// <summary>
        /// Holds objects this initializer owns, currently the cluster controller from InitCluster,
        /// and releases them as the last step of Dispose(paConsoleEngine).
        /// </summary>
        protected DisposableContainer disposables;

        public ZalriVioEngineInitialiazer()
        {
            disposables = new DisposableContainer();

            // The director must exist before any SetService call, including the one on the next
            // line, so this has to come first in the constructor.
            ServiceDirector.Create(new CastleServiceDirector());

            ServiceDirector.SetService<ICPUSetTaskFactory>(new CPUSetTaskFactory());
        }

        public virtual paConsoleEngine CreateEngine()
        {
            // The console schema is initialised before the engine object is constructed.
            InitSchema();

            var engine = CreateEngineInstance();

            //We must set the system ASAP due to that fact that most components use the SD to get the system, and anyone who calle diwth TryGet will receive NULL 
            //instead of the plain system instance
            //The SD does not re-set services
            ServiceDirector.SetService<ISystem>(engine);

            // Runs before InitClusterComponents at the end of CreateEngine, which looks up the
            // factory and controller that this step may register.
            InitCluster();

            ServiceDirector.SetService<IAccountIdentitiesManager>(new AccountIdentitiesManager());

            InitConfigurationLoader();

            InitInstructions();

            InitObservablesLogs();

            InitVirtualMode();

            // Registered as a factory delegate, so the PubSubHub is only built when something
            // resolves IEventAggregator.
            ServiceDirector.SetService<IEventAggregator>(() => new PubSubHub(), true);

            ServiceDirector.SetService<ICapacityProvider>(() => new CapacityProvider(), true);

            //We must initialize the cloud controller services ASAP here, since the engine uses it from this point on
            InitCUCatalogProvider();

            // InitEngine registers the aggregation provider that InitRepetitiveJobs fetches next,
            // so these two calls must stay in this order.
            InitEngine();

            InitRepetitiveJobs();

            InitHistoricalRerporting(engine);

            //Used for storeObj and getObj in CC scripts
            InstructionFactory.CreateFactory()
                .StoreObject("zalriVioEngine", engine);

            InitCloudServices(engine);

            {
                // One WebClient is created here and captured by the lambda, so every resolution of
                // the service named "ca" returns this same instance.
                WebClient client = new WebClient("CentralizedAuditing", WebServicesController.Controller);
                ServiceDirector.SetService<IWebClient>(() => client, "ca", true);

                _engine.RegisterForCloudConsumer<IWebClient>();
                
                // The Graylog storage provider is given the same client that is registered under
                // "ca", so auditing storage and that service share one connection object.
                ServiceDirector.SetService<global::Auditing.Interfaces.IAuditingDataStorageProvider>(new GraylogDataStorageProvider(client));
            }

            // The synchronizers registered from here on resolve ISystem and engine components
            // lazily; they rely on the ISystem registration and InitEngine having already run.
            InitSharedCredentials();

            InitMonitorSharedConfig();

            InitHealthCheckComponents();

            InitClusterComponents(engine);

            // _engine is the same object as the local engine, assigned in CreateEngineInstance.
            return _engine;
        }

        /// <summary>
        /// Registers cluster components only when both the factory and the controller are in the
        /// director. In the base class CreateClusterFactory returns null, so InitCluster registers
        /// neither and this method returns without doing anything.
        /// </summary>
        protected virtual void InitClusterComponents(ISystem system)
        {
            var clusterFactory = ServiceDirector.TryGetService<CalnoRix.ZalriVio.Client.ClusterMonitor.IClusterFactory>();

            var controller = ServiceDirector.TryGetService<CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.IClusterController>();

            if (clusterFactory == null) return;

            if(controller == null) return;

            clusterFactory.RegisterComponenets(system, controller);
        }

        protected virtual void InitCluster()
        {
            // A stats controller registered earlier, for example by a subclass, is kept; the
            // default one is only added when none exists.
            if (ServiceDirector.TryGetService<IStatsController>() == null)
            {
                ServiceDirector.SetService<IStatsController>(new StatsController());
            }

            var clusterFactory = CreateClusterFactory();

            // Without a factory no cluster services are registered and no controller is added to
            // disposables.
            if (clusterFactory == null) return;

            IClusterController clusterController = clusterFactory.Build();

            ServiceDirector.SetService<CalnoRix.ZalriVio.Client.ClusterMonitor.IClusterFactory>(clusterFactory);

            ServiceDirector.SetService<CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.IClusterController>(clusterController);

            // The controller is owned by this initializer and is disposed through disposables in
            // Dispose(paConsoleEngine).
            disposables.Add((IDisposable)clusterController);
        }

        /// <summary>
        /// Base default returns null, which turns all cluster wiring off; overrides return a
        /// factory to turn it on.
        /// </summary>
        protected virtual CalnoRix.ZalriVio.Client.ClusterMonitor.IClusterFactory CreateClusterFactory()
        {
            return null;
        }

        public virtual void InitSharedCredentials()
        {
            ServiceDirector.SetService<ISharedCredentialsStore>(() => new SharedCredentialsStore(ServiceDirector.GetService<IMonitorClientsComponent>(), ServiceDirector.GetService<IIndependentSitesHelper>(), ServiceDirector.GetService<ISharedCredentialsSyncStatsHelper>()), true);//In the engine we don't need (and don>t have) a menu, so we instantiate the SharedCredentialsStore

            // Every dependency is resolved inside the lambda, so they only need to be registered
            // by the time the synchronizer is first requested, not when this line runs.
            ServiceDirector.SetService<ISharedCredentialsSynchronizer>(() =>
            {
                ISystem system = ServiceDirector.GetService<ISystem>();

                IPublicConfiguration publicConfiguration = ServiceDirector.GetService<IPublicConfiguration>();

                IMonitorClientsComponent monitorClientComponent = ServiceDirector.GetService<IMonitorClientsComponent>();

                ISharedCredentialsStore sharedCredentialsStore = ServiceDirector.GetService<ISharedCredentialsStore>();

                IPrivateConfiguration privateConfiguration = ServiceDirector.GetService<IPrivateConfiguration>();

                // The error provider and repository tree come from the engine's own providers
                // rather than the director.
                IErrorProvider errorProvider = system.GetProvider<IErrorProvider>();

                IRepositoryTree repositoryTree = system.GetProvider<IRepositoryTree>();

                return new SharedCredentialsSynchronizer(publicConfiguration, sharedCredentialsStore, privateConfiguration
                    , monitorClientComponent, errorProvider, repositoryTree, true, _engine.SharedCredentialsComponent, _engine.OrganizationSettingsComponent, _engine.TreeItemUpdateDispatcher, ServiceDirector.GetService<IStatsController>());
            }, true);

            _engine.RegisterForCloudConsumer<ISharedCredentialsSynchronizer>();     //To create the object
        }

        protected virtual void InitMonitorSharedConfig()
        {
            // Like the credentials synchronizer, this is built lazily from engine providers and
            // the _engine fields, with _engine.IsMonitor passed as the last argument.
            ServiceDirector.SetService<CalnoRix.ZalriVio.Client.IMonitorSharedConfigSynchronizer>(() =>
            {
                var system = ServiceDirector.GetService<ISystem>();
                var privateConfiguration = system.GetProvider<IPrivateConfiguration>();

                var agentsManager = system.GetProvider<IAgentsManager>();
                var errorProvider = system.GetProvider<IErrorProvider>();
                var adConnectionsComponent = system.GetProvider<IAdConnectionsComponent>();
                var smtpSettingsComponent = system.GetProvider<ISmtpSettingsComponent>();
                var advSettingsComponent = system.GetProvider<IAdvancedSettingsComponent>();
                var proxySettingsComponent = system.GetProvider<IProxySettingsComponent>();
                IExportScheduleConfigComponent configComponent = system.GetProvider<IExportScheduleConfigComponent>();
                IExportScheduleCredentialsComponent credentialsComponent = system.GetProvider<IExportScheduleCredentialsComponent>();
                ISharedCredentialsComponent sharedCredentialsComponent = system.GetProvider<ISharedCredentialsComponent>();

                return new MonitorSharedConfigSynchronizer(_engine,
                    _engine.ConfigurationManager,
                    privateConfiguration,
                    agentsManager,
                    errorProvider,
                    adConnectionsComponent,
                    smtpSettingsComponent,
                    advSettingsComponent,
                    proxySettingsComponent,
                    configComponent,
                    credentialsComponent,
                    sharedCredentialsComponent,
                    _engine.IsMonitor);
            }, true);

            _engine.RegisterForCloudConsumer<CalnoRix.ZalriVio.Client.IMonitorSharedConfigSynchronizer>();    //To create the object
        }

        /// <summary>
        /// Empty hook; CreateEngine in this class does not call it.
        /// </summary>
        public virtual void InjectService()
        {
        }

        /// <summary>
        /// Both providers are registered as factories, and the auditing services are registered,
        /// before _engine.Init(false) is called.
        /// </summary>
        public virtual void InitEngine()
        {
            _engine.RegisterProvider<IAggregationMetricsManager>(() => CreateAggregationManager(_engine));
            _engine.RegisterProvider<IHyperVClusterConfigurationAdapter>(() => CreateHyperVConfigurationAdapter(_engine));
            InitCentralizeAudition();
            _engine.Init(false);
        }

        protected virtual IHyperVClusterConfigurationAdapter CreateHyperVConfigurationAdapter(paConsoleEngine engine)
        {
            return new HypervClusterConfigurationAdapter(engine);
        }

        /// <summary>
        /// Base version ignores the system argument and returns an idle manager; overrides receive
        /// the engine to build a real one.
        /// </summary>
        protected virtual IAggregationMetricsManager CreateAggregationManager(ISystem system)
        {
            return new IdleAggregationMetricsManager();
        }

        protected virtual void InitRepetitiveJobs()
        {
            // A stub license usage service is registered as an instance.
            ServiceDirector.SetService<ILicenseUsageService>(new StubLicenseUsageService());

            // Resolves the aggregation manager registered in InitEngine, so this must run after
            // InitEngine, and schedules it as a repetitive job.
            _engine.TaskScheduler.RegisterRepetetiveJob(_engine.GetProvider<IAggregationMetricsManager>());
        }

        protected virtual void InitCUCatalogProvider()
        {
            ServiceDirector.SetService<ICUCatalogProvider>(new CuCatalogProvider());
            // Uses the ISystem service from the director, which CreateEngine registers before
            // calling this method.
            ServiceDirector.GetService<ISystem>().RegisterForCloudConsumer<ICUCatalogProvider>();
        }

        /// <summary>
        /// Empty hook; CreateEngine in this class does not call it.
        /// </summary>
        protected virtual void InitializeSecurityPolicy()
        {
        }

        protected virtual void InitCloudServices(paConsoleEngine engine)
        {
        }

        protected virtual void InitConfigurationLoader()
        {
        }

        protected virtual void InitSchema()
        {
            ConsoleSchemaFactory.InitializeSchema(false);
        }

        protected virtual void InitInstructions()
        {
            var instructionFactory = InstructionFactory.CreateFactory();
        }

        protected virtual void InitObservablesLogs()
        {
            IObservableLoggerFactory factory;

            // The logger factory service is registered only when UseObservableLogging returns
            // true; otherwise IObservableLoggerFactory is left unregistered.
            if (UseObservableLogging(out factory))
            {
                ServiceDirector.SetService<IObservableLoggerFactory>(factory);
            }
        }

        protected virtual void InitVirtualMode()
        {
            IVirtualSettings settings = new VirtualSettingsProvider();
            // Options must be read before GetVirtualSettings is queried below.
            settings.ReadOptions();

            // When virtual mode is off, neither IAgentChannelFactory nor
            // IExtensionConnectionProvider is registered here.
            if (settings.GetVirtualSettings().IsVirtual)
            {
                if (settings.GetVirtualSettings().Protocol == VirtualAgentProtocol.Tcp)
                {
                    // The TCP protocol registers ready-made instances for both services.
                    ServiceDirector.SetService<IAgentChannelFactory>(
                        new VirtualTcpChannelFactory(settings));

                    ServiceDirector.SetService<IExtensionConnectionProvider>(new VirtualTcpExtensionConnectionProvider());
                }
                else
                {
                    // Any protocol other than Tcp registers the channel factory as a lambda, while
                    // the extension provider is built now; each gets its own
                    // ProtoVirtualAgentAPIHandler over the same settings.
                    ServiceDirector.SetService<IAgentChannelFactory>(
                        () => new VirtualChannelFactory(GetAgentUniqueNameProvider(), new ProtoVirtualAgentAPIHandler(settings), settings), true);
                    ServiceDirector.SetService<IExtensionConnectionProvider>(
                        new VirtualExtensionConnectionProvider(new ProtoVirtualAgentAPIHandler(settings), settings));
                }
            }
        }

        /// <summary>
        /// Overridable so subclasses can supply a different name provider to the non-TCP virtual
        /// channel factory.
        /// </summary>
        protected virtual IAgentUniqueNameProvider GetAgentUniqueNameProvider()
        {
            return new AgentUniqueNameProvider();
        }

        /// <summary>
        /// Turned on only when HKLM\SOFTWARE\CalnoRix\ZalriVio has ObservableLog equal to 1. A
        /// missing key, another value, a non-numeric value or any registry error leaves logging
        /// off.
        /// </summary>
        protected virtual bool UseObservableLogging(out IObservableLoggerFactory factory)
        {
            try
            {
                // GetValue returns 0 when the value is absent, and Convert.ToInt32 throws on a
                // non-numeric string, which the empty catch swallows.
                using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CalnoRix\\ZalriVio", false))
                    if (key != null && Convert.ToInt32(key.GetValue("ObservableLog", 0)) == 1)
                    {
                        factory = new ObservableLoggerFactory();
                        return true;
                    }
            }
            catch
            {
            }


            // The out parameter must be assigned on every path; this is reached when the key is
            // missing, the value is not 1, or an exception occurred.
            factory = null;
            return false;
        }

        protected paConsoleEngine CreateEngineInstance()
        {
            var res = new paConsoleEngine();

            // Storing the instance here lets the later Init methods and registered lambdas use
            // _engine instead of passing the engine around.
            _engine = res;

            return res;
        }

        public void Dispose()
        {
            // If CreateEngine never created an engine, nothing is cleaned up, including the
            // director and disposables.
            if (_engine != null)
                Dispose(_engine);
        }

        /// <summary>
        /// Steps run in this order: clear the director, dispose the engine, dispose runspaces, then
        /// owned objects. Each step has its own try so a failure in one does not skip the rest, and
        /// every exception is discarded.
        /// </summary>
        public virtual void Dispose(paConsoleEngine engine)
        {
            try
            {
                ServiceDirector.Clear();
            }
            catch (Exception)
            {
            }
            try
            {
                engine.Dispose();
            }
            catch (Exception)
            {
            }

            try
            {
                RunspaceFactory.DisposeRunspaces();
            }
            catch(Exception)
            {
            }

            try
            {
                disposables.Dispose();
            }
            catch
            {
            }
        }

        public virtual void InitHistoricalRerporting(paConsoleEngine engine)
        {
            // The reporting factory is built now with the engine and then exposed to cloud
            // consumers.
            ServiceDirector.SetService<IHistoricalReportingFactory>(new HistoricalReportingFactory(engine));

            engine.RegisterForCloudConsumer<IHistoricalReportingFactory>();
        }

        public virtual void InitHealthCheckComponents()
        {
            // The health check manager resolves IClusterController only when it is created, and
            // the health check service below in turn resolves this manager, forming a lazy chain.
            ServiceDirector.SetService<IHealthCheckManager>(
                () => new global::FolderTreeSync.ClusterHealthCheckManager(ServiceDirector.GetService<IClusterController>()),
                true);

            ServiceDirector.SetService<CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck.IHealthCheckService>(() => new HealthCheckService(ServiceDirector.GetService<IHealthCheckManager>()), true);
        }

        public virtual void InitCentralizeAudition()
        {
            // Registration order inside this method does not matter for resolution, because every
            // service is a lambda. For example, the IActionAuditingManager lambda needs
            // IAuditSnapshotCreator, which is only registered further down.
            ServiceDirector.SetService<global::Auditing.Interfaces.ITaskFactory>(() =>
                new global::Auditing.TaskFactory(), true);

            ServiceDirector.SetService<global::Auditing.Interfaces.ITimer>(() =>
                new global::Auditing.TimerWrapper(), true);

            ServiceDirector.SetService<global::Auditing.Interfaces.IActionAuditingManager>(() =>
            {
                IAuditSettingsComponent settingsComponent = ServiceDirector.GetService<IAuditSettingsComponent>();

                IAuditSnapshotCreator auditSnapshotCreator = ServiceDirector.GetService<IAuditSnapshotCreator>();

                return new global::Auditing.AuditingManager(settingsComponent, auditSnapshotCreator, _engine.GetProvider<IRepositoryTree>());
            }, true);

            // IAuditingManager simply forwards to IActionAuditingManager, so both resolve through
            // the same factory.
            ServiceDirector.SetService<global::Auditing.Interfaces.IAuditingManager>(() => ServiceDirector.GetService<global::Auditing.Interfaces.IActionAuditingManager>(), true);

            ServiceDirector.SetService<IPublicConfigurationAudit>(() =>
                new PublicConfigurationAudit(_engine.PublicConfiguration, _engine.ConfigurationAdapterInterface.Map, ServiceDirector.GetService<global::Auditing.Interfaces.IAuditingManager>(), ServiceDirector.GetService<ISbaComponent>()), true);

            ServiceDirector.SetService<global::Auditing.Interfaces.IConfigurationControllerAudit>(() => new ConfigurationControllerAudit(ServiceDirector.GetService<global::Auditing.Interfaces.IAuditingManager>()), true);

            // The snapshot creator reads the records DB and related-entities providers from the
            // engine when it is built.
            ServiceDirector.SetService<IAuditSnapshotCreator>(() => new AuditSnapshotCreator(_engine.GetProvider<IRecordsDB>(), _engine.GetProvider<IRelatedEntitiesProvider>()), true);

            ServiceDirector.SetService<global::Auditing.IAuditEntryCollectionFactory>(() => new global::Auditing.AuditEntryCollectionFactory(), true);

            // Two IAuditingDataCollector implementations are registered under different names,
            // "AuditingDataCollector" and "AuditingAsyncDataCollector", and callers pick one by
            // that name.
            ServiceDirector.SetService<global::Auditing.Interfaces.IAuditingDataCollector>(() =>
            {
                IAuditSettingsComponent component = ServiceDirector.GetService<IAuditSettingsComponent>();

                return new global::Auditing.AuditingDataCollector(component);
            }, "AuditingDataCollector", true);

            // The asynchronous collector uses the task factory, entry collection factory and timer
            // registered at the top of this method.
            ServiceDirector.SetService<global::Auditing.Interfaces.IAuditingDataCollector>(() =>
            {
                global::Auditing.Interfaces.ITaskFactory taskFactory = ServiceDirector.GetService<global::Auditing.Interfaces.ITaskFactory>();

                global::Auditing.IAuditEntryCollectionFactory auditEntryCollectionFactory = ServiceDirector.GetService<global::Auditing.IAuditEntryCollectionFactory>();

                global::Auditing.Interfaces.ITimer timer = ServiceDirector.GetService<global::Auditing.Interfaces.ITimer>();

                IAuditSettingsComponent component = ServiceDirector.GetService<IAuditSettingsComponent>();

                return new global::Auditing.AuditingAsyncDataCollector(taskFactory, auditEntryCollectionFactory, timer, component);
            }, "AuditingAsyncDataCollector", true);
        }
    }
}
