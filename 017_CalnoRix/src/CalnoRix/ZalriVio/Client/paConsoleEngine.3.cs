/*
 * Wires the console engine's services and observers. It picks and registers the independent-sites
 * helper, and checks the registry and the folder tree to decide whether a local agent exists and
 * so whether a local site id is reported. It also registers the configuration services and builds
 * the ConfigurationManager in ServiceDirector, then adds and starts the database observers.
 * GetLocalMachineSiteId reads the helper that InitializeIndependentSitesHelper stores. Three
 * events keep their handler lists with lock-free compare-and-swap accessors. The administration
 * folder is built once public configuration has finished loading, and rebuilt when cluster sites
 * are added or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using FolderTreeSync;
using CalnoRix.Configuration;
using CalnoRix.Services;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Auditing;
using CalnoRix.ZalriVio.CoreAdapter.Cache;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading;
using CalnoRix.ZalriVio.CoreAdapter.Threading;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.ZalriVio.ConfigurationModels;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client
{
	public partial class paConsoleEngine : IServiceProvider, ISystem, IComponentDependenciesProvider, IEventLog, ICloudServicesConsumer
	{
		/// <summary>
		/// Chooses between the full IndependentSitesHelper and the ConsoleIndependentSitesHelper.
		/// Both take the same components from ServiceDirector and differ in where the public
		/// configuration comes from.
		/// </summary>
		private void InitializeIndependentSitesHelper(bool useFullHelper)
		{
			if (useFullHelper)
			{
				// The full helper resolves IPublicConfiguration through ServiceDirector.
				this.IndependentSitesHelper = new IndependentSitesHelper(ServiceDirector.GetService<IAdvancedSettingsComponent>(), ServiceDirector.GetService<IClusterSitesComponent>(), ServiceDirector.GetService<IClusterController>(), ServiceDirector.GetService<IComputersComponent>(), ServiceDirector.GetService<IMonitorClientsComponent>(), ServiceDirector.GetService<IPublicConfiguration>());
			}
			else
			{
				// The console variant gets the engine's own PublicConfiguration property instead
				// of a ServiceDirector lookup.
				this.IndependentSitesHelper = new ConsoleIndependentSitesHelper(ServiceDirector.GetService<IAdvancedSettingsComponent>(), ServiceDirector.GetService<IClusterSitesComponent>(), ServiceDirector.GetService<IClusterController>(), ServiceDirector.GetService<IComputersComponent>(), ServiceDirector.GetService<IMonitorClientsComponent>(), this.PublicConfiguration);
			}
			// Registering the chosen instance makes later IIndependentSitesHelper lookups return
			// this same object, whichever branch built it.
			ServiceDirector.SetService<IIndependentSitesHelper>(this.IndependentSitesHelper);
		}

		/// <summary>
		/// Returns the helper's LocalMachineSiteId only when a local agent is detected, and null
		/// otherwise. It depends on IndependentSitesHelper having been set by
		/// InitializeIndependentSitesHelper.
		/// </summary>
		private string GetLocalMachineSiteId()
		{
			string coreOrganizationId = this.CurrentOrganization.OrganizationId.ToString();
			if (this.IsLocalAgentAvailable(coreOrganizationId))
			{
				return this.IndependentSitesHelper.LocalMachineSiteId;
			}
			return null;
		}

		/// <summary>
		/// Both checks must pass, and the second is skipped when the first fails. For example, with
		/// no registry key for the cuAgent service the folder tree is never searched and the result
		/// is false.
		/// </summary>
		private bool IsLocalAgentAvailable(string organizationId)
		{
			return this.IsCuAgentServiceRegistered() && this.HasMatchingRepositoryRecord();
		}

		/// <summary>
		/// Detects the agent service by whether its key exists under the local machine's Services
		/// registry hive. Any exception, such as a registry access failure, is swallowed and
		/// treated as not registered.
		/// </summary>
		private bool IsCuAgentServiceRegistered()
		{
			try
			{
				string serviceName = "cuAgent";
				string keyPath = "SYSTEM\\CurrentControlSet\\Services\\" + serviceName;
				RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyPath);
				// Only the key's existence matters here; none of its values are read.
				if (registryKey != null)
				{
					return true;
				}
				return false;
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Searches only the root folder's direct children, not deeper levels. It is true as soon
		/// as one child satisfies IsLocalSite.
		/// </summary>
		private bool HasMatchingRepositoryRecord()
		{
			return this.FolderTree.RootFolder.Children.Values.FirstOrDefault(this.IsLocalSite) != null;
		}

		/// <summary>
		/// Event handler that registers the UI manager's analytics message filter when analytics
		/// initialisation is signalled.
		/// </summary>
		private void HandleAnalyticsInit(object sender, EventArgs e)
		{
			this.UIManager.RegisterAnalyticsMessageFilter();
		}

		/// <summary>
		/// Gathers the dependencies for the information source engine. Most come from GetProvider,
		/// which uses the "engine" key. The computers component comes from
		/// ServiceDirector.GetService without a key. The catalog provider uses TryGetService, so it
		/// can be missing where the others are required.
		/// </summary>
		private InformationSourceEngineArgs CreateInformationSourceEngineArgs()
		{
			return new InformationSourceEngineArgs(this.GetProvider<IAgentsManager>(), this.GetProvider<IRecordsDB>(), this.GetProvider<IEventLogController>(), this.GetProvider<IRepositoryTree>(), this.GetProvider<IAgentDeplymentRepositoryChangesAdapter>(), this.GetProvider<ILocationChangesDispatcher>(), ServiceDirector.TryGetService<ICUCatalogProvider>(null), this.GetProvider<IHyperVClusterConfigurationAdapter>(), ServiceDirector.GetService<IComputersComponent>(), this.GetProvider<IAgentsStateRepository>(), this.GetProvider<IAgentSettingsComponent>(), this.GetProvider<IAdvancedSettingsComponent>(), this.GetProvider<IConnectionSettingsProvider>());
		}

		/// <summary>
		/// Adds the fixed observers, then the optional ones, then one observer from each registered
		/// factory, and only then starts the container. Each observer is therefore present before
		/// Start runs.
		/// </summary>
		private void StartDbObservers()
		{
			this.dbObserverContainer.Add(this.suggestPodObserver);
			this.dbObserverContainer.Add(this.xdSiteConnectionObserver);
			this.dbObserverContainer.Add(this.licenseCacheHolder);
			this.dbObserverContainer.Add(this.computerRepositoryObserver);
			this.dbObserverContainer.Add(this.processAggObserver);
			// The triggers observer is optional; it is added only when the field has been set.
			if (this.triggersObserver != null)
			{
				this.dbObserverContainer.Add(this.triggersObserver);
			}
			// The session observer is added only when enhanced sessions are on, which is the
			// default when the registry setting is absent.
			if (this.IsEnhanceSessionEnabled())
			{
				this.dbObserverContainer.Add(this.computerToSessionObserver);
			}
			this.dbObserverContainer.Add(this.xdSiteUsersObserver);
			this.dbObserverContainer.Add(this.monitorsObserver);
			// Each factory is invoked once per call, so every call to this method creates a fresh
			// observer from each factory.
			foreach (Func<IDBObserver> func in this.dbObserverFactories)
			{
				IDBObserver observer = func();
				this.dbObserverContainer.Add(observer);
			}
			this.dbObserverContainer.Start();
			paConsoleEngine.log.DebugFormat("Init 4", new object[0]);
		}

		/// <summary>
		/// Reads EnhanceSession from the console's registry key and defaults to true. A missing key
		/// returns true. A missing value uses the default 1, which Convert.ToBoolean turns into
		/// true. A DWORD of 0 gives false. A string value "0" makes Convert.ToBoolean throw a
		/// FormatException, which is logged and falls through to true.
		/// </summary>
		private bool IsEnhanceSessionEnabled()
		{
			try
			{
				using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\CalnoRix\\ZalriVio\\Console", false))
				{
					if (registryKey != null)
					{
						return Convert.ToBoolean(registryKey.GetValue("EnhanceSession", 1));
					}
				}
			}
			catch (Exception ex)
			{
				paConsoleEngine.log.Error("Something went wrong with enhanceSession registry", ex);
			}
			return true;
		}

		/// <summary>
		/// Marks the record unavailable first, then passes the same record to the controllers UI
		/// manager.
		/// </summary>
		private void OnMachineRecordUnavailable(object sender, MachineRecordEventArgs e)
		{
			paMachineRecord record = e.Record;
			record.SetUnavailable();
			this.UIManager.ControllersUiManager.NotifyMachineUnavailable(record);
		}

		/// <summary>
		/// Registers the instance under TInterface with RegisterService, then assigns it to the
		/// caller's field through the ref parameter.
		/// </summary>
		private void RegisterProvider<TInterface, TImplementation>(ref TInterface target, TImplementation instance) where TImplementation : TInterface
		{
			this.RegisterService(typeof(TInterface), instance);
			target = instance;
		}

		/// <summary>
		/// Reuses a service already present in ServiceDirector and calls the factory only when none
		/// is found. Either way, the chosen instance is assigned to target and registered under
		/// TInterface with this engine.
		/// </summary>
		private void InitializeService<TInterface, TImplementation>(ref TInterface target, Func<TImplementation> factory) where TImplementation : TInterface
		{
			TInterface provider = ServiceDirector.TryGetService<TInterface>(null);
			if (provider != null)
			{
				target = provider;
				this.RegisterService(typeof(TInterface), target);
				return;
			}
			target = factory();
			this.RegisterService(typeof(TInterface), target);
		}

		/// <summary>
		/// Resolves through ServiceDirector with the "engine" key, unlike the unkeyed GetService
		/// calls used elsewhere in this class.
		/// </summary>
		public TInterface GetProvider<TInterface>() where TInterface : class
		{
			return ServiceDirector.GetService<TInterface>("engine");
		}

		public ITaskScheduler TaskScheduler
		{
			get
			{
				return this.scheduler;
			}
		}

		/// <summary>
		/// Lock-free subscription. It reads the current delegate, builds the combined one, and
		/// publishes it only if the field still holds what was read. Otherwise it retries with the
		/// value another thread stored, so concurrent subscriptions are not lost.
		/// </summary>
		public event EventHandler<FocusedFolderChangedEventArgs> FocusedFolderChanged
		{
			add
			{
				EventHandler<FocusedFolderChangedEventArgs> eventHandler = this.focusedFolderChangedHandler;
				EventHandler<FocusedFolderChangedEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<FocusedFolderChangedEventArgs> value2 = (EventHandler<FocusedFolderChangedEventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler<FocusedFolderChangedEventArgs>>(ref this.focusedFolderChangedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			// Same compare-and-swap retry loop as add, using Delegate.Remove; removing a handler
			// that is not subscribed leaves the list unchanged.
			remove
			{
				EventHandler<FocusedFolderChangedEventArgs> eventHandler = this.focusedFolderChangedHandler;
				EventHandler<FocusedFolderChangedEventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<FocusedFolderChangedEventArgs> value2 = (EventHandler<FocusedFolderChangedEventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler<FocusedFolderChangedEventArgs>>(ref this.focusedFolderChangedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		/// <summary>
		/// Raises the event with the current folderFocusedFlag; does nothing when there are no
		/// subscribers.
		/// </summary>
		private void RaiseFocusedFolderChanged()
		{
			if (this.focusedFolderChangedHandler != null)
			{
				this.focusedFolderChangedHandler(this, new FocusedFolderChangedEventArgs(this.folderFocusedFlag));
			}
		}

		/// <summary>
		/// Handlers for this event are stored in connectionStateHandler and raised by
		/// RaiseOnPresetManagerInitialized.
		/// </summary>
		public event EventHandler OnPresetManagerInitialized
		{
			add
			{
				EventHandler eventHandler = this.connectionStateHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.connectionStateHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.connectionStateHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.connectionStateHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		/// <summary>
		/// Handlers for this event are stored in configurationChangedHandler, using the same
		/// compare-and-swap pattern as the other events.
		/// </summary>
		public event EventHandler Started
		{
			add
			{
				EventHandler eventHandler = this.configurationChangedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.configurationChangedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.configurationChangedHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.configurationChangedHandler, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		private void RaiseOnPresetManagerInitialized()
		{
			if (this.connectionStateHandler != null)
			{
				this.connectionStateHandler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Registers the configuration stack in ServiceDirector in dependency order. Adapters,
		/// caches, clients, sync loops and managers come first. ResolveComponents and the common
		/// configuration bootstrap follow, then the component managers. Last, the
		/// ConfigurationManager is built from the registered services and exposed as
		/// IPrivateConfiguration.
		/// </summary>
		private void RegisterServices()
		{
			ServiceDirector.SetService<ICorePublicConfigurationStatsInspector, CorePublicConfigurationStatsInspector>(true, null);
			ServiceDirector.SetService<ICoreCommonConfigurationStatsInspector, CoreCommonConfigurationStatsInspector>(true, null);
			ServiceDirector.SetService<ConfigurationVersionDescriptor, ConfigurationAdapter<PublicConfiguration>, ConfigurationAdapter<PublicConfiguration>>(true, null);
			ServiceDirector.SetService<IConfigurationCache>(ConfigurationCacheFactory.CreateConfigurationCache());
			ServiceDirector.SetService<IConfigurationAdapter<CommonConfiguration>, ConfigurationAdapter<CommonConfiguration>>(true, null);
			ServiceDirector.SetService<ICorePublicConfigurationComponentsHelper, CorePublicConfigurationComponentsHelper>(true, null);
			ServiceDirector.SetService<ICoreCommonConfigurationComponentsHelper, CoreCommonConfigurationComponentsHelper>(true, null);
			// This registration takes a factory lambda, so the timeouts provider comes from
			// CreateConfigurationTimeOutsProvider rather than from a type mapping.
			ServiceDirector.SetService<IConfigurationServiceClientTimeOutsProvider>(() => CreateConfigurationTimeOutsProvider(), true, null);
			ServiceDirector.SetService<IReadCorePublicConfigurationClient, ReadCorePublicConfigurationClient>(true, null);
			ServiceDirector.SetService<IReadCoreCommonConfigurationClient, ReadCoreCommonConfigurationClient>(true, null);
			ServiceDirector.SetService<ICoreAuditLoggerFactory, CoreAuditLoggerFactory>(true, null);
			ServiceDirector.SetService<ICorePublicConfigurationSyncLoop, CorePublicConfigurationSyncLoop>(true, null);
			ServiceDirector.SetService<ICoreCommonConfigurationSyncLoop, CoreCommonConfigurationSyncLoop>(true, null);
			ServiceDirector.SetService<ICoreConfigurationHealthSyncLoop, CoreConfigurationHealthSyncLoop>(true, null);
			ServiceDirector.SetService<ISaveConfigurationCacheJob, SaveConfigurationCacheJob2>(true, null);
			// The engine registers itself, so the ConfigurationManager constructed below receives
			// this instance through ServiceDirector.
			ServiceDirector.SetService<paConsoleEngine>(this);
			ServiceDirector.SetService<ICoreRunspaceFactory, CoreRunspaceFactory>(true, null);
			ServiceDirector.SetService<IConnectionNamingService, ConnectionNamingService>(true, null);
			ServiceDirector.SetService<IPublicConfiguration, IPublicConfigurationManager, PublicConfigurationManager>(true, null);
			ServiceDirector.SetService<ICommonConfiguration, ICommonConfigurationManager, CommonConfigurationManager>(true, null);
			// Runs after the public and common configuration managers are registered, and before
			// the bootstrapper reads ICommonConfiguration.
			this.ResolveComponents();
			CommonConfigurationBootstrapper.Configure(ServiceDirector.GetServiceDirector(), ServiceDirector.GetService<ICommonConfiguration>());
			ServiceDirector.SetService<ICorePublicConfigurationComponentManager, CorePublicConfigurationComponentManager>(true, null);
			ServiceDirector.SetService<ICoreCommonConfigurationComponentManager, CoreCommonConfigurationComponentManager>(true, null);
			this.PublicConfigurationPublisher = ServiceDirector.GetService<IPublicConfigurationPublisher<PublicConfiguration>>();
			this.ConfigurationAdapterInterface = ServiceDirector.GetService<IConfigurationAdapter<PublicConfiguration>>();
			ConfigurationAdapter<CommonConfiguration> service = ServiceDirector.GetService<ConfigurationAdapter<CommonConfiguration>>();
			this.CommonConfigurationAdapterInterface = service;
			// Takes its many dependencies from ServiceDirector, so every service it lists must be
			// registered by this point.
			this.ConfigurationManager = new ConfigurationManager(ServiceDirector.GetService<paConsoleEngine>(), ServiceDirector.GetService<IPublicConfigurationManager>(), this.PublicConfigurationPublisher, ServiceDirector.GetService<ICommonConfigurationManager>(), ServiceDirector.GetService<ConfigurationAdapter<PublicConfiguration>>(), service, ServiceDirector.GetService<ICorePublicConfigurationComponentManager>(), ServiceDirector.GetService<ICoreCommonConfigurationComponentManager>(), ServiceDirector.GetService<IWriteCoreConfigurationClient>(), ServiceDirector.GetService<IReadCorePublicConfigurationClient>(), ServiceDirector.GetService<IReadCoreCommonConfigurationClient>(), ServiceDirector.GetService<ICorePublicConfigurationSyncLoop>(), ServiceDirector.GetService<ICoreConfigurationHealthSyncLoop>(), ServiceDirector.GetService<IAdConnectionsComponent>(), ServiceDirector.GetService<IIncidentScheduleConfigsComponent>(), ServiceDirector.GetService<ICopBackupAndZipConfigurationComponent>(), ServiceDirector.GetService<IContextualNavigationRulesComponent>(), ServiceDirector.GetService<IScriptActionRulesComponent>(), ServiceDirector.GetService<IVirtualExpertConfigurationComponent>(), ServiceDirector.GetService<IAgentEventLogSettingsComponent>(), ServiceDirector.GetService<IAgentActiveAppSettingsComponent>(), ServiceDirector.GetService<IAgentAppLoadTimeSettingsComponent>(), ServiceDirector.GetService<IAgentBrowserUrlsSettingsComponent>(), ServiceDirector.GetService<IOrganizationSettingsComponent>(), ServiceDirector.GetService<IIncidentTriggersComponent>(), ServiceDirector.GetService<ICommonContextualNavigationRulesComponent>(), ServiceDirector.GetService<ICommonScriptActionRulesComponent>(), ServiceDirector.GetService<IUploaderSettingsComponent>(), ServiceDirector.GetService<IAdvancedSettingsComponent>());
			// The three configuration event handlers are attached before ConfigurationManager is
			// published as IPrivateConfiguration.
			this.PublicConfiguration.PublicConfigurationLoaded += this.OnConfigurationLoaded;
			this.PublicConfiguration.PublicConfigurationUnloaded += this.OnConfigurationUnloaded;
			this.PublicConfiguration.PublicConfigurationLoadedFinished += this.OnPublicConfigurationLoadedFinished;
			ServiceDirector.SetService<IPrivateConfiguration>(this.ConfigurationManager);
			ServiceDirector.SetService<ISiteMap, SiteMap>(true, null);
			// The results of these two lookups are not kept.
			ServiceDirector.GetService<IPublicConfiguration>();
			ServiceDirector.GetService<IPrivateConfiguration>();
		}

		/// <summary>
		/// Creates the administration folder once public configuration has finished loading. It
		/// then subscribes to the monitors configuration listener so later cluster layout changes
		/// can rebuild that folder.
		/// </summary>
		private void OnPublicConfigurationLoadedFinished(object sender, EventArgs e)
		{
			this.repositoryTree.CreateAdministrationFolder(this);
			ServiceDirector.GetService<IClusterController>().FindComponent<IMonitorsConfigurationListener>().ConfigurationChanged += this.OnClusterLayoutChanged;
		}

		private void OnClusterLayoutChanged(object sender, ClusterLayoutChangedEventArgs e)
		{
			// Rebuilds only when the site set changed. For example, 0 new and 1 removed site
			// triggers a rebuild, while 0 and 0 leaves the folder as it is. The old folder is
			// removed before the new one is created.
			if (e.NewSites.Count > 0 || e.RemovedSites.Count > 0)
			{
				this.repositoryTree.RemoveAdministrationFolder();
				this.repositoryTree.CreateAdministrationFolder(this);
			}
		}
	}
}
