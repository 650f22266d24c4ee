/*
 * Starts the monitor-side PowerShell and gRPC services, wires the outbound agent connection
 * components, registers instruction factories and incident property providers, sets up background
 * runspaces with their scheduled jobs, and exposes counters and session-derived identity values.
 * InitMonitorServices and StartPowerShellServices do nothing unless IsMonitor (backed by
 * isStarted) is true. Each service they start has its StopService delegate appended to
 * pendingActions, the list InitMonitorServices creates, so the services can be stopped later.
 * Several objects built in InitMonitorServices are passed into many others, and some are also
 * published through ServiceDirector so that later GetService or GetProvider calls resolve to the
 * same instances.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using ZalriVio.PowerShell.Common.Broker.Helpers;
using ZalriVio.Common.Extensions;
using ZalriVio.Configuration.Contracts.Interfaces;
using ZalriVio.PowerShell.Common.Exceptions;
using ZalriVio.SDLBridge.Client.Exceptions;
using ZalriVio.ServiceDiscovery.Common;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using Castle.Windsor;
using log4net;
using TreeView = System.Windows.Forms.TreeView;
using Newtonsoft.Json.Linq;
using ZalriVio.Common.Deployment.RemoteInstallation;
using ZalriVio.Common.Miscellaneous;
using Auditing.Interfaces;
using FolderTreeSync;
using UserManagement.DataContracts;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Shared;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.Incidents;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.AgentsManagement;
using CalnoRix.ZalriVio.AgentsManagement.Agents;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.FileMasterShared;
using CalnoRix.InstalledSoftwareControllerShared;
using CalnoRix.RegMasterEngine;
using CalnoRix.Services;
using CalnoRix.ServicesDashboardShared;
using CalnoRix.Threading;
using CalnoRix.Threading.Declarations;
using CalnoRix.Threading.Runspaces;

namespace CalnoRix.ZalriVio.Client
{
	public partial class paConsoleEngine : IServiceProvider, ISystem, IComponentDependenciesProvider, IEventLog, ICloudServicesConsumer
	{
		/// <summary>
		/// Builds and starts the monitor API services one by one, then assembles the outbound agent
		/// pipeline: broker manager, connection manager, callback client, token service and gRPC
		/// host. These take shared collaborators such as connectionErrorReporter and
		/// brokerStatsInspector.
		/// </summary>
		public void InitMonitorServices()
		{
			// A console that is not a monitor starts none of these services and registers nothing
			// in ServiceDirector.
			if(!IsMonitor) return;

			// The list is created only when missing, so existing stop delegates are kept and new
			// ones are appended after them.
			if(pendingActions == null)
				pendingActions = new List<Action>();

			// make configuration service API available
			var configurationService = new global::ZalriVio.PowerShell.Server.ConfigurationService(this,
																							GetProvider<IExportScheduleConfigComponent>(),
																							GetProvider<ISharedCredentialsComponent>(),
																							GetProvider<IMonitorClientsComponent>(),
																							GetProvider<IFolderTreeSyncConfigProvider>(),
																							GetProvider<IClusterSitesComponent>(),
																							GetProvider<IAdvancedSettingsComponent>(),
																							GetProvider<IColumnsLimitConfigurationComponent>(),
																							GetProvider<IInformationSourceEngine>(),
																							GetProvider<ITriggerRepository>(),
																							GetProvider<IRepositoryTree>(),
																							GetProvider<ITreeItemUpdateDispatcher>(),
																							KeyChainFactory.Instance,
																							GetProvider<IComputersComponent>(),
																							GetProvider<IOrganizationSettingsComponent>(),
																							GetProvider<IConnectionNamingService>(),
																							PublicConfiguration);

			// The stop delegate is queued before StartService is called, so it is already in the
			// list if StartService throws.
			pendingActions.Add(configurationService.StopService);
			configurationService.StartService();

			// The query service works on the JSON query client built by CreateClusterQueryProvider
			// over the current cluster.
			var queryMonitorService = new QueryMonitorService(CreateClusterQueryProvider());
			pendingActions.Add(queryMonitorService.StopService);
			queryMonitorService.StartService();

			//make trigger service API available
			var triggerService = new global::ZalriVio.PowerShell.Server.ObservableTriggerService(PublicConfiguration);
			pendingActions.Add(triggerService.StopService);
			triggerService.StartService();

			// The cluster is read once here for the actions service. BrokerManager below reads it
			// again from the same IClusterController.
			var cluster = ServiceDirector.GetService<IClusterController>().Cluster;


			//make actions service API available
			var actionsService = new global::ZalriVio.PowerShell.ActionsApi.ActionsManagePsService(cluster);
			pendingActions.Add(actionsService.StopService);
			actionsService.StartService();

			var partitionsService = new PowerShellServer.PartitionsManagerService.ManagePartitionsService(this);
			pendingActions.Add(partitionsService.StopService);
			partitionsService.StartService();

			var monitorSetupService = new global::ZalriVio.PowerShell.Server.MonitorSetupService(ActionManager, PublicConfiguration);
			pendingActions.Add(monitorSetupService.StopService);
			monitorSetupService.StartService();

			// The same inspector instance is published in ServiceDirector and also passed to
			// BrokerManager, so the broker records stats into the object that other code resolves
			// through the service directory.
			IBrokerStatsInspector brokerStatsInspector = new AgentsManagement.Outbound.Broker.BrokerStatsInspector();
			ServiceDirector.SetService<IBrokerStatsInspector>(brokerStatsInspector);

			// reservationSource starts as null and is passed by ref to InitializeService together
			// with CreateConnectionsMetricsAdapter as the factory. The connections manager below
			// gets its reservation source through GetProvider<IReservationSource>() and not from
			// this local.
			IReservationSource reservationSource = null;
			InitializeService<IReservationSource, global::FolderTreeSync.ConnectionReservationsManager>(ref reservationSource, CreateConnectionsMetricsAdapter);
			// Same pattern, using the outboundAddressesProvider field and a factory that creates
			// the default provider. The field is then handed to BrokerManager.
			InitializeService<IOutboundAddressesProvider, DefaultOutboundAddressesProvider>(ref outboundAddressesProvider, () => new DefaultOutboundAddressesProvider());
			// One error reporter instance is shared by the broker manager, the outbound
			// connections manager, the token service and the gRPC host, where it is passed as the
			// operation failure logger.
			var connectionErrorReporter = new OutboundConnectionErrorReporter(this, ServiceDirector.GetService<IAuditingManager>(), AgentsStateRepository);
			var brokerManager = new BrokerManager(ServiceDirector.GetService<IClusterController>().Cluster, PublicConfiguration, ComputersComponent, MonitorClientsComponent, outboundAddressesProvider, connectionErrorReporter, AgentSettingsComponent, brokerStatsInspector);
			// This manager is later registered under two interfaces and passed to the gRPC host as
			// its agent connection service.
			var outboundConnectionsManager = new OutboundConnectionsManager(GetProvider<IInformationSourceEngine>(), ComputersComponent, TreeItemUpdateDispatcher, GetProvider<IRepositoryTree>(), GetProvider<IReservationSource>(), connectionErrorReporter, AgentSettingsComponent);
			ServiceDirector.SetService<IOutboundDisconnectedAgentsProvider, IIndexBasedOutboundConnectionTrackerRunner, IndexBasedOutboundConnectionTracker>(true);
			// The same outboundConnectionsManager object is registered for both
			// IAgentConnectionService and IProgressReporter.
			ServiceDirector.SetService<IAgentConnectionService>(outboundConnectionsManager);
			ServiceDirector.SetService<IProgressReporter>(outboundConnectionsManager);
			var outboundCallbackClient = new OutboundCallbackClient(GetProvider<IAgentConnectionProvider>());
			var personalAccessTokenService = new PersonalAccessTokenService(ServiceDirector.GetService<IZalriVioCloudServicesDirector>(), ServiceDirector.GetService<IZalriVioSessionProvider>(), AgentSettingsComponent, ComputersComponent, connectionErrorReporter, new TokenCache());
			// The arguments map by position: brokerManager becomes the endpoint provider,
			// outboundCallbackClient the agent message gateway, personalAccessTokenService the
			// session authenticator, and connectionErrorReporter the operation failure logger.
			var outboundServerHost = CreateServerStatusProvider(cluster, brokerManager, outboundConnectionsManager, outboundCallbackClient, personalAccessTokenService, MonitorClientsComponent, AgentSettingsComponent, connectionErrorReporter);
			// Only the host's Stop is queued here. This method makes no start call on the host.
			pendingActions.Add(outboundServerHost.Stop);
		}

		/// <summary>
		/// Creates one gRPC handler per concern, each wrapping one of the inputs, and passes them
		/// with the connectionsMetricsLogger field into a single OutboundGrpcServerHost. The
		/// sessionAuthenticator feeds both SecurityHandler and the PAT validation interceptor, so
		/// both use the same authenticator. The host is published as
		/// IOutboundAgentServerStatusProvider before it is returned.
		/// </summary>
		private OutboundGrpcServerHost CreateServerStatusProvider(MonitorCluster cluster, IMonitorEndpointProvider endpointProvider, IAgentConnectionService agentConnectionService, IAgentMessageGateway agentMessageGateway, ISessionAuthenticator sessionAuthenticator, IMonitorClientsComponent monitorClients, IAgentSettingsComponent agentSettings, IOperationFailureLogger operationFailureLogger)
		{
			// LogGrpcCallbackTimeout is passed as a method group, so callback timeouts are
			// reported through this engine's logging method.
			var callbackResultsProvider = new CallbackResultsProvider(LogGrpcCallbackTimeout);
			var certificateProvider = new OutboundCertificateProvider();
			var agentCallbackService = new AgentCallbackGrpcService(callbackResultsProvider, agentConnectionService);
			// The broker provider service and the connection broker handler wrap the same endpoint
			// provider, which InitMonitorServices supplies as the BrokerManager.
			var brokerProviderService = new BrokerProviderGrpcService(endpointProvider);
			var connectionBrokerHandler = new ConnectionBrokerHandler(endpointProvider);
			var agentConnectionServer = new AgentConnectionServer(agentConnectionService);
			var agentOperationsHandler = new AgentOperationsHandler(agentMessageGateway);
			var securityHandler = new SecurityHandler(sessionAuthenticator);
			var serviceVersionsProvider = new ServiceVersionsProvider();
			// The interceptor array has exactly one element, the PAT validator.
			var interceptors = new[] { new PatValidationInterceptor(sessionAuthenticator) };
			var serverHost = new OutboundGrpcServerHost(cluster, certificateProvider, monitorClients, agentSettings, operationFailureLogger, connectionsMetricsLogger,
						                                agentCallbackService, brokerProviderService, connectionBrokerHandler, agentConnectionServer, agentOperationsHandler, securityHandler, serviceVersionsProvider, interceptors);
			// Registration comes before the return, so code that resolves the status provider gets
			// this host even if the caller does nothing more with it.
			ServiceDirector.SetService<IOutboundAgentServerStatusProvider>(serverHost);
			return serverHost;
		}

		/// <summary>
		/// Starts two cloud-backed PowerShell services whose client factories are obtained from
		/// CloudDirector for the CurrentSession at the time of the call. Like InitMonitorServices,
		/// it does nothing when IsMonitor is false.
		/// </summary>
		public void StartPowerShellServices()
		{
			if(!IsMonitor) return;

			var umShadowAccountsService = new global::ZalriVio.PowerShell.Server.UmShadowAccountsService(CloudDirector.Director.GetCoreUmShadowAccountsServiceClientFactory(CurrentSession));
			// With the null-conditional, the stop delegate is not recorded when pendingActions is
			// null, and the service is still started.
			pendingActions?.Add(umShadowAccountsService.StopService);
			umShadowAccountsService.StartService();

			// The identities service also receives a new PermissionValidator instance, created for
			// this call.
			var identitiesService = new global::ZalriVio.PowerShell.Server.IdentitiesService(CloudDirector.Director.GetCoreIdentitiesServiceClientFactory(CurrentSession), new SecurityPolicy.PermissionValidator());
			pendingActions.Add(identitiesService.StopService);

			identitiesService.StartService();
		}


		/// <summary>
		/// Creates a single QueryJsonConverter that resolves presets through IPresetResolver. The
		/// same converter instance serves the JSON query provider directly and the
		/// RecordDataConverter, so queries and record data are converted with one preset resolver.
		/// </summary>
		private IRemoteDataQueryClient CreateClusterQueryProvider()
		{
			var queryJsonConverter = new QueryJsonConverter(GetProvider<IPresetResolver>());
			// The inner provider queries the cluster held by IClusterController when this method
			// runs.
			var queryProvider = new ClusterQueryProvider(ServiceDirector.GetService<IClusterController>().Cluster);
			return new ClusterJsonQueryProvider(queryProvider, queryJsonConverter, GetProvider<IRepositoryTree>(), new RecordCsvProvider(), new RecordDataConverter(queryJsonConverter));
		}

		#region LicenseManagement +

		/// <summary>
		/// Passes the current IsLicenseAboutToExpire value and not a constant, so each event brings
		/// the License flag in line with the restriction manager's state.
		/// </summary>
		private void OnLicenseAboutToExpire(object sender, EventArgs e) => SetMonitorWarningFlag(MonitorWarningFlags.License, licenseRestrictionsManager.IsLicenseAboutToExpire);

		#endregion

		#region Organization Settings +

		#endregion

		#region Security Policy +

		#endregion

		#region Incidents +

		/// <summary>
		/// The Incident flag follows IncidentsDisconnected at the moment the switch event is
		/// raised.
		/// </summary>
		private void OnIncidentsServiceSwitched(object sender, IncidentsServiceSwitchedEventArgs e) => SetMonitorWarningFlag(MonitorWarningFlags.Incident, IncidentsDisconnected);

		#endregion

		#region X64-x86 Apps Migration
		/// <summary>
		/// The x86 usage flag is set to the manager's current Hasx86Warning value each time the
		/// event fires.
		/// </summary>
		private void OnX86WarningChanged(object sender, EventArgs e) => SetMonitorWarningFlag(MonitorWarningFlags.MassiveUsex86, licenseRestrictionsManager.Hasx86Warning);
		#endregion

		/// <summary>
		/// Creates four controller factories, each bound to this engine. Each one is assigned to
		/// its static Provider and stored in the shared InstructionFactory under a string key. The
		/// keys are stored exactly as written here, with differing capitalization: regFactory,
		/// serviceFactory, FileSystemFactory and InstalledSoftwareProviderFactory.
		/// </summary>
		public void InitInstructionsFactory()
		{
			var regFactory = new CalnoRix.RegMasterEngine.ZalriVioRegMasterFactory(this);
			// The static provider is set before the factory is stored, so both access paths refer
			// to the same regFactory instance.
			RegMasterProvider.Provider = regFactory;
			InstructionFactory.CreateFactory().StoreObject("regFactory", regFactory);

			var svcFactory = new CalnoRix.ZalriVio.Client.Controllers.ServicesInstructions.ServicesProviderFactory(this);
			ServicesProvider.Provider = svcFactory;
			InstructionFactory.CreateFactory().StoreObject("serviceFactory", svcFactory);

			var fileSystemFactory = new CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions.FileSystemProviderFactory(this);
			FilesProvider.Provider = fileSystemFactory;
			InstructionFactory.CreateFactory().StoreObject("FileSystemFactory", fileSystemFactory);

			var installedSoftwareFactory = new CalnoRix.ZalriVio.Client.Controllers.InstalledSoftwareInstructions.InstalledSoftwareProviderFactory(this);
			InstalledSoftwareControllerProvider.Provider = installedSoftwareFactory;
			InstructionFactory.CreateFactory().StoreObject("InstalledSoftwareProviderFactory", installedSoftwareFactory);
		}


		#region Incidents Service

		#region private void RegisterIncidentProviders()
		/// <summary>
		/// Registers named property readers and then writers with the incident schema. Names are
		/// plain strings, so they must match what the schema asks for when it reads or writes
		/// incident properties.
		/// </summary>
		private void RegisterIncidentProviders()
		{
			log.DebugFormat("Init 5");
			// With no current schema, nothing is registered and the method returns quietly.
			if( IncidentsSchema.Current == null )
				return;

			IncidentsSchema.RegisterIncidentProvider("FolderNameProvider", new CalnoRix.ZalriVio.Incidents.Schema.IncidentFolderNamePropertyReader(this));
			IncidentsSchema.RegisterIncidentProvider("ComputerNameProvider", new CalnoRix.ZalriVio.Incidents.Schema.IncidentComputerNamePropertyReader(this));
			// The trigger name reader is the only reader here that also takes a component, the
			// common incident triggers provider, in addition to this engine.
			IncidentsSchema.RegisterIncidentProvider("TriggerNameProvider", new CalnoRix.ZalriVio.Incidents.Schema.IncidentTriggerNamePropertyReader(this, GetProvider<ICommonIncidentTriggersComponent>()));
			IncidentsSchema.RegisterIncidentProvider("CounterDisplayNameProvider", new CalnoRix.ZalriVio.Incidents.Schema.IncidentCounterDisplayNamePropertyReader(this));
			IncidentsSchema.RegisterIncidentProvider("CounterValueProvider", new CalnoRix.ZalriVio.Incidents.Schema.IncidentCounterValuePropertyReader(this));
			IncidentsSchema.RegisterIncidentProvider("DefaultProvider", new CalnoRix.ZalriVio.Incidents.Schema.IncidentPropertyReader());
			IncidentsSchema.RegisterIncidentProvider("SessionsCountGroupProvider", new CalnoRix.ZalriVio.Incidents.Schema.IncidentSessionsCountGroupPropertyReader());
			IncidentsSchema.RegisterIncidentProvider("UptimeProvider", new CalnoRix.ZalriVio.Incidents.Schema.UptimePropertyReader());
			IncidentsSchema.RegisterIncidentProvider("TimeSpanProvider", new CalnoRix.ZalriVio.Incidents.Schema.IncidentTimeSpanPropertyReader());
			IncidentsSchema.RegisterIncidentProvider("IncidentTypeProvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.IncidentTypePropertyReader());

			//Incidents Writers
			IncidentsSchema.RegisterIncidentProvider("DefaultProvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers.IncidentDefaultPropertyWriter());
			IncidentsSchema.RegisterIncidentProvider("IncidentProvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers.IncidentsIncidentPropertyWriter());
			IncidentsSchema.RegisterIncidentProvider("AdditionalPropertiesProvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers.IncidentsAdditionalPropertyWriter());
			IncidentsSchema.RegisterIncidentProvider("StressedCounterProvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers.IncidentsCountersPropertyWriter());
			IncidentsSchema.RegisterIncidentProvider("EncryptDecryptProvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers.IncidentsEncryptedPropertyWriter());
			IncidentsSchema.RegisterIncidentProvider("EncryptedSessionAccountProvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers.IncidentSessionAccountPropertyWriter());
			IncidentsSchema.RegisterIncidentProvider("IncidentsEncryptedAdditionalPrvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers.IncidentsEncryptedAdditionalPropertyWriter());
			IncidentsSchema.RegisterIncidentProvider("IsManagedProvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers.IncidentIsManagePropertyWriter());
			IncidentsSchema.RegisterIncidentProvider("NotManagedComputerNameProvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers.IncidentsNotManagedComputerNamePropertyWriterForSession());
			IncidentsSchema.RegisterIncidentProvider("IncidentUptimeWriteProvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers.IncidentUptimePropertyWriter());
			IncidentsSchema.RegisterIncidentProvider("IncidentTotalMemoryInstalledProvider", new CalnoRix.ZalriVio.Client.Incidents.IncidentsPropertyProvider.Writers.IncidentTotalMemoryInstalledWriter());
		}
		#endregion

		/// <summary>
		/// Follow-up action failures are only logged at error level with their description. Nothing
		/// is retried here.
		/// </summary>
		private void OnFollowupActionError(object sender, IncidentsFollowupActionErrorEventArgs e) => log.Error(e.ErrorDescription);
		#endregion

		#region Activity Queue +

		/// <summary>
		/// Creates the ActivityQueue background runspace with two child runspaces,
		/// BackgroundActivity at priority 3 and Cleanup at priority 99, plus a separate thread-pool
		/// runspace. RegisterJobs comes last because it creates the export job on
		/// threadPoolRunspace, which must already be assigned.
		/// </summary>
		private void InitRunspaces()
		{
			backgroundRunspace = RunspaceFactory.Create<BackgroundWorkerRunspace>("ActivityQueue");
			// Child runspaces are created from backgroundRunspace and cast to
			// BackgroundWorkerRunspace so their Priority can be set.
			secondBackgroundWorkerRunspace = (BackgroundWorkerRunspace)backgroundRunspace.CreateChildRunspace("BackgroundActivity");
			secondBackgroundWorkerRunspace.Priority = 3;
			thirdBackgroundWorkerRunspace = (BackgroundWorkerRunspace)backgroundRunspace.CreateChildRunspace("Cleanup");
			thirdBackgroundWorkerRunspace.Priority = 99;
			threadPoolRunspace = RunspaceFactory.Create<ThreadPoolRunspace>("Engine.ThreadPool");
			RegisterJobs();
		}


		/// <summary>
		/// Registers three components as repeating jobs, then schedules ExportConfiguredTables on
		/// the thread-pool runspace. That task first runs one minute after scheduling and then
		/// repeats every minute.
		/// </summary>
		private void RegisterJobs()
		{
			TaskScheduler.RegisterRepetetiveJob(agentConnectionProvider);
			TaskScheduler.RegisterRepetetiveJob(eventLogController);
			TaskScheduler.RegisterRepetetiveJob(informationSourceManager);

			var exportTablesTask = threadPoolRunspace.Create(new JobActionMethod(ExportConfiguredTables), null);
			// The task is suspended right after it is created, before its start delay and repeat
			// interval are configured.
			exportTablesTask.Suspend();

			// start after 1 minute and repeat every 1 minute
			var jobExportTablesTask = exportTablesTask.StartIn(TimeSpan.FromMinutes(1)).RepeatExecution(TimeSpan.FromMinutes(1));
			// The task registered is exportTablesTask itself, with its timing already set by the
			// StartIn and RepeatExecution chain.
			TaskScheduler.RegisterJob(exportTablesTask);
		}

		/// <summary>
		/// Returns the root ActivityQueue runspace. It is null until InitRunspaces has run.
		/// </summary>
		internal Runspace GetActivityQueue()
		{
			return backgroundRunspace;
		}

		#endregion

		/// <summary>
		/// Exposes the filter list field directly. Callers can change its contents or replace the
		/// whole list.
		/// </summary>
		public List<IMessageFilter> GlobalMessageFilters
		{
			get { return messageFilters; }
			set { messageFilters = value; }
		}

		/// <summary>
		/// The factory is resolved from ServiceDirector on the first get and then cached. If the
		/// lookup returns null, the next get tries again.
		/// </summary>
		public IHistoricalReportingFactory HRReportingFactory
		{
			get
			{
				if(historicalReportingFactory == null)
					historicalReportingFactory = ServiceDirector.GetService<IHistoricalReportingFactory>();
				return historicalReportingFactory;
			}
		}

		/// <summary>
		/// Each connection count is read live from informationSourceEngine on every access and is
		/// not cached.
		/// </summary>
		[AgentsManager]
		public int ConnectedInboundComputers => informationSourceEngine.ConnectedInboundComputersCount;

		[AgentsManager]
		public int ConnectedOutboundComputers => informationSourceEngine.ConnectedOutboundComputersCount;

		public int ConnectedHypervisors => informationSourceEngine.ConnectedHypervisorsCount;

		public int ConnectedXDSites => informationSourceEngine.ConnectedXDSitesCount;

		public int ConnectedClouds => informationSourceEngine.ConnectedCloudsCount;

		public int ConnectedNetScalers => informationSourceEngine.ConnectedNetScalerCount;

		public int ConnectedLinuxComputers => informationSourceEngine.ConnectedLinuxComputersCount;

		/// <summary>
		/// IsMonitor is a view of isStarted. Only this class can set it, and it decides whether the
		/// monitor services start.
		/// </summary>
		public bool IsMonitor
		{
			get { return isStarted; }
			private set { isStarted = value; }
		}

		public AgentConnectionOptions ConnectionOptions
		{
			get { return agentConnectionOptions; }
			set { agentConnectionOptions = value; }
		}

		public IncidentsActionsDispatcher FollowupActionsDispatcher
		{
			get { return incidentsActionsDispatcher; }
			private set { incidentsActionsDispatcher = value; }
		}

		public IncindentAutomaticActionsDispatcher AutomaticActionDispatcher
		{
			get { return incidentAutomaticActionsDispatcher; }
			private set { incidentAutomaticActionsDispatcher = value; }
		}

		/// <summary>
		/// AAUseAttempt reads and writes pendingCount.
		/// </summary>
		public int AAUseAttempt
		{
			get { return pendingCount; }
			set { pendingCount = value; }
		}

		/// <summary>
		/// NumberRunsAA reads and writes completedCount.
		/// </summary>
		public int NumberRunsAA
		{
			get { return completedCount; }
			set { completedCount = value; }
		}

		public DelayedTaskExecuter DelayedExecuter
		{
			get { return delayedTaskExecuter; }
			set { delayedTaskExecuter = value; }
		}

		/// <summary>
		/// CurrentAccount is never null, so with no session this returns the Email of a newly
		/// created UserAccount.
		/// </summary>
		public string GetCurrentAccountMail()
		{
			return CurrentAccount.Email;
		}

		/// <summary>
		/// With no session this is the OrganizationId of a newly created OrganizationInfo.
		/// </summary>
		public Guid CurrentOrganizationId => CurrentOrganization.OrganizationId;

		public OrganizationInfo CurrentOrganization
		{
			get
			{
				// Only CurrentSession is null-checked. When a session exists, IdentityContext,
				// OrgContext and Organization are accessed without further checks.
				var organization = CurrentSession?.IdentityContext.OrgContext.Organization;
				return organization ?? new OrganizationInfo();
			}
		}

		public UserAccount CurrentAccount
		{
			get
			{
				// A missing session or a null account gives a new empty UserAccount, so callers
				// never get null.
				var account = CurrentSession?.IdentityContext.AccountContext.Account;
				return account ?? new UserAccount();
			}
		}

		public OnlineStatus LoginMode
		{
			get
			{
				// CurrentSession is read once into a local, so the null check and the LoginMode
				// read use the same session.
				var session = CurrentSession;
				if(session == null)
					return default(OnlineStatus);
				return session.LoginMode;
			}
		}
	}
}
