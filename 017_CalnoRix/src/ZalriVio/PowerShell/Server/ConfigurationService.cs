/*
 * A single WCF service instance handles PowerShell configuration requests and processes one call
 * at a time, as set by InstanceContextMode.Single and ConcurrencyMode.Single. The constructor only
 * stores the components it is given and creates an event report helper. Both request handlers read
 * the current settings from the console engine and build new model objects that combine the
 * request with the stored values. They then wait synchronously for the asynchronous SubmitChanges
 * call to finish. The Chromium handler patches only the fields the request sets and returns what
 * it built. The event log rule handler also waits until the stored settings contain the new rule,
 * then writes an audit entry.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.PowerShell.Common.Contract.AgentSettings;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.EventLog;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace ZalriVio.PowerShell.Server
{
	[ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, ConcurrencyMode = ConcurrencyMode.Single)]
	public partial class ConfigurationService : SecuredBasePowerShellService<Configuration.IConfigurationService>, Common.Interfaces.ICloudConnectionService, Common.Interfaces.IPowershellService, Common.Interfaces.IEucConnectionService, Common.Interfaces.IOrganizationSettingsService, Common.Interfaces.ISitesService, Common.Interfaces.ITriggerSchedulesService, Common.Interfaces.ITriggerTemplatesService, Common.Interfaces.IIncidentTriggerService, Common.Interfaces.ISharedCredentialaService, Common.Interfaces.IExportRuleService, Configuration.IConfigurationService, Common.Interfaces.IPermissionsService, Common.Interfaces.IBuiltInSyncService, Common.Interfaces.IAgentSettingsService, Common.Interfaces.IGpuMonitoringService
	{
		/// <summary>
		/// Maximum number of event log rules per agent; AddEventLogRule uses the same value, 100,
		/// when no positive maximum is stored.
		/// </summary>
		private const int DefaultMaxEventLogRules = 100;
		private static readonly DateTime MinScheduleTime = new DateTime(2021, 1, 5);
		private static readonly TimeSpan DefaultPollInterval = TimeSpan.FromMinutes(5);
		private const int RequestTimeoutMs = 3000;
		private static readonly IReadOnlyCollection<string> ListSeparators = new[] { ",", ";" };

		private const char KeySeparator = ':';
		private static readonly IReadOnlyCollection<eIncidentTaskType> ActiveIncidentTaskTypes = new List<eIncidentTaskType>
		{
				eIncidentTaskType.Remediation,
				eIncidentTaskType.ChatMessage,
				eIncidentTaskType.Notification
		};
		private static readonly IReadOnlyCollection<eIncidentTaskType> PassiveIncidentTaskTypes = new List<eIncidentTaskType>
		{
				eIncidentTaskType.Diagnostics,
				eIncidentTaskType.Respond,
				eIncidentTaskType.InstructionRun,
				eIncidentTaskType.ParamInstructionRun
		};

		/// <summary>
		/// Built from the passive list plus ScriptRun, giving five entries. Static field
		/// initializers run in textual order, so PassiveIncidentTaskTypes must stay declared above
		/// this field; otherwise Concat would receive null and type initialization would fail.
		/// </summary>
		private static readonly IReadOnlyCollection<eIncidentTaskType> AllIncidentTaskTypes =
			PassiveIncidentTaskTypes
				.Concat(new List<eIncidentTaskType>
				{
					eIncidentTaskType.ScriptRun
				})
				.ToList();

		private const int RetryCount = 5;
		private const int MaxPageItems = 100;
		private const int MaxListItems = 100;
		private const int DaysInWeek = 7;
		private const int WeeklyPeriodDays = 7;
		private const int DaysPerYear = 365;
		private const int MaxMinuteInterval = 1440;
		private const int MinimumCount = 1;
		private const int MaxRetentionDays = 364;
		private const int BufferSizeBytes = 2048;
		private const string DefaultHttpsPort = "443";

		private readonly paConsoleEngine consoleEngine;
		private readonly IExportScheduleConfigComponent ExportScheduleComponent;
		private readonly ISharedCredentialsComponent SharedCredentialsComponent;
		private readonly IMonitorClientsComponent MonitorClientsComponent;
		private readonly IFolderTreeSyncConfigProvider FolderTreeSyncConfigProvider;
		private readonly IColumnsLimitConfigurationComponent ColumnsLimitConfigurationComponent;
		private readonly IClusterSitesComponent clusterSitesComponent;
		private readonly IOrganizationSettingsComponent OrganizationSettingsComponent;
		private readonly IAdvancedSettingsComponent AdvancedSettingsComponent;
		private readonly IRepositoryTree repositoryTree;
		private readonly ITreeItemUpdateDispatcher treeItemUpdateDispatcher;
		private readonly IKeyChainFactory keyChainFactory;
		private readonly Guid ServiceGuid = new Guid("BAA2A4B3-7842-4D67-92CB-F62CE9A9056B");
		/// <summary>
		/// Kept for the lifetime of the singleton service, so its entries are shared by every call
		/// rather than being per request.
		/// </summary>
		private readonly Dictionary<string, paMachineRecord> MachineRecordCache = new Dictionary<string, paMachineRecord>();
		/// <summary>
		/// Both lookups go through ServiceDirector on the first access to Value, not when the
		/// service is constructed.
		/// </summary>
		private readonly Lazy<ISiteMap> siteMap = new Lazy<ISiteMap>(ServiceDirector.GetService<ISiteMap>);
		private readonly Lazy<IIndependentSitesHelper> independentSitesHelper = new Lazy<IIndependentSitesHelper>(ServiceDirector.GetService<IIndependentSitesHelper>);
		private readonly IInformationSourceEngine InformationSourceEngine;
		private readonly ITriggerRepository triggerRepository;
		private readonly IComputersComponent computersComponent;
		private readonly IPublicConfiguration publicConfiguration;
		private readonly IConnectionNamingService ConnectionNamingService;
		private EventReportHelper EventReportHelper;
		/// <summary>
		/// The logger is named after the declaring type, found by reflection, so log entries are
		/// grouped under ConfigurationService.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Only some dependencies are null-checked. The console engine, export schedule, shared
		/// credentials, monitor clients, folder tree sync, information source engine and public
		/// configuration are stored as given, even when null.
		/// </summary>
		public ConfigurationService(paConsoleEngine paConsoleEngine,
										IExportScheduleConfigComponent exportScheduleConfigComponent,
										ISharedCredentialsComponent sharedCredentialsComponent,
										IMonitorClientsComponent monitorClientsComponent,
										IFolderTreeSyncConfigProvider folderTreeSyncConfigProvider,
										IClusterSitesComponent clusterSitesComponent,
										IAdvancedSettingsComponent advancedSettingsComponent,
										IColumnsLimitConfigurationComponent columnsLimitConfigurationComponent,
										IInformationSourceEngine informationSourceEngine,
										ITriggerRepository triggerRepository,
										IRepositoryTree repositoryTree,
										ITreeItemUpdateDispatcher treeItemUpdateDispatcher,
										IKeyChainFactory keyChainFactory,
										IComputersComponent computersComponent,
										IOrganizationSettingsComponent organizationSettingsComponent,
										IConnectionNamingService connectionNamingService,
										IPublicConfiguration publicConfiguration)
		{
			this.consoleEngine = paConsoleEngine;
			this.ExportScheduleComponent = exportScheduleConfigComponent;
			this.SharedCredentialsComponent = sharedCredentialsComponent;
			this.MonitorClientsComponent = monitorClientsComponent;
			this.FolderTreeSyncConfigProvider = folderTreeSyncConfigProvider;
			this.clusterSitesComponent = clusterSitesComponent ?? throw new ArgumentNullException(nameof(clusterSitesComponent));
			this.OrganizationSettingsComponent = organizationSettingsComponent ?? throw new ArgumentNullException(nameof(organizationSettingsComponent));
			this.AdvancedSettingsComponent = advancedSettingsComponent ?? throw new ArgumentNullException(nameof(advancedSettingsComponent));
			this.ColumnsLimitConfigurationComponent = columnsLimitConfigurationComponent ?? throw new ArgumentNullException(nameof(columnsLimitConfigurationComponent));
			this.InformationSourceEngine = informationSourceEngine;
			this.triggerRepository = triggerRepository ?? throw new ArgumentNullException(nameof(triggerRepository));
			this.repositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));
			this.treeItemUpdateDispatcher = treeItemUpdateDispatcher ?? throw new ArgumentNullException(nameof(treeItemUpdateDispatcher));
			this.keyChainFactory = keyChainFactory ?? throw new ArgumentNullException(nameof(keyChainFactory));
			this.computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));
			this.ConnectionNamingService = connectionNamingService ?? throw new ArgumentNullException(nameof(connectionNamingService));
			this.publicConfiguration = publicConfiguration;
			this.EventReportHelper = new EventReportHelper(nameof(ConfigurationService));
		}

		private const bool EnableDefaultFlag = true;
		private const bool DisableDefaultFlag = false;
		private static readonly IList<CloudConnectionType> DefaultCloudConnectionTypes = new List<CloudConnectionType>() { CloudConnectionType.Aws, CloudConnectionType.Azure };

		/// <summary>
		/// Applies patch semantics: a null field in the request keeps the current value. For
		/// example, a request that sets only ListenerPortNumber to 9000 keeps the other five values
		/// and gets a new timestamp.
		/// </summary>
		public SetChromiumDataCollectionSettingsResponse SetChromiumDataCollectionSettings(SetChromiumDataCollectionSettingsRequest request)
		{
			// Rejects a request in which all six fields are null before any settings are read, so
			// a no-op request never triggers a submit.
			if (IsRequestEmpty(request))
				throw new Exception("No parameters are set to be changed.");

			var currentChromiumDataCollectionSettings =
				consoleEngine.AgentSettingsComponent.AgentSettings.ChromiumDataCollectionAgentConfiguration;

			// A stored configuration must already exist, because every field the request omits is
			// copied from it.
			if (currentChromiumDataCollectionSettings == null)
				throw new Exception("Chromium data collection settings is empty.");

			// The timestamp for the new configuration is the current UTC time in ticks, taken once
			// so the stored model gets a single value.
			var updatedTime = DateTime.UtcNow.Ticks;
			var newChromiumDataCollectionSettings = new ChromiumDataCollectionAgentConfigurationModel(
					updatedTime,
					request.EnableBrowserTabsCollection ?? currentChromiumDataCollectionSettings.EnableBrowserTabsCollection,
					request.ListenerPortNumber ?? currentChromiumDataCollectionSettings.ListenerPortNumber,
					request.ListenerUrl ?? currentChromiumDataCollectionSettings.ListenerUrl,
					request.TabDataCollectionPeriodInSeconds ?? currentChromiumDataCollectionSettings.TabDataCollectionPeriodInSeconds,
					request.ChromeExtensionId ?? currentChromiumDataCollectionSettings.ChromeExtensionId,
					request.EdgeExtensionId ?? currentChromiumDataCollectionSettings.EdgeExtensionId);

			var newAgentSettings = consoleEngine.AgentSettingsComponent.AgentSettings.WithChromiumDataCollectionAgentConfigurationModel(newChromiumDataCollectionSettings);

			// GetAwaiter().GetResult() blocks the service thread until the submit finishes and
			// rethrows its exception directly, not wrapped in an AggregateException.
			consoleEngine.AgentSettingsComponent.SubmitChanges(newAgentSettings, null).GetAwaiter().GetResult();

			// The response is read from the locally built settings, not reloaded from storage, so
			// it shows what was submitted.
			return new SetChromiumDataCollectionSettingsResponse()
			{
				EnableBrowserTabsCollection = newAgentSettings.ChromiumDataCollectionAgentConfiguration.EnableBrowserTabsCollection,
				ListenerPortNumber = newAgentSettings.ChromiumDataCollectionAgentConfiguration.ListenerPortNumber,
				ListenerUrl = newAgentSettings.ChromiumDataCollectionAgentConfiguration.ListenerUrl,
				TabDataCollectionPeriodInSeconds = newAgentSettings.ChromiumDataCollectionAgentConfiguration.TabDataCollectionPeriodInSeconds,
				ChromeExtensionId = newAgentSettings.ChromiumDataCollectionAgentConfiguration.ChromeExtensionId,
				EdgeExtensionId = newAgentSettings.ChromiumDataCollectionAgentConfiguration.EdgeExtensionId,
				ModifiedDateSqn = newAgentSettings.ChromiumDataCollectionAgentConfiguration.LastModified,
			};
		}

		/// <summary>
		/// Counts as empty only when all six fields are null. A request that sets
		/// EnableBrowserTabsCollection to false is not empty, because false is a value and not
		/// null.
		/// </summary>
		private bool IsRequestEmpty(SetChromiumDataCollectionSettingsRequest request) =>
				request.EnableBrowserTabsCollection == null
				&& request.ListenerPortNumber == null
				&& request.ListenerUrl == null
				&& request.TabDataCollectionPeriodInSeconds == null
				&& request.ChromeExtensionId == null
				&& request.EdgeExtensionId == null;

		/// <summary>
		/// The request must be non-null and carry a non-empty OrgId. The new rule's name must not
		/// match any existing rule name, and the rule count must be below the maximum. Any failed
		/// check throws before anything is submitted.
		/// </summary>
		public AddEventLogRuleResponse AddEventLogRule(AddEventLogRuleRequest request)
		{
			if (request == null)
				throw new ArgumentNullException(nameof(request));

			if (request.OrgId == Guid.Empty)
				throw new ArgumentException("OrgId is required and cannot be empty.", nameof(request.OrgId));

			// The stored settings object may be null, so everything read from it uses null
			// propagation.
			var currentSettings = this.consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.Object;
			var currentCollectionSettings = currentSettings?.CollectionSettings;

			// Rebuilds the collection settings so they always have a positive maximum: a stored
			// maximum of 0 becomes 100. With no stored settings, it starts from schema "1.0",
			// enabled, no rules and a maximum of 100.
			var collectionSettings = currentCollectionSettings != null
				? new EventLogCollectionSettingsModel(
					currentCollectionSettings.SchemaVersion,
					currentCollectionSettings.IsEnabled,
					currentCollectionSettings.Rules,
					currentCollectionSettings.MaxRulesPerAgent > 0 ? currentCollectionSettings.MaxRulesPerAgent : 100)
				: new EventLogCollectionSettingsModel("1.0", true, new List<EventLogCollectionRuleModel>(), 100);

			// Names are compared ignoring case, so "Security" and "security" count as the same
			// rule.
			if (collectionSettings.Rules.Any(rule => string.Equals(rule.Name, request.Name, StringComparison.OrdinalIgnoreCase)))
				throw new ArgumentException($"An event log rule with name '{request.Name}' already exists.");

			// Uses >=, so with a maximum of 100 the check rejects the 101st rule: 100 existing
			// rules are already at the limit.
			if (collectionSettings.Rules.Count >= collectionSettings.MaxRulesPerAgent)
				throw new ArgumentException($"Maximum number of rules ({collectionSettings.MaxRulesPerAgent}) has been reached.");

			// The rule id is generated here as a GUID string. It is later used to confirm the
			// save, for the audit entry and in the response.
			var ruleId = Guid.NewGuid().ToString();
			var levels = ToEventLogLevels(request.Levels);
			// Included and excluded event ids are built by the same helper, from the id list and
			// the range list of each side.
			var eventFilter = BuildEventFilter(request.EventIds, request.EventIdRanges);
			var excludeEventFilter = BuildEventFilter(request.ExcludeEventIds, request.ExcludeEventIdRanges);

			var newRule = new EventLogCollectionRuleModel(
				ruleId,
				request.Name,
				request.Enabled,
				request.LogName,
				request.ProviderName,
				levels,
				eventFilter,
				excludeEventFilter,
				null,
				DateTime.UtcNow,
				null,
				null);

			// ToList makes a new list, so the new rule is added without changing the Rules
			// collection of the settings read above.
			var updatedRules = collectionSettings.Rules.ToList();
			updatedRules.Add(newRule);

			var updatedCollectionSettings = new EventLogCollectionSettingsModel(
				collectionSettings.SchemaVersion,
				collectionSettings.IsEnabled,
				updatedRules,
				collectionSettings.MaxRulesPerAgent);

			// Only the collection settings change; the other event log settings are carried over
			// from the current object.
			var updatedSettings = BuildAgentEventLogSettings(currentSettings, updatedCollectionSettings);
			this.consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.SubmitChanges(updatedSettings, null, true).GetAwaiter().GetResult();

			// Passes a predicate that becomes true once the stored settings contain a rule with
			// the new id, compared ignoring case, along with a label that names the rule.
			WaitForPostSubmitObjectVerification(settings => settings.CollectionSettings.Rules.Any(r => string.Equals(r.Id, ruleId, StringComparison.OrdinalIgnoreCase)), $"rule_visible rule_id={ruleId}");

			// The audit entry shows "All" when no provider name is given and when no levels are
			// given. Otherwise the level numbers are cast to EventLogLevel and their names are
			// joined with ", ".
			LogEventLogRuleOperationAudit(
				"Add Event Log Monitoring Rule",
				request.Name,
				ruleId,
				request.OrgId,
				new Dictionary<string, string>
				{
					{ "Rule Name", request.Name },
					{ "Rule Id", ruleId },
					{ "Log Name", request.LogName },
					{ "Provider Name", request.ProviderName ?? "All" },
					{ "Enabled", request.Enabled.ToString() },
					{ "Event Ids", FormatIncludeEventFilterForAudit(eventFilter) },
					{ "Event Id Ranges", FormatIncludeRangesForAudit(eventFilter) },
					{ "Exclude Event Ids", FormatIncludeEventFilterForAudit(excludeEventFilter) },
					{ "Exclude Event Id Ranges", FormatIncludeRangesForAudit(excludeEventFilter) },
					{ "Levels", request.Levels != null && request.Levels.Length > 0 ? string.Join(", ", request.Levels.Select(l => ((EventLogLevel)l).ToString())) : "All" }
				});

			// Apart from the generated RuleId, the response repeats values from the request.
			return new AddEventLogRuleResponse
			{
				RuleId = ruleId,
				Name = request.Name,
				LogName = request.LogName,
				Enabled = request.Enabled
			};
		}

		/// <summary>
		/// With no current settings, warning, error and critical events default to true, and audit
		/// failure and verbose events default to false. Custom and inclusion logs are then passed
		/// as null. The modification time is always set to now.
		/// </summary>
		private static AgentEventLogSettingsModel BuildAgentEventLogSettings(AgentEventLogSettingsModel current, EventLogCollectionSettingsModel collectionSettings)
		{
			var sendWarningEvents = current?.SendWarningEvents ?? true;
			var sendErrorEvents = current?.SendErrorEvents ?? true;
			var sendAuditFailureEvents = current?.SendAuditFailureEvents ?? false;
			var sendCriticalEvents = current?.SendCriticalEvents ?? true;
			var sendVerboseEvents = current?.SendVerboseEvents ?? false;

			return new AgentEventLogSettingsModel(
				sendWarningEvents,
				sendErrorEvents,
				sendAuditFailureEvents,
				sendCriticalEvents,
				sendVerboseEvents,
				DateTime.UtcNow,
				current?.CustomEventLogs,
				current?.InclusionEventLogs,
				collectionSettings);
		}

		/// <summary>
		/// A null or empty array gives an empty collection. Each int is cast to EventLogLevel, and
		/// a cast does not check the value, so a number with no named member passes through as that
		/// number.
		/// </summary>
		private static IReadOnlyCollection<EventLogLevel> ToEventLogLevels(int[] levels)
		{
			if (levels == null || levels.Length == 0)
				return new EventLogLevel[0];

			return levels.Select(level => (EventLogLevel)level).ToArray();
		}
	}
}
