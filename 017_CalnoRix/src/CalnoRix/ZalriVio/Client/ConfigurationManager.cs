/*
 * Builds the client-side configuration manager by wiring injected components to two configuration
 * adapters: one for the public configuration and one for the common configuration. The constructor
 * stores every dependency in a field first and only then subscribes this class's handlers to
 * events on the adapters, the write client, the sync loop and several settings components. Most of
 * those subscriptions go through properties that read the fields, so the order of assignment
 * matters. It then registers the public-configuration version converters, routes legacy component
 * handlers to both adapters' load and update events, and builds and initialises the engine agent
 * configuration manager. Loading the private configuration comes last. The public-facing members
 * mostly return the stored components or read through to the private and public configuration
 * objects.
 */
namespace CalnoRix.ZalriVio.Client
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using FolderTreeSync;

	using global::ZalriVio.ConfigurationModels.Models.MonitorClients;

	using CalnoRix.Configuration;
	using CalnoRix.Configuration.Communicaton;
	using CalnoRix.Configuration.Convertes;
	using CalnoRix.Configuration.Events;

	using CalnoRix.ZalriVio.Client.AgentConfiguration;
	using CalnoRix.ZalriVio.Client.Interfaces;
	using CalnoRix.ZalriVio.Client.MonitorService;
	using CalnoRix.ZalriVio.CoreAdapter;
	using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
	using CalnoRix.ZalriVio.CoreComponents;
	using CalnoRix.ZalriVio.CoreComponents.CommonConfig;

	public partial class ConfigurationManager : ICloudServicesConsumer, IPrivateConfiguration, ILocalNodeConfig, IConfigurationConnectionStatus
	{
        #region Constructor
        /// <summary>
        /// Order inside the body is load-bearing: properties such as ConfigurationAdapter,
        /// CommonConfigurationAdapter, CoreConfigurationSyncLoop, WriteCoreConfigurationClient and
        /// the agent settings components just return fields. Every subscription through them must
        /// therefore follow the matching field assignment, or the property yields null and the +=
        /// throws NullReferenceException.
        /// </summary>
        public ConfigurationManager(paConsoleEngine consoleEngine, IPublicConfigurationManager publicConfigurationManager,
			                        IPublicConfigurationPublisher<PublicConfiguration> publicConfigurationPublisher,
			                        ICommonConfigurationManager commonConfigurationManager,
			                        ConfigurationAdapter<PublicConfiguration> publicConfigAdapter,
			                        ConfigurationAdapter<CommonConfiguration> commonConfigAdapter,
			                        ICorePublicConfigurationComponentManager coreConfigurationComponentManager,
			                        ICoreCommonConfigurationComponentManager coreCommonConfigurationConfigurationComponentManager,
			                        IWriteCoreConfigurationClient writeCoreConfigurationClient,
			                        IReadCorePublicConfigurationClient readCoreConfigurationClient,
			                        IReadCoreCommonConfigurationClient readCoreCommonConfigurationClient,
			                        ICorePublicConfigurationSyncLoop configurationSyncLoop,
			                        ICoreConfigurationHealthSyncLoop configurationHealthSyncLoop,
			                        IAdConnectionsComponent adConnectionsComponent,
			                        IIncidentScheduleConfigsComponent incidentScheduleConfigsComponent,
			                        ICopBackupAndZipConfigurationComponent copBackupAndZipConfigurationComponent,
			                        IContextualNavigationRulesComponent contextualNavigationRulesComponent,
			                        IScriptActionRulesComponent scriptActionRulesComponent,
			                        IVirtualExpertConfigurationComponent virtualExpertConfigurationComponent,
			                        IAgentEventLogSettingsComponent agentEventLogSettingsComponent,
			                        IAgentActiveAppSettingsComponent agentActiveAppSettingsComponent,
			                        IAgentAppLoadTimeSettingsComponent agentAppLoadTimeSettingsComponent,
			                        IAgentBrowserUrlsSettingsComponent agentBrowserUrlsSettingsComponent,
                                    IOrganizationSettingsComponent organizationSettingsComponent,
                                    IIncidentTriggersComponent incidentTriggersComponent,
			                        ICommonContextualNavigationRulesComponent commonContextualNavigationRulesComponent,
			                        ICommonScriptActionRulesComponent commonScriptActionRulesComponent,
			                        IUploaderSettingsComponent uploaderSettingsComponent,
			                        IAdvancedSettingsComponent advancedSettingsComponent)
		{
			// Called before any injected field is assigned, so at this point only the
			// field-initialised members hold values: jsonSerializer, syncLock, _configurationLock
			// and versionConverters.
			RegisterConfigurationStats();

			this.consoleEngine = consoleEngine;
			this.publicConfigurationManager = publicConfigurationManager;
			this.publicConfigurationPublisher = publicConfigurationPublisher;
            this.commonConfigurationManager = commonConfigurationManager;
			this.advancedSettingsComponent = advancedSettingsComponent;
            this.coreConfigurationComponentManager = coreConfigurationComponentManager;
            coreCommonConfigurationComponentManager = coreCommonConfigurationConfigurationComponentManager;
			this.writeCoreConfigurationClient = writeCoreConfigurationClient;
			readCorePublicConfigurationClient = readCoreConfigurationClient;
			this.readCoreCommonConfigurationClient = readCoreCommonConfigurationClient;
			corePublicConfigurationSyncLoop = configurationSyncLoop;
			coreConfigurationHealthSyncLoop = configurationHealthSyncLoop;

			this.adConnectionsComponent = adConnectionsComponent;
			this.incidentScheduleConfigsComponent = incidentScheduleConfigsComponent;
			this.contextualNavigationRulesComponent = contextualNavigationRulesComponent;
			this.scriptActionRulesComponent = scriptActionRulesComponent;
			this.virtualExpertConfigurationComponent = virtualExpertConfigurationComponent;
			this.commonContextualNavigationRulesComponent = commonContextualNavigationRulesComponent;
			this.commonScriptActionRulesComponent = commonScriptActionRulesComponent;
			this.uploaderSettingsComponent = uploaderSettingsComponent;
			this.incidentTriggersComponent = incidentTriggersComponent;
			this.agentEventLogSettingsComponent = agentEventLogSettingsComponent;
			this.agentActiveAppSettingsComponent = agentActiveAppSettingsComponent;
			this.agentAppLoadTimeSettingsComponent = agentAppLoadTimeSettingsComponent;
			this.agentBrowserUrlsSettingsComponent = agentBrowserUrlsSettingsComponent;
			this.copBackupAndZipConfigurationComponent = copBackupAndZipConfigurationComponent;
			// Must precede the subscriptions below, which all reach this adapter through the
			// ConfigurationAdapter property.
			publicConfigurationAdapter = publicConfigAdapter;
			// Sets the cache file suffix on the public adapter from the generic type's
			// V4CacheSuffix value.
			ConfigurationAdapter.CacheFileSufix = ConfigurationAdapter<PublicConfiguration>.V4CacheSuffix;
			ConfigurationAdapter.CreatingDefaultInstance += ConfigurationAdapter_CreatingDefaultInstance;
			ConfigurationAdapter.LdsConfigurationLoaded += ConfigurationAdapter_LdsConfigurationLoaded;
			ConfigurationAdapter.CachedConfigurationNotFound += ConfigurationAdapter_CachedConfigurationNotFound;
			ConfigurationAdapter.QueryString += ConfigurationAdapter_QueryConfigurationFolder;
			ConfigurationAdapter.ElementsUpdated += OnElementsUpdated;
			ConfigurationAdapter.UniqueConflict += ConfigurationAdapter_UniqueConflictDiscovered;
			ConfigurationAdapter.ConfigurationUpdated += OnConfigurationUpdates;
			TreeItemUpdateDispatcher.Instance.FolderTreeUpdated += OnFolderTreeUpdated;
			consoleEngine.BranchMappingComponent.BranchMappingUpdated += OnBranchMappingUpdated;
			AgentEventLogSettingsComponent.AgentEventLogSettingsChanged += OnAgentEventLogSettingsChanged;
			// The three agent settings components share a single handler, so
			// HandleConfigurationStateAsync runs for an update from any of them.
			AgentActiveAppSettingsComponent.ObjectUpdated += HandleConfigurationStateAsync;
			AgentAppLoadTimeSettingsComponent.ObjectUpdated += HandleConfigurationStateAsync;
			AgentBrowserUrlsSettingsComponent.ObjectUpdated += HandleConfigurationStateAsync;

			ConfigurationAdapter.ConfigurationUnloaded += OnPublicConfigurationUnloaded;
			ConfigurationAdapter.RecoveringFromOffline += CancelCustomSecurityUpdates;
			ConfigurationAdapter.ConfigurationServiceUnavailable += LogConfigurationUnavailable;
			ConfigurationAdapter.ConfigurationCacheInvalided += OnPublicCacheInvalid;
			ConfigurationAdapter.AfterPublish += OnConfigurationPublished;
			ConfigurationAdapter.ConfigurationChangeSilentReload += OnRevisionChanged;
			// The same OnCoreSyncRefreshed handler is also attached to the sync loop below, so it
			// can be entered from either source.
			ConfigurationAdapter.ConnectionStatusChanged += OnCoreSyncRefreshed;
			ConfigurationAdapter.BeginCommitChangesStarted += RaiseApplyChangesStarted;
			ConfigurationAdapter.EndCommitChangesCompleted += ForwardApplyChangesCompleted;
			// The public adapter's interval is 3000, a tenth of the common adapter's 30000 set
			// further down.
			ConfigurationAdapter.SyncLoopInterval = 3000;
			CoreConfigurationSyncLoop.ConnectionStatusChanged += OnCoreSyncRefreshed;
			// Assigned with = rather than +=, so this replaces any fallback delegate already set
			// on the adapter.
			ConfigurationAdapter.AuditFallback = ResolveAuditFailure;
			// Subscribed through the WriteCoreConfigurationClient property, which depends on the
			// field assigned earlier in this constructor.
			WriteCoreConfigurationClient.ApplyChangesStarted += RelayApplyChangesStarted;
			WriteCoreConfigurationClient.ApplyChangesCompleted += RaiseApplyChangesCompleted;
			WriteCoreConfigurationClient.ApplyChangesAuditFailed += RaiseApplyChangesAuditFailed;
			// Both due time and period are Timeout.Infinite, so the timer is created stopped and
			// SearchForPreferredService fires only after something calls Change on it.
			preferredServiceTimer = new Timer(SearchForPreferredService, null, Timeout.Infinite, Timeout.Infinite);

			#region Register Pre-Versions

			// The converters are added in ascending version order (0, 71, 74, 86, 90, 91). Each
			// receives the public configuration manager, this instance and the public adapter's
			// Map.
			versionConverters.Add(new Version0Converter(publicConfigurationManager, this, ConfigurationAdapter.Map));
			versionConverters.Add(new Version71Converter(publicConfigurationManager, this, ConfigurationAdapter.Map));
			versionConverters.Add(new Version74Converter(publicConfigurationManager, this, ConfigurationAdapter.Map));
			versionConverters.Add(new Version86Converter(publicConfigurationManager, this, ConfigurationAdapter.Map));
			versionConverters.Add(new Version90Converter(publicConfigurationManager, this, ConfigurationAdapter.Map));
			// Only the version 91 converter receives the organization settings component, and that
			// component is not stored in any field of this class.
			versionConverters.Add(new Version91Converter(publicConfigurationManager, this, ConfigurationAdapter.Map, organizationSettingsComponent));
			#endregion

			// Assigned before the CommonConfigurationAdapter subscriptions that follow, which read
			// this field through the property.
			commonConfigurationAdapter = commonConfigAdapter;
			CommonConfigurationAdapter.CreatingDefaultInstance += OnCreateCommonInstance;
			CommonConfigurationAdapter.OnConfigurationLoaded += OnCommonConfigurationLoaded;
			CommonConfigurationAdapter.ConfigurationUnloaded += OnCommonConfigurationUnloaded;
			CommonConfigurationAdapter.QueryString += OnQueryStringRequested;
			CommonConfigurationAdapter.RecoveringFromOffline += OnRecoveringFromOffline;
			CommonConfigurationAdapter.ConfigurationServiceUnavailable += OnConfigurationUnavailable;
			CommonConfigurationAdapter.SharedConfigurationFound += OnSharedConfigurationDiscovered;
			CommonConfigurationAdapter.ConfigurationCacheInvalided += OnCommonCacheInvalid;
			CommonConfigurationAdapter.SyncLoopInterval = 30000;

			// Hands the publisher method-group delegates, so the publisher calls back into the
			// core component manager to fill migration data and publish the core cache.
			publicConfigurationPublisher.FillMigrationDataFunc = CoreConfigurationComponentManager.CreateMigrationData;
			publicConfigurationPublisher.PublishCoreCache = CoreConfigurationComponentManager.PublishCoreCache;

			// For each legacy-capable handler, two lambdas are attached to the public adapter.
			// Because a foreach variable is fresh on every iteration, each lambda calls its own
			// handler rather than the last one in the sequence.
			foreach (var configurationComponentWithLegacyModeSupport in CoreConfigurationComponentManager.GetLegacyConfigurationComponentHandlers())
			{
				ConfigurationAdapter.OnConfigurationLoaded += (s, e) => configurationComponentWithLegacyModeSupport.OnLegacyConfigurationLoaded(e);
				ConfigurationAdapter.ConfigurationUpdated += (s, e) => configurationComponentWithLegacyModeSupport.OnLegacyConfigurationUpdated(e);
			}
			// Does the same for the common component manager's legacy handlers, attaching them to
			// the common adapter instead.
			foreach (var configurationComponentWithLegacyModeSupport in CoreCommonConfigurationComponentManager.GetLegacyConfigurationComponentHandlers())
			{
				CommonConfigurationAdapter.OnConfigurationLoaded += (s, e) => configurationComponentWithLegacyModeSupport.OnLegacyConfigurationLoaded(e);
				CommonConfigurationAdapter.ConfigurationUpdated += (s, e) => configurationComponentWithLegacyModeSupport.OnLegacyConfigurationUpdated(e);
			}

			// Four engine agent configuration providers are passed in this order, together with
			// the console engine.
			engineAgentConfigurationManager = new EngineAgentConfigurationManager(new List<IEngineAgentConfigurationProvider>
			{
				new ServicesEngineAgentConfigurationProvider(),
				new global::FolderTreeSync.ProcessReductionEngineAgentConfigurationProvider(),
				new OutboundEngineAgentConfigurationProvider(),
				new ChromiumDataCollectionEngineAgentConfigurationProvider(),
			}, consoleEngine);
			// Init runs only after the provider list is in place, and before the private
			// configuration is loaded.
			engineAgentConfigurationManager.Init();
			// Until this call PrivateConfig is null, so any code above that touched it would fail.
			// NeedRemoveAfterUninstall, GetAgentAdvanceSettings and SavePrivateConfiguration
			// dereference it without a null check.
			LoadPrivateConfiguration();
			LoadMockSettingsFromRegistry();
		}

		#endregion

		#region Members

		private paConsoleEngine consoleEngine;
		private readonly IPublicConfigurationManager publicConfigurationManager;
		private readonly IPublicConfigurationPublisher<PublicConfiguration> publicConfigurationPublisher;
		private readonly ICommonConfigurationManager commonConfigurationManager;
		private readonly IAdvancedSettingsComponent advancedSettingsComponent;
		private const int MaxRetryCount = 5;
		private const char ItemSeparator = ';';
		private const char ValueSeparator = ',';
		const string ExpandState = "Expand";
		private ConfigurationConnectionStatus connectionStatus;
		private DateTime lastUpdateTime;
		private MonitorClientModel localMonitorClient;
		private string preferredAccessError;
		private int preferredAccessErrorCount;
		private UserManagement.DataContracts.ConfigurationErrorInfo configErrorInfo;
        private ZalriVioInstanceDescriptor zalriVioInstanceDescriptor;
        private CommonConfigurationInstanceDescriptor commonConfigDescriptor;
        /// <summary>
        /// Created in the constructor in a stopped state with SearchForPreferredService as its
        /// callback.
        /// </summary>
        private Timer preferredServiceTimer;
		private bool isConfigurationLoaded;
		private bool isCommonConfigurationLoaded;
		private bool isPublicConfigurationLoaded;
		private GPOMonitorInfo gpoMonitorInfo;
        private EventHandler<CommitingChangesEventArgs> applyChangesStartedHandler;
        private EventHandler<ApplyChangesAuditFailedEventArgs> applyChangesAuditFailedHandler;
        private EventHandler<ApplyChangesCompletedEventArgs> applyChangesCompletedHandler;

		/// <summary>
		/// Exposed through the ConfigurationAdapter property, which the constructor uses for all
		/// public-adapter subscriptions.
		/// </summary>
		private readonly ConfigurationAdapter<PublicConfiguration> publicConfigurationAdapter;
		/// <summary>
		/// Exposed through CommonConfigurationAdapter and assigned only partway through the
		/// constructor, after the public adapter is fully wired.
		/// </summary>
		private readonly ConfigurationAdapter<CommonConfiguration> commonConfigurationAdapter;
		private readonly IAdConnectionsComponent adConnectionsComponent;
		private readonly IIncidentScheduleConfigsComponent incidentScheduleConfigsComponent;
		private readonly IIncidentTriggersComponent incidentTriggersComponent;
		private readonly IAgentEventLogSettingsComponent agentEventLogSettingsComponent;
		private readonly IAgentActiveAppSettingsComponent agentActiveAppSettingsComponent;
		private readonly IAgentAppLoadTimeSettingsComponent agentAppLoadTimeSettingsComponent;
		private readonly IAgentBrowserUrlsSettingsComponent agentBrowserUrlsSettingsComponent;
		private readonly ICopBackupAndZipConfigurationComponent copBackupAndZipConfigurationComponent;
		private readonly ITemplatesComponent templatesComponent;

		private readonly IContextualNavigationRulesComponent contextualNavigationRulesComponent;
		private readonly IScriptActionRulesComponent scriptActionRulesComponent;
		private readonly IVirtualExpertConfigurationComponent virtualExpertConfigurationComponent;
		private readonly ICommonContextualNavigationRulesComponent commonContextualNavigationRulesComponent;
		private readonly ICommonScriptActionRulesComponent commonScriptActionRulesComponent;
		private readonly IUploaderSettingsComponent uploaderSettingsComponent;
		private readonly ICoreCommonConfigurationComponentManager coreCommonConfigurationComponentManager;
		private readonly ICorePublicConfigurationComponentManager coreConfigurationComponentManager;
		private readonly IWriteCoreConfigurationClient writeCoreConfigurationClient;
		/// <summary>
		/// Backing field for PrivateConfig, with no initializer, so it holds null until
		/// LoadPrivateConfiguration sets it.
		/// </summary>
		private PrivateConfigMngr privateConfigManager;
		private bool isPrivateConfigurationLoaded;
		private readonly IEngineAgentConfigurationManager engineAgentConfigurationManager;
		private readonly IReadCorePublicConfigurationClient readCorePublicConfigurationClient;
		private readonly IReadCoreCommonConfigurationClient readCoreCommonConfigurationClient;
		private readonly ICorePublicConfigurationSyncLoop corePublicConfigurationSyncLoop;
		private readonly ICoreConfigurationHealthSyncLoop coreConfigurationHealthSyncLoop;
		private int numberRuns;
		private bool isCommitting;
		private bool isServiceOffline;
		private int mockComputersCount;
		private int consecutiveFailures;
		private ServiceErrorStats serviceErrorStats;
		#endregion

		/// <summary>
		/// Set by LoadPrivateConfiguration; null before it runs.
		/// </summary>
		public PrivateConfigMngr PrivateConfig
		{
			get { return privateConfigManager; }
			// The setter is private, so only this class can replace the private configuration
			// object.
			private set { privateConfigManager = value; }
		}

		public IIncidentScheduleConfigsComponent IncidentScheduleConfigsComponent => incidentScheduleConfigsComponent;
		public IIncidentTriggersComponent IncidentTriggersComponent => incidentTriggersComponent;
		public ICopBackupAndZipConfigurationComponent CopBackupAndZipConfigurationComponent => copBackupAndZipConfigurationComponent;
		public IUploaderSettingsComponent UploaderSettingsComponent => uploaderSettingsComponent;
		public IAgentEventLogSettingsComponent AgentEventLogSettingsComponent => agentEventLogSettingsComponent;
		public IAgentActiveAppSettingsComponent AgentActiveAppSettingsComponent => agentActiveAppSettingsComponent;
		public IAgentAppLoadTimeSettingsComponent AgentAppLoadTimeSettingsComponent => agentAppLoadTimeSettingsComponent;
		public IAgentBrowserUrlsSettingsComponent AgentBrowserUrlsSettingsComponent => agentBrowserUrlsSettingsComponent;
		public IContextualNavigationRulesComponent ContextualNavigationRulesComponent => contextualNavigationRulesComponent;
		public IScriptActionRulesComponent ScriptActionRulesComponent => scriptActionRulesComponent;
		public IVirtualExpertConfigurationComponent VirtualExpertConfigurationComponent => virtualExpertConfigurationComponent;
		public ICommonContextualNavigationRulesComponent CommonContextualNavigationRulesComponent => commonContextualNavigationRulesComponent;
		public ICommonScriptActionRulesComponent CommonScriptActionRulesComponent => commonScriptActionRulesComponent;
		/// <summary>
		/// Set once the organisation's security settings are found custom.
		/// </summary>
		public bool HasCustomSecurityPolicy { get; private set; }
		/// <summary>
		/// Read-through to the readonly field, so it never changes after construction, but it is
		/// null until the constructor assigns the field.
		/// </summary>
		public ConfigurationAdapter<PublicConfiguration> ConfigurationAdapter => publicConfigurationAdapter;
		public ConfigurationAdapter<CommonConfiguration> CommonConfigurationAdapter => commonConfigurationAdapter;
		public ICorePublicConfigurationComponentManager CoreConfigurationComponentManager => coreConfigurationComponentManager;
		public ICoreCommonConfigurationComponentManager CoreCommonConfigurationComponentManager => coreCommonConfigurationComponentManager;
		public ICorePublicConfigurationSyncLoop CoreConfigurationSyncLoop => corePublicConfigurationSyncLoop;
		public IWriteCoreConfigurationClient WriteCoreConfigurationClient => writeCoreConfigurationClient;
		public IReadCorePublicConfigurationClient ReadCoreConfigurationClient => readCorePublicConfigurationClient;
		public IReadCoreCommonConfigurationClient ReadCoreCommonConfigurationClient => readCoreCommonConfigurationClient;
		/// <summary>
		/// The public configuration the public configuration manager holds; null before one is loaded.
		/// </summary>
		public PublicConfiguration CurrentPublicConfiguration => publicConfigurationManager.PublicConfig;
		/// <summary>
		/// Reads through publicConfigurationManager on every call, so the result tracks whatever
		/// configuration that manager currently holds rather than a cached flag.
		/// </summary>
		public bool IsCloudConfigured => CurrentPublicConfiguration != null;
		/// <summary>
		/// Whether the private configuration asks to remove a computer from the tree once its agent is uninstalled.
		/// </summary>
		public bool NeedRemoveAfterUninstall()
		{
			// Dereferences both PrivateConfig and RemoveAfterUninstallArgs, so a null in either
			// throws NullReferenceException.
			return PrivateConfig.RemoveAfterUninstallArgs.RemoveAfterUninstall;
		}

		/// <summary>
		/// The private configuration's own agent advanced settings, not a copy.
		/// </summary>
		public AgentAdvancedSettings GetAgentAdvanceSettings()
		{
			return PrivateConfig.AgentAdvancedSettings;
		}

		public void SavePrivateConfiguration()
		{
			// Persists the private configuration as it stands, including any changes made through
			// the object GetAgentAdvanceSettings returns, since that method hands out the live
			// instance.
			PrivateConfig.Save();
		}

		#region Interfaces implementation

		private EventHandler privateConfigUpdatedHandler;
		private EventHandler privateConfigSavedHandler;
		private EventHandler<ConfigurationSwitchedEventArgs> configurationSwitchedHandler;
        private EventHandler<ConnectionStatusEventArgs> connectionStatusHandler;

		/// <summary>
		/// Each manager instance creates its own serializer when it is constructed.
		/// </summary>
		private CalnoRix.Configuration.IJsonSerializer jsonSerializer = new ConfigurationServiceJsonSerializer();
		private object syncLock = new object();
		// Held while the public configuration is loaded into the adapter.
		private readonly object _configurationLock = new object();
		private EventHandler configurationCacheHandler;
		/// <summary>
		/// Created by a field initializer, which runs before the constructor body, so the converter
		/// Add calls in the constructor always find a list.
		/// </summary>
		private List<ConfigurationVersionConverter> versionConverters = new List<ConfigurationVersionConverter>();

		#endregion
	}
}
