/*
 * Builds and wires the console engine's services at startup and keeps them in step with
 * configuration load and unload. Init runs once in a fixed order: it creates the delayed-task
 * queue, the store, the timer, the event log and the data set, registers services and dispatchers
 * in the ServiceDirector, and finally registers the audit translators. ResolveComponents pulls the
 * configuration components out of the ServiceDirector after the bootstrappers have registered
 * them. OnConfigurationLoaded then pushes the loaded configuration into the repository tree, the
 * Linux records, the agents, the organization cache, the presets, the virtual expert, the email
 * templates and the user's default site. OnConfigurationUnloaded undoes the per-configuration
 * state, and the ServiceDirector registry is the state all of these steps share.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using libCalnoRixCommonLIB;
using paCommonCore;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Components.SfL;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.ScheduleElements;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Services;
using CalnoRix.ZalriVio.Client.VCollaboration;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Components;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Auditing;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.XenDesktop;
using CalnoRix.Core.Auditing;
using CalnoRix.General;
using CalnoRix.General.Interfaces;
using CalnoRix.General.Timers;
using CalnoRix.Services;
using Timer = System.Windows.Forms.Timer;
using CalnoRix.ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Screenshots;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.Incidents.Activities;
using CalnoRix.ZalriVio.Client.ML.SolveML.LogicalSpace;
using CalnoRix.ZalriVio.Client.Incidents.Service;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Miscellaneous.Wrappers;
using CalnoRix.ZalriVio.Schema;
using global::ZalriVio.WCFConnector.Engines;
using ZalriVio.Common.Enums;
using ZalriVio.IncidentsService.Client.Contracts;
using CalnoRix.ZalriVio.Client.AgentsManagement.ConnectionsManagement;
using ZalriVio.WCFConnector;
using CalnoRix.ZalriVio.Client.Computers;
using CalnoRix.ZalriVio.Client.Dialogs.GreetingDialog;
using ZalriVio.ConfigurationModels.Abstractions.Witnesses;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using global::ZalriVio.Client.Base;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Schema.MonitorsSchema;
using MecCreationReason = ZalriVio.IncidentsService.Client.Contracts.MecCreationReason;
using ArgumentNameTranslator = CalnoRix.ZalriVio.Schema.ArgumentNameTranslator;
using CalnoRix.ZalriVio.Client.Incidents.Switch;
using ConfigLayerUtils;
using ZalriVio.Client.Config.Common;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    public partial class paConsoleEngine : IServiceProvider, ISystem, IComponentDependenciesProvider, IEventLog, ICloudServicesConsumer
    {
        #region Properties

        /// <summary>
        /// A safe object to execute delayed tasks upon
        /// </summary>
        public DelayedTaskExecuter DelayedExecuter { get; set; }

        /// <summary>
        /// Init sets this by casting repositoryTree, so it is the same object seen as a
        /// paFolderTree. The cast throws if repositoryTree is another implementation, and it gives
        /// null if repositoryTree is null.
        /// </summary>
        public paFolderTree FolderTree { get; set; }

        /// <summary>
        /// Read-only view of the informationSourceManager field. Init hands that same field to
        /// AutoConnectDisabler and ComputersConnectService, so all three share one instance.
        /// </summary>
        public IInformationSourceManager InformationSourceManager => informationSourceManager;

        public ConsoleActionManager ActionManager => consoleActionManager;

        public IUIManager UIManager { get; set; }

        public MultiTaskTimer MultiTaskTimer => multiTaskTimer;

        /// <summary>
        /// OnConfigurationLoaded reads the "Computers" table from this to seed the Linux records
        /// handler.
        /// </summary>
        public IRecordsDB RecordsDB => _IRecordsDB;

        /// <summary>
        /// Init subscribes to IncidentsServiceSwitched on this, so it must hold a value by the time
        /// Init reaches that step.
        /// </summary>
        public IncidentsCloudDispatcher IncidentsDispatcher { get; set; }

        /// <summary>
        /// Returns the concrete webhook dispatcher field, which Init fills through GetOrSetService.
        /// </summary>
        public IAlertsDispatcher IncidentWebHookDispatcher => incidentWebHookDispatcher;

        /// <summary>
        /// Replaced by a new instance on every configuration load in InitPresetsManager, so a
        /// reference taken earlier keeps pointing at the older manager.
        /// </summary>
        public OrganizationPresetsManager PresetsManager { get; set; }

        /// <summary>
        /// Rebuilt on every configuration load. The drill-down audit translator reads it through a
        /// lambda, so it always sees the current instance.
        /// </summary>
        public VirtualExpertManager VirtualExpertManager { get; set; }

        /// <summary>
        /// Used to resolved email template link from template id
        /// </summary>
        public EmailTemplateManager EmailTemplateManager { get; set; }
        
        /// <summary>
        /// OnConfigurationLoaded reads IsIndependentSiteMode from this. UpdateIndependentSiteId
        /// casts it with "as" to IConsoleIndependentSitesHelper, and that cast yields null for an
        /// implementation without that interface.
        /// </summary>
        public IIndependentSitesHelper IndependentSitesHelper { get; set; }

        public IPublicConfiguration PublicConfiguration => _PublicConfiguration;

        #endregion

        #region Init

        private IRepositoryTree repositoryTree;
        private IRepositoryTreeConfigurationAdapter repositoryTreeConfigurationAdapter;
        private IAgentsManager agentsManager;
        private IInformationSourceManager informationSourceManager;
        /// <summary>
        /// Its ProcessThreshold is overwritten from the SuggestPODLimit connection option on every
        /// configuration load.
        /// </summary>
        private ISugguestPoDObserver suggestPodObserver;
        /// <summary>
        /// Init subscribes the x86-warning and license-set handlers to this.
        /// </summary>
        private LicenseRestrictionsManager licenseRestrictionsManager;
        /// <summary>
        /// Re-initialized on every configuration load with the Linux DC connections and the current
        /// Computers records.
        /// </summary>
        private ILinuxRecordsHandler linuxRecordsHandler;
        private ComputersConnectService computersConnectService;
        /// <summary>
        /// Built in Init from informationSourceManager cast with "as" to InformationSourceManager,
        /// so it receives null when the manager is some other IInformationSourceManager.
        /// </summary>
        [AgentsManager]
        private AutoConnectDisabler autoConnectDisabler;
        /// <summary>
        /// Created in Init before DBRequestsAdapter, which is built on top of it.
        /// </summary>
        private paDataSet dataSet;
        private ConsoleActionManager consoleActionManager;
        private DBRequestsAdapter dbRequestsAdapter;
        private paEventLog eventLog;
        private MultiTaskTimer multiTaskTimer;

        /// <summary>
        /// resolves scripted actions of a preset to the actual configured actions 
        /// </summary>
        private PresetResolver presetResolver;

        /// <summary>
        /// Static, so one logger is shared by every engine instance.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(paConsoleEngine));
        private IMasterIdentifierService masterIdentifierService;
        private IncidentsCloudDispatcher incidentsCloudDispatcher;
        private IncidentWebHookDispatcher incidentWebHookDispatcher;
        /// <summary>
        /// An empty or null value means no console site is set. ResetConsoleSiteId raises a focus
        /// change only when this held a value.
        /// </summary>
        private string consoleSiteId;

        #region Initialization

        

        #region Configuration

        /// <summary>
        /// Build configurations components in the listed order 
        /// if one components is dependent on another component 
        /// it should appear beneath the component it depends on
        /// </summary>
        private void ResolveComponents()
        {
            // Must run before the GetService calls below so that those components are registered.
            // The engine itself is passed for two of the parameters.
            CoreComponentsBootstrapper.Configure(ServiceDirector.GetServiceDirector(),
                                                 ServiceDirector.GetService<ConfigurationAdapter<PublicConfiguration>>(),
                                                 ServiceDirector.GetService<ConfigurationAdapter<CommonConfiguration>>(),
                                                 this,
                                                 this,
                                                 ServiceDirector.GetService<IPublicConfiguration>());
            AuditBuildersBootstrapper.Configure(ServiceDirector.GetServiceDirector());

            // Each property caches the instance the director returns now. A later re-registration
            // in the director is not reflected in these properties.
            OrganizationSettingsComponent = ServiceDirector.GetService<IOrganizationSettingsComponent>();
            AgentSettingsComponent = ServiceDirector.GetService<IAgentSettingsComponent>();
            SecurityPoliciesComponent = ServiceDirector.GetService<ISecurityPoliciesComponent>();
            SecurityRolesComponent = ServiceDirector.GetService<ISecurityRolesComponent>();
            ComputersComponent = ServiceDirector.GetService<IComputersComponent>();
            ComputerAttributesComponent = ServiceDirector.GetService<IComputerAttributesComponent>();
            SbaComponent = ServiceDirector.GetService<ISbaComponent>();
            StressComponent = ServiceDirector.GetService<IStressComponent>();
            BranchMappingComponent = ServiceDirector.GetService<IBranchMappingComponent>();
            MonitorClientsComponent = ServiceDirector.GetService<IMonitorClientsComponent>();
            ClusterSitesComponent = ServiceDirector.GetService<IClusterSitesComponent>();
            SolveConfigurationComponent = ServiceDirector.GetService<ISolveConfigurationComponent>();
            SharedCredentialsComponent = ServiceDirector.GetService<ISharedCredentialsComponent>();
            TreeItemUpdateDispatcher = ServiceDirector.GetService<ITreeItemUpdateDispatcher>();
            ProcessReductionConfiguration = ServiceDirector.GetService<IProcessReductionConfigurationComponent>();
            ServicesMonitoringConfiguration = ServiceDirector.GetService<IServicesMonitoringConfigurationComponent>();
        }

        /// <summary>
        /// All teardown steps share one try block. If one step throws, the remaining steps are
        /// skipped and the error is only traced.
        /// </summary>
        private void OnConfigurationUnloaded(object sender, ConfigurationEventArgs<PublicConfiguration> e)
        {
            try
            {
                // Detached first so that cluster layout notifications stop reaching the engine
                // while its state is cleared.
                ServiceDirector.GetService<IClusterController>().FindComponent<IMonitorsConfigurationListener>().ConfigurationChanged -= OnClusterLayoutChanged;
                ClearOperations();
                ResetConsoleSiteId();
                ClearNotificationTray();
                OrganizationManagerAdapter.OrganizationManager.Clear();
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during console engine configuration unloaded.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// The "is ToolStripMenuItem" match skips quietly when the item is missing or is not a menu
        /// item. The tray itself stays, and only that submenu is emptied and hidden.
        /// </summary>
        private void ClearNotificationTray()
        {
            try
            {
                if (UIManager.NotificationBarContextMenu != null)
                {
                    if (UIManager.NotificationBarContextMenu.Items["actionReportsToolStripMenuItem"] is
                        ToolStripMenuItem actionReportsMenu)
                    {
                        actionReportsMenu.DropDownItems.Clear();
                        UIManager.NotificationBarContextMenu.Items["actionReportsToolStripMenuItem"]
                            .Visible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during clear notification tray on unload configuration.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// For example, "abc" becomes empty and one focus-change event is raised. A second call
        /// finds the value empty and raises nothing.
        /// </summary>
        private void ResetConsoleSiteId()
        {
            if (!string.IsNullOrEmpty(consoleSiteId))
            {
                consoleSiteId = string.Empty;
                RaiseFocusedFolderChanged();
            }
        }

        private void ClearOperations()
        {
            ActionManager.Operations.Clear();
        }

        /// <summary>
        /// Loads the configuration 
        /// </summary>
        private void OnConfigurationLoaded(object sender, EventArgs e)
        {
            // The repository tree is loaded first, then the Linux handler gets the configured
            // Linux DC connections together with the current Computers records.
            repositoryTreeConfigurationAdapter.Load();
            linuxRecordsHandler.Init(this.PublicConfiguration.PublicConfig.FolderTree.LinuxDCConnections,
                RecordsDB.GetTableRecords("Computers"));
            // Read once and used both for the agents and for the suggest-POD threshold below.
            AgentConnectionOptions connOptions = this.ConfigurationManager.GetConnectionOptions();
            agentsManager.ApplyConnectionOptionsChanges(connOptions);
            try
            {
                // The refresh starts only when the organization cache is empty and the console is
                // not in cached configuration mode.
                if (OrganizationManagerAdapter.OrganizationManager.Count == 0)
                {
                    // the call to BeginRefreshCache will first load the configuration which will result in
                    // organization - even when refreshing the configuration later the configuration will not be refreshed
                    // since it is loaded.
                    // work around to force the initial load  - make it load later
                    if (!this.ConfigurationManager.IsCachedConfigurationMode)
                    {
                        log.Info("Refreshing organization members");
                        OrganizationManagerAdapter.OrganizationManager.BeginRefreshCache();
                    }
                }
                // Inside the try, so if the organization refresh throws, the threshold keeps its
                // old value.
                suggestPodObserver.ProcessThreshold = connOptions.SuggestPODLimit;
            }
            catch (Exception exception)
            {
                log.ErrorFormat("Error occurred while handle configuration load on '{0}'.\r\n{1}", GetType().Name, sxEventLog.GetExceptionDescription(exception, true));
            }

            InitPresetsManager();

            // The email template manager is built and its public template dictionary filled right
            // away. TemplateIdTranslator reaches it through a lambda, so it sees this newest
            // instance.
            VirtualExpertManager = new VirtualExpertManager(PublicConfiguration, ConfigurationManager, ServiceDirector.GetService<IPresetsComponent>(), ServiceDirector.GetService<IDrilldownConfigurationRulesManager>(), ServiceDirector.GetService<ICommonConfiguration>());

            EmailTemplateManager = new EmailTemplateManager(PublicConfiguration, ServiceDirector.GetService<ITemplatesComponent>());
            EmailTemplateManager.InitPublicTemplatesDictionary();

            BuildCurrentUserInfo();

            // Falls back to a fixed site id when the preference is empty or matches no cluster
            // site id (compared case-insensitively). For example, a preference "abc" with only
            // site "def" present is replaced.
            if (string.IsNullOrEmpty(ConfigurationManager.PrivateConfig.UserPreferences.DefaultSiteId) || !ClusterSitesComponent.ClusterSites.Any(i => i.Id.Equals(ConfigurationManager.PrivateConfig.UserPreferences.DefaultSiteId, StringComparison.OrdinalIgnoreCase)))
            {
                //USER DOESN'T HAVE A PREFFERED SITE, SETTING IT TO DEFAULT
                ConfigurationManager.PrivateConfig.UserPreferences.DefaultSiteId = "1827B8ED-1333-4798-AEC2-054F05EB1A98";
                log.Debug("User preferred default site ID changed to 1827B8ED-1333-4798-AEC2-054F05EB1A98");
            }

            // Runs only in independent site mode, after the cluster sites and preferences above
            // are in place.
            if (IndependentSitesHelper.IsIndependentSiteMode)
            {
                UpdateIndependentSiteId();
            }
        }

        /// <summary>
        /// Acts only for a non-monitor console in independent site mode, and only when
        /// ConsoleSiteId is still null. If GetLocalMachineSiteId returns null, the id stays unset
        /// until a later load.
        /// </summary>
        private void UpdateIndependentSiteId()
        {
            if (!IsMonitor)
            {
                if (IndependentSitesHelper.IsIndependentSiteMode)
                {
                    var independentSitesHelper = IndependentSitesHelper as IConsoleIndependentSitesHelper;
                    if (independentSitesHelper.ConsoleSiteId == null)
                    {
                        var id = GetLocalMachineSiteId();
                        if (id != null)
                        {
                            independentSitesHelper.UpdateConsoleSiteId(id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a fresh manager, gives it to presetResolver, and only then raises the
        /// initialized event, so subscribers see the new instance already wired in.
        /// </summary>
        private void InitPresetsManager()
        {
            PresetsManager = new OrganizationPresetsManager(this, ConfigurationManager, ServiceDirector.GetService<IPresetsComponent>());
            presetResolver.PresetManager = PresetsManager;
            RaiseOnPresetManagerInitialized();
        }

        #endregion

        /// <summary>
        /// The order matters: later steps read objects and services that earlier steps create or
        /// register.
        /// </summary>
        public void Init(bool isMonitor = false)
        {
            RegisterServices();
            log.DebugFormat($"Init DelayedExecuter");
            DelayedExecuter = new DelayedTaskExecuter("EngineTaskQueue");
            log.DebugFormat($"Init LoginObject");
            log.DebugFormat($"Init ZalriVioStore");
            // The store loads its cached repositories before the handlers are attached, so change
            // events raised during that load do not reach this engine.
            ZalriVioStore = new ZalriVioStore(this);
            ZalriVioStore.LoadCachedRepositories();
            ZalriVioStore.PersonalRepository.RepositoryChanged += OnRepositoryChanged;
            ZalriVioStore.CloudRepository.RepositoryChanged += OnRepositoryChanged;

            log.DebugFormat($"Init Engine Objects");
            // The engine registers itself as IServiceProvider before RegisterServices(isMonitor),
            // so the services registered there can resolve it.
            ServiceDirector.SetService<IServiceProvider>(this);
            RegisterServices(isMonitor);
            multiTaskTimer = new MultiTaskTimer("ZalriVio Engine Multi Timer");
            eventLog = new paEventLog("Engine");
            dataSet = new paDataSet();

            InitRunspaces();

            // Runs before the dispatchers are created, so the master identifier service is
            // available to them.
            RegisterMasterServices(isMonitor);

            // Relies on repositoryTree having been set before this point.
            FolderTree = (paFolderTree)repositoryTree;
            // Needs the data set created a few steps earlier.
            dbRequestsAdapter = new DBRequestsAdapter(dataSet);
            InstructionFactory.CreateFactory().RegisterManager(consoleActionManager);
            licenseRestrictionsManager.Hasx86WarningChanged += OnX86WarningChanged;
            licenseRestrictionsManager.LicenseWasSet += OnLicenseAboutToExpire;
            
            // Each field is filled through GetOrSetService with the matching factory method.
            this.GetOrSetService(ref incidentsCloudDispatcher, CreateIncidentsCloudDispatcher);
            this.GetOrSetService(ref incidentWebHookDispatcher, CreateIncidentWebHookDispatcher);

            //Followup actions
            IncidentsDispatcher.IncidentsServiceSwitched += OnIncidentsServiceSwitched;
            // The followup dispatcher is initialized with the engine's event log, so the log must
            // exist already.
            FollowupActionsDispatcher = new IncidentsActionsDispatcher();
            FollowupActionsDispatcher.Init(eventLog, this);
            FollowupActionsDispatcher.ExecuteDumpActionEvent += OnExecuteDumpActionEvent;
            FollowupActionsDispatcher.IncidentsFollowupActionError += OnFollowupActionError;
            AutomaticActionDispatcher = new IncindentAutomaticActionsDispatcher();
            AutomaticActionDispatcher.Init(this);

            // Register for cloud dispatchers
            AlertsFactory.Current.BindToZalriVio(this);
            AdvancedTriggersManager.Current.BindToZalriVio(this);

            RegisterIncidentProviders();

            // Built before ValidateAutoConnectSetting runs.
            autoConnectDisabler = new AutoConnectDisabler(informationSourceManager as InformationSourceManager);

            ValidateAutoConnectSetting();
            computersConnectService = new ComputersConnectService(informationSourceManager, repositoryTree);

            InitRemoting();
            // Comes last because the translators need ZalriVioStore, the shared credentials and
            // cluster sites components, and ConfigurationManager.
            RegisterAuditTranslators();

            SecurityPolicyFactory.Instance.SetConsoleEngine(this);
        }

        #region Init Services

        /// <summary>
        /// In monitor mode, monitor-specific factories are registered first. GetOrSetService then
        /// fills masterIdentifierService in either mode.
        /// </summary>
        private void RegisterMasterServices(bool isMonitor)
        {
            if (isMonitor)
            {
                ServiceDirector.SetService<IMasterIdentifierService>(() => new MonitorMasterIdentifierService());
                ServiceDirector.SetService<IClusterMasterService>(() => new MonitorClusterMasterService());
            }

            this.GetOrSetService(ref masterIdentifierService, CreateMasterIdentifierService);
        }

        private void RegisterAuditTranslators()
        {
            var publicConfiguration = this.GetProvider<IPublicConfiguration>();

            ServiceDirector.SetService<ICredentialsTranslator>(new CredentialsIdToValue(publicConfiguration, SharedCredentialsComponent));
            // Passed null, as is FilterNodeDescriptorTranslator below.
            ServiceDirector.SetService<IEntityTypeTranslator>(new EntityTypeTranslator(null));
            ServiceDirector.SetService<ISiteNameTranslator>(new SiteIdToNameTranslator(ClusterSitesComponent, publicConfiguration));
            ServiceDirector.SetService<IProxyTypeToText>(new ProxyTypeToText(publicConfiguration));
            ServiceDirector.SetService<IFolderPathTranslator>(new FolderPathTranslator(publicConfiguration));
            ServiceDirector.SetService<IDefaultBehaviorRunActionIntToTypeTranslator>(new DefaultBehaviorRunActionIntToType(publicConfiguration));
            ServiceDirector.SetService<IRoleTranslator>(new TranslateRole(publicConfiguration));
            ServiceDirector.SetService<ILDCNameTranslator>(new LDCTranslator(publicConfiguration));
            ServiceDirector.SetService<IOverridePresetsTranslator>(new TranslateOverridePreset(publicConfiguration));
            ServiceDirector.SetService<TranslateSource>(new TranslateSource(publicConfiguration));
            ServiceDirector.SetService<EnumValTranslator<NoYes>>(new EnumValTranslator<NoYes>(publicConfiguration));
            ServiceDirector.SetService<InvertBoolTranslator>(new InvertBoolTranslator(publicConfiguration));
            ServiceDirector.SetService<YesNoTranslator>(new YesNoTranslator(publicConfiguration));
            ServiceDirector.SetService<DateTimeTranslator>(new DateTimeTranslator(publicConfiguration));
            ServiceDirector.SetService<TranslateSource>(new TranslateSource(publicConfiguration));
            ServiceDirector.SetService<ScheduleNameTranslator>(new ScheduleNameTranslator(publicConfiguration));
            ServiceDirector.SetService<ISBATranslator>(new SBAIdTranslator(ZalriVioStore));
            // The lambda defers the lookup, so the translator uses the VirtualExpertManager that
            // exists at the time of use. That manager is created and replaced on configuration
            // loads.
            ServiceDirector.SetService<IDrilldownRuleIndexTranslator>(new DrillDownRuleTranslator(() => VirtualExpertManager));
            // The store itself is registered as the ISBARetriver.
            ServiceDirector.SetService<ISBARetriver>(ZalriVioStore);
            ServiceDirector.SetService<IScheduleTranslator>(new ScheduleTransletor(this.ConfigurationManager.IncidentScheduleConfigsComponent, publicConfiguration));
            ServiceDirector.SetService<IArgumentNameTranslator>(new ArgumentNameTranslator(publicConfiguration));
            ServiceDirector.SetService<IArgumentMaskTypedTranslator>(new ArgumentMaskTypedTranslator(publicConfiguration));
            // Fetches the schedule translator from the director, so it must be registered after
            // IScheduleTranslator.
            ServiceDirector.SetService<IFollowUpActionTranslator>(new FollowUpActionTranslator(publicConfiguration, ServiceDirector.GetService<IScheduleTranslator>()));
            ServiceDirector.SetService<INameTranslator>(new CalnoRix.ZalriVio.Client.SecurityPolicy.NameTranslator(ZalriVioStore));
            ServiceDirector.SetService<IVersionIDTranslator>(new CalnoRix.ZalriVio.Client.ScriptBasedActions.VersionIDTranslator(ZalriVioStore));
            ServiceDirector.SetService<ITemplateIdTranslator>(new TemplateIdTranslator(() => EmailTemplateManager));
            ServiceDirector.SetService<IFilterNodeDescriptorTranslator>(new FilterNodeDescriptorTranslator(null));
            ServiceDirector.SetService<IIncludeSubfoldersAuditTranslator>(new IncludeSubfoldersAuditTranslator(publicConfiguration));


            ServiceDirector.SetService<ITranslateEnabled>(new TranslateEnabled(publicConfiguration));
        }

        /// <summary>
        /// Init attaches this to RepositoryChanged on both the personal and the cloud repositories.
        /// </summary>
        private void OnRepositoryChanged(object sender, SBARepositoryEventsArgs eventArgs)
        {
        }

        #endregion Init Services

        #endregion

        #endregion
    }
}
