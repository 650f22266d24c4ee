/*
 * Declares the fields, static settings and simple accessors of a partial engine class that
 * implements IServiceProvider and several console interfaces. Its fields hold references to the
 * providers, observers, managers, runspaces and configuration adapters it works with, plus
 * counters, flags and two lock objects. One instance field is filled from the per-user registry
 * each time an instance is built, before the constructor body runs. The public properties return
 * stored fields directly, except LicenseCacheObject, which reads through the license cache holder
 * on every call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using log4net;
using Microsoft.Win32;
using ZalriVio.PowerShell.Common;
using ZalriVio.WCFConnector.Engines;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Analytics;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Components;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.MonitorRecord;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Store;
using CalnoRix.General.Timers;
using CalnoRix.Core.CalnoRix.Security.Sessions.Services;
using CalnoRix.Threading;
using CalnoRix.Threading.Runspaces;

namespace CalnoRix.ZalriVio.Client
{
	public partial class paConsoleEngine : System.IServiceProvider, ISystem, IComponentDependenciesProvider, CalnoRix.ZalriVio.IEventLog, CalnoRix.ZalriVio.Client.Interfaces.ICloudServicesConsumer
	{
		/// <summary>
		/// Declared without an initializer, so it stays null until something assigns it, like every
		/// interface and manager field in this block.
		/// </summary>
		private List<Action> pendingActions;
		private IPartitionedTaskFactory<Guid> partitionedTaskFactory;
		private IAgentChannelFactory agentChannelFactory;
		private IPermissionsEvaluationProvider permissionsEvaluator;
		private IAgentConnectionProvider agentConnectionProvider;
		private IAgentDeploymentProvider agentDeploymentProvider;
		private ISchemaProvider schemaProvider;
		private IOrganizationProvider organizationProvider;
		private IRecordCreationProvider recordCreationProvider;
		private IStressProvider stressProvider;
		private ITimeProvider timeProvider;
		private IAuthKeyPairProvider authKeyPairProvider;
		private IAllowedFolderPathProvider allowedFolderPathProvider;
		private IRecordsDB recordsDb;
		private IRecordsStressConfigurationAdapter recordsStressConfigurationAdapter;
		private ILocationChangesDispatcher locationChangesDispatcher;
		private IRepositoryTree repositoryTree;
		private IRepositoryTreeAdapter repositoryTreeAdapter;
		private IRepositoryTreeConfigurationAdapter repositoryTreeConfigurationAdapter;
		private IAgentsManager agentsManager;
		private IEventLogController eventLogController;
		private IAgentDeplymentRepositoryChangesAdapter deploymentRepositoryChangesAdapter;
		private IInformationSourceEngine informationSourceEngine;
		private ITriggerRepository triggerRepository;
		private IInformationSourceManager informationSourceManager;
		private IFolderTreeSyncConfigProvider folderTreeSyncConfigProvider;
		private IRelatedEntitiesProvider relatedEntitiesProvider;
		private ISugguestPoDObserver suggestPodObserver;
		private IXDSiteConnectionObserver xdSiteConnectionObserver;
		private ProcessAggObserver processAggObserver;
		private XDSiteUsersObserver xdSiteUsersObserver;
		private MonitorsObserver monitorsObserver;
		private LicenseRestrictionsManager licenseRestrictionsManager;
		private global::FolderTreeSync.ILicenseCacheObserver licenseCacheHolder;
		private IConnectionsMetricsLogger connectionsMetricsLogger;
		private IIncidentsInspector incidentsInspector;
		private IDBObserverContainer dbObserverContainer;
		private TriggersObserver triggersObserver;
		private ComputerToSessionObserver computerToSessionObserver;
		private IComputerRepositoryObserver computerRepositoryObserver;
		private IErrorProvider errorProvider;
		private global::FolderTreeSync.ConsoleServices consoleServices;
		private IAnalyticProvider analyticProvider;
		private ITaskScheduler scheduler;
		private ILinuxRecordsHandler linuxRecordsHandler;
		private AdvancedTriggersManager advancedTriggersManager;
		private ITriggersManager triggersManager;
		private DateTime lastSyncTime;
		private IOutboundAddressesProvider outboundAddressesProvider;
		private IAgentsStateRepository agentsStateRepository;
		/// <summary>
		/// Unlike the other members, this is a public writable field, so code outside the class can
		/// read or replace it directly with no accessor in between.
		/// </summary>
		public IClaimBasedAuthorization ClaimBasedAuthorization;
		/// <summary>
		/// Delegate fields hold any number of handlers combined into one multicast delegate, and
		/// are null while none is attached.
		/// </summary>
		private EventHandler<paConsoleEngine.FocusedFolderChangedEventArgs> focusedFolderChangedHandler;
		private EventHandler connectionStateHandler;
		private EventHandler configurationChangedHandler;
		private ComputersConnectService computersConnectService;
		/// <summary>
		/// The AgentsManager attribute is applied to this field only.
		/// </summary>
		[AgentsManager]
		private AutoConnectDisabler autoConnectDisabler;
		private paDataSet dataSet;
		private bool denyEventsEnabled;
		private bool isRunning;
		private CalnoRix.ZalriVio.Instructions.ConsoleActionManager consoleActionManager;
		private IViewManager viewManager;
		private CalnoRix.ZalriVio.Components.DBRequestsAdapter dbRequestsAdapter;
		private CalnoRix.ZalriVio.Common.paEventLog eventLog;
		private IUIManager uiManager;
		private IRecordCsvProvider recordCsvProvider;
		private ITableExportProvider tableExportProvider;
		private MultiTaskTimer multiTaskTimer;
		private PresetResolver presetResolver;
		private BackgroundWorkerRunspace backgroundRunspace;
		private BackgroundWorkerRunspace secondBackgroundWorkerRunspace;
		private BackgroundWorkerRunspace thirdBackgroundWorkerRunspace;
		private ThreadPoolRunspace threadPoolRunspace;
		private IHistoricalReportingFactory historicalReportingFactory;
		private int activeJobCount;
		private List<IMessageFilter> messageFilters;
		private bool isStarted;
		private CalnoRix.ZalriVio.AgentsManagement.AgentConnectionOptions agentConnectionOptions;
		private IncidentsActionsDispatcher incidentsActionsDispatcher;
		private IncindentAutomaticActionsDispatcher incidentAutomaticActionsDispatcher;
		private int pendingCount;
		private int completedCount;
		private DelayedTaskExecuter delayedTaskExecuter;
		private paFolderTree folderTree;
		private ZalriVioStore zalriVioStore;
		private IPublicConfigurationPublisher<PublicConfiguration> publicConfigurationPublisher;
		private IConfigurationAdapter<PublicConfiguration> publicConfigurationAdapter;
		private IConfigurationAdapter<CommonConfiguration> commonConfigurationAdapter;
		private ConfigurationManager configurationManager;
		private ZalriVioSession zalriVioSession;
		private IMasterIdentifierService masterIdentifierService;
		private IncidentsCloudDispatcher incidentsCloudDispatcher;
		private IncidentWebHookDispatcher incidentWebHookDispatcher;
		private OrganizationPresetsManager organizationPresetsManager;
		private VirtualExpertManager virtualExpertManager;
		private EmailTemplateManager emailTemplateManager;
		private IOrganizationSettingsComponent organizationSettingsComponent;
		private IAgentSettingsComponent agentSettingsComponent;
		private ISecurityPoliciesComponent securityPoliciesComponent;
		private ISecurityRolesComponent securityRolesComponent;
		private IComputersComponent computersComponent;
		private IComputerAttributesComponent computerAttributesComponent;
		private ISbaComponent sbaComponent;
		private IStressComponent stressComponent;
		private IBranchMappingComponent branchMappingComponent;
		private IMonitorClientsComponent monitorClientsComponent;
		private IClusterSitesComponent clusterSitesComponent;
		private ISolveConfigurationComponent solveConfigurationComponent;
		private ISharedCredentialsComponent sharedCredentialsComponent;
		private ITreeItemUpdateDispatcher treeItemUpdateDispatcher;
		private IProcessReductionConfigurationComponent processReductionConfigurationComponent;
		private IServicesMonitoringConfigurationComponent servicesMonitoringConfigurationComponent;
		private IIndependentSitesHelper independentSitesHelper;
		private bool disposed;
		private EventHandler disposedHandler;
		private bool folderFocusedFlag;
		private IZalriVioRemoting zalriVioRemoting;
		private EventHandler sessionEndedHandler;
		/// <summary>
		/// Instance field initializers run before the constructor body, so this registry read
		/// happens before the constructor's debug line is logged. The static fields it reads are
		/// already set, because type initialization finishes before any instance is created.
		/// </summary>
		private int concurrentThreadsCount = ReadConcurrentThreadsCount();
		/// <summary>
		/// These collections and lock objects are created with each instance, so unlike the fields
		/// above they are never null once construction has finished.
		/// </summary>
		private List<Type> consumerTypes = new List<Type>();
		private List<Func<IDBObserver>> dbObserverFactories = new List<Func<IDBObserver>>();
		private string consoleSiteId = "";
		/// <summary>
		/// Holds at most one entry per Type key: a second Add for the same type throws, while the
		/// indexer overwrites the existing entry. Dictionary gives no synchronization for
		/// concurrent writers.
		/// </summary>
		private Dictionary<Type, object> servicesByType = new Dictionary<Type, object>();
		private List<Job> jobs = new List<Job>();
		private RepetitiveJobContainer repetitiveJobContainer = new RepetitiveJobContainer();
		/// <summary>
		/// Two distinct monitor objects, so code that locks one does not block code that locks the
		/// other.
		/// </summary>
		private object syncLock = new object();
		private object stateLock = new object();
		/// <summary>
		/// ConcurrentDictionary allows lookups and inserts from several threads without an extra
		/// lock, and keeps at most one IActionsManager per UserScope.
		/// </summary>
		private ConcurrentDictionary<CalnoRix.ZalriVio.Instructions.UserScope, IActionsManager> actionsManagers = new ConcurrentDictionary<CalnoRix.ZalriVio.Instructions.UserScope, IActionsManager>();

		/// <summary>
		/// The body only writes a debug entry. When it returns, every field declared here still
		/// holds its initializer value or its default (null, false or zero).
		/// </summary>
		public paConsoleEngine()
		{
			log.DebugFormat("Start paConsoleEngine ctor");
		}

		/// <summary>
		/// Static, so all instances write through one log4net logger. It is initialized before
		/// ReadConcurrentThreadsCount can run, because static initializers complete before any
		/// instance field initializer runs.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.paConsoleEngine");
		private static readonly string VirtualMonitorRegistryPath = "Software\\CalnoRix\\ZalriVio\\MonitorSvc\\Virtual";
		private static readonly string DisableAutoConnectValueName = "DisableAutoConnect";
		/// <summary>
		/// Looked up under Registry.CurrentUser, so each Windows user profile can carry its own
		/// thread count.
		/// </summary>
		private static readonly string PreferencesRegistryPath = "SOFTWARE\\CalnoRix\\ZalriVio\\Preferences";
		private static readonly string ConcurrentThreadsValueName = "concurrentthreads";
		/// <summary>
		/// Created once, when the type is first initialized, and shared by every instance. Being
		/// internal, it can be reached by other types in the same assembly.
		/// </summary>
		internal static readonly IZalriVioDataModelPerformance DataModelPerformance = CreatePerformanceProxy();

		/// <summary>
		/// Returns 100 when the Preferences subkey is missing or when any exception is raised while
		/// opening the key or converting the value. Otherwise it returns the stored value, or 30
		/// when the subkey exists but the value does not. For example, a stored "50" converts to
		/// 50, while a stored "abc" makes Convert.ToInt32 throw FormatException and yields 100.
		/// </summary>
		private static int ReadConcurrentThreadsCount()
		{
			try
			{
				// The using block disposes the key handle on every path, including the early
				// return and any exception.
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(PreferencesRegistryPath))
				{
					if (key == null)
					{
						return 100;
					}

					// The default of 30 applies only here, when the key exists but lacks the
					// value. Convert.ToInt32 accepts both a DWORD (boxed int) and a numeric
					// string. No range is enforced, so any integer, including zero or a negative
					// number, is returned as stored.
					int count = Convert.ToInt32(key.GetValue(ConcurrentThreadsValueName, 30));
					// Written whenever the key exists, so this message also appears when the 30
					// fallback was used.
					log.Info(string.Format("Scheduler concurrent threads count was explicitly determined to the value of {0} threads", count));
					return count;
				}
			}
			catch (Exception ex)
			{
				// Catches security, I/O and conversion failures alike. Because the method never
				// throws, building an instance cannot fail at this field.
				log.Error("Error occurred during read the Scheduler concurrent threads count and there for it will be set to the value of 100 threads", ex);
				return 100;
			}
		}

		/// <summary>
		/// Dereferences licenseCacheHolder on every read, so it throws NullReferenceException while
		/// that field is null. It returns whatever the holder caches at that moment, not a snapshot
		/// taken earlier.
		/// </summary>
		public CalnoRix.ZalriVio.Client.RestrictionsManager.LicenseCachedObject LicenseCacheObject
		{
			get { return licenseCacheHolder.CachedLicense; }
		}

		/// <summary>
		/// This getter and the ones below hand back the stored reference unchanged, so they return
		/// null until their field is assigned.
		/// </summary>
		public IInformationSourceEngine InformationSourceEngine
		{
			get { return informationSourceEngine; }
		}

		public TriggersObserver TriggersObserver
		{
			get { return triggersObserver; }
		}

		public IOutboundAddressesProvider OutboundAddressesProvider
		{
			get { return outboundAddressesProvider; }
		}

		public IAgentsStateRepository AgentsStateRepository
		{
			get
			{
				return agentsStateRepository;
			}
		}
	}
}
