using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using ZalriVio.ConfigurationModels.Models.AgentSettings;
using ZalriVio.ConfigurationModels.Models.Policies;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.Core.Policies;
using ZalriVio.Core.Trace;
using ZalriVio.Infrastructure.Auditing.Interface;
using ZalriVio.PowerShell.Common.Contract.AgentSettings;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.Configuration;
using ZalriVio.PowerShell.Common.Contract.EventLog;
using ZalriVio.PowerShell.Common.Contract.EventLog.Data;
using ZalriVio.PowerShell.Common.Contract.Policies.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.PowerShell.Premium.Contracts.Export;
using ZalriVio.PowerShell.Premium.Server.CloudConnection.DataCollectionLake;
using ZalriVio.PowerShell.Server.Common;
using ZalriVio.PowerShell.Server.Common.Mappers;
using ZalriVio.PowerShell.Server.ConfigurationService.Mappers;
using ZalriVio.ServiceDiscovery.Client;
using ZalriVio.ServiceDiscovery.Client.Datacenter;
using ZalriVio.ServiceDiscovery.Common.Contract;
using ZalriVio.UserManagement.Contracts;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MonitorTypes;
using CalnoRix.ZalriVio.Client.ConfigurationManagement;
using CalnoRix.ZalriVio.Client.Export.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Interfaces;
using CalnoRix.ZalriVio.Client.Formatting;
using CalnoRix.ZalriVio.Client.Infrastructure;
using CalnoRix.ZalriVio.Client.Infrastructure.Mappers;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.Triggers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.RecordTypes;
using CalnoRix.ZalriVio.Client.Registry;
using CalnoRix.ZalriVio.Client.Resources;
using CalnoRix.ZalriVio.Client.Resources.Interfaces;
using CalnoRix.ZalriVio.Client.Resources.Localization;
using CalnoRix.ZalriVio.Client.Services.Security;
using CalnoRix.ZalriVio.Client.Tree;
using CalnoRix.ZalriVio.Client.UI;
using CalnoRix.ZalriVio.Client.Updater;
using CalnoRix.ZalriVio.Client.Utilities;
using CalnoRix.ZalriVio.Client.Wrappers;
using CalnoRix.ZalriVio.CommonServices;
using CalnoRix.ZalriVio.CommonServices.Verint;
using CalnoRix.ZalriVio.CommonServices.Wrappers;
using CalnoRix.ZalriVio.Configuration.Client;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.ConfigurationManagement.Funnybone;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.LocalMachine;
using CalnoRix.ZalriVio.Instructions.PowerShell;
using CalnoRix.ZalriVio.Instructions.PowerShell.Script;
using CalnoRix.ZalriVio.Instructions.ScheduledCommand;
using CalnoRix.ZalriVio.Instructions.Sites;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.MasterUserManager;
using CalnoRix.ZalriVio.Store;
using CalnoRix.Services;

namespace ZalriVio.PowerShell.Server
{
	public partial class ConfigurationService :
		SecuredBasePowerShellService<ZalriVio.PowerShell.Configuration.IConfigurationService>
	{
		static ConfigurationService()
		{
			ReferenceDate = new DateTime(2021, 1, 5);
			RefreshInterval = TimeSpan.FromMinutes(5);
			ListSeparators = new[] { ",", ";" };
			ScriptTaskTypes = new List<eIncidentTaskType>
			{
				eIncidentTaskType.RunScript,
				eIncidentTaskType.RunScriptOnComputer,
				eIncidentTaskType.RunLocalScript
			};
			NotificationTaskTypes = new List<eIncidentTaskType>
			{
				eIncidentTaskType.SendEmail,
				eIncidentTaskType.SendWebhook,
				eIncidentTaskType.SendSyslog,
				eIncidentTaskType.SendSplunkEvent
			};
			// This list is the notification types plus Teams messages; changes to
			// NotificationTaskTypes carry over because it is built from that list.
			ExtendedNotificationTaskTypes = NotificationTaskTypes
				.Concat(new List<eIncidentTaskType> { eIncidentTaskType.SendTeamsMessage })
				.ToList();
			SupportedCloudConnectionTypes = new List<CloudConnectionType>
			{
				CloudConnectionType.Splunk,
				CloudConnectionType.AzureLogAnalytics
			};
			// Reflection gives the logger the declaring type's name, so it survives a class
			// rename.
			Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		}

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
			CalnoRix.Core.CalnoRix.Crypto.KeyChain.IKeyChainFactory keyChainFactory,
			IComputersComponent computersComponent,
			IOrganizationSettingsComponent organizationSettingsComponent,
			IConnectionNamingService connectionNamingService,
			IPublicConfiguration publicConfiguration)
		{
			// This fixed Guid is assigned on every construction, so all instances share the same
			// service id.
			_serviceId = new Guid("BAA2A4B3-7842-4D67-92CB-F62CE9A9056B");
			_machineRecords = new Dictionary<string, paMachineRecord>();
			// Both lookups are deferred until first use, so the ServiceDirector services need not
			// be registered when the service is built.
			_siteMap = new Lazy<ISiteMap>(ServiceDirector.GetService<ISiteMap>);
			_independentSitesHelper = new Lazy<IIndependentSitesHelper>(ServiceDirector.GetService<IIndependentSitesHelper>);

			_consoleEngine = paConsoleEngine;
			_exportScheduleConfigComponent = exportScheduleConfigComponent;
			_sharedCredentialsComponent = sharedCredentialsComponent;
			_monitorClientsComponent = monitorClientsComponent;
			_folderTreeSyncConfigProvider = folderTreeSyncConfigProvider;
			_clusterSitesComponent = clusterSitesComponent ?? throw new ArgumentNullException(nameof(clusterSitesComponent));
			_organizationSettingsComponent = organizationSettingsComponent ??
				throw new ArgumentNullException(nameof(organizationSettingsComponent));
			_advancedSettingsComponent = advancedSettingsComponent ?? throw new ArgumentNullException(nameof(advancedSettingsComponent));
			_columnsLimitConfigurationComponent = columnsLimitConfigurationComponent ??
				throw new ArgumentNullException(nameof(columnsLimitConfigurationComponent));
			_informationSourceEngine = informationSourceEngine;
			_triggerRepository = triggerRepository ?? throw new ArgumentNullException(nameof(triggerRepository));
			_repositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));
			_treeItemUpdateDispatcher = treeItemUpdateDispatcher ?? throw new ArgumentNullException(nameof(treeItemUpdateDispatcher));
			_keyChainFactory = keyChainFactory ?? throw new ArgumentNullException(nameof(keyChainFactory));
			_computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));

			// Initialize connection naming service
			_connectionNamingService = connectionNamingService ?? throw new ArgumentNullException(nameof(connectionNamingService));

			// Initialize PublicConfiguration (optional - may be null)
			_publicConfiguration = publicConfiguration;

			// Initialize EventReportHelper for unified audit event creation
			_eventReportHelper = new EventReportHelper("ConfigurationService");
		}

		/// <summary>
		/// Updates the Chromium data collection settings with the provided values.
		/// </summary>
		/// <param name="request">The request containing the settings to update.</param>
		/// <returns>The response containing the updated settings.</returns>
		public SetChromiumDataCollectionSettingsResponse SetChromiumDataCollectionSettings(
			SetChromiumDataCollectionSettingsRequest request)
		{
			// Validate that at least one setting is provided
			if (IsEmptyRequest(request))
			{
				// Rejecting an all-null request keeps a no-op call from stamping a new modified
				// tick and resubmitting the same settings.
				throw new Exception("No parameters are set to be changed.");
			}

			// Get the current settings
			var currentSettings = _consoleEngine.AgentSettingsComponent.AgentSettings.ChromiumDataCollectionAgentConfiguration;

			// Throw if the settings is null
			if (currentSettings == null)
			{
				// Without existing settings there is nothing to fall back to for the fields the
				// caller left null, so the update is refused.
				throw new Exception("Chromium data collection settings is empty.");
			}

			// Create updated settings using requested values or fallback to existing ones
			var updatedSettings = new ChromiumDataCollectionAgentConfigurationModel(
				DateTime.UtcNow.Ticks,
				request.EnableBrowserTabsCollection ?? currentSettings.EnableBrowserTabsCollection,
				request.ListenerPortNumber ?? currentSettings.ListenerPortNumber,
				request.ListenerUrl ?? currentSettings.ListenerUrl,
				request.TabDataCollectionPeriodInSeconds ?? currentSettings.TabDataCollectionPeriodInSeconds,
				request.ChromeExtensionId ?? currentSettings.ChromeExtensionId,
				request.EdgeExtensionId ?? currentSettings.EdgeExtensionId);

			// WithChromiumDataCollectionAgentConfigurationModel returns a new settings object;
			// nothing changes for agents until SubmitChanges runs on it.
			var updatedAgentSettings = _consoleEngine.AgentSettingsComponent.AgentSettings
				.WithChromiumDataCollectionAgentConfigurationModel(updatedSettings);

			// The call blocks until the settings are saved, so a failed save throws here and the
			// response below is never built.
			_consoleEngine.AgentSettingsComponent.SubmitChanges(updatedAgentSettings).GetAwaiter().GetResult();

			// The response reads values back from the submitted object rather than the request, so
			// fields the caller left null come back with their existing values.
			return new SetChromiumDataCollectionSettingsResponse
			{
				EnableBrowserTabsCollection = updatedAgentSettings.ChromiumDataCollectionAgentConfiguration
					.EnableBrowserTabsCollection,
				ListenerPortNumber = updatedAgentSettings.ChromiumDataCollectionAgentConfiguration.ListenerPortNumber,
				ListenerUrl = updatedAgentSettings.ChromiumDataCollectionAgentConfiguration.ListenerUrl,
				TabDataCollectionPeriodInSeconds = updatedAgentSettings.ChromiumDataCollectionAgentConfiguration
					.TabDataCollectionPeriodInSeconds,
				ChromeExtensionId = updatedAgentSettings.ChromiumDataCollectionAgentConfiguration.ChromeExtensionId,
				EdgeExtensionId = updatedAgentSettings.ChromiumDataCollectionAgentConfiguration.EdgeExtensionId,
				ModifiedDateSqn = updatedAgentSettings.ChromiumDataCollectionAgentConfiguration.LastModified
			};
		}

		/// <summary>
		/// Checks if the request contains no values to set.
		/// </summary>
		/// <param name="request">The settings update request.</param>
		/// <returns>True if all properties are null or empty; otherwise, false.</returns>
		private bool IsEmptyRequest(SetChromiumDataCollectionSettingsRequest request)
		{
			// Return true if the request is empty
			return request.EnableBrowserTabsCollection == null &&
				   request.ListenerPortNumber == null &&
				   request.ListenerUrl == null &&
				   request.TabDataCollectionPeriodInSeconds == null &&
				   request.ChromeExtensionId == null &&
				   request.EdgeExtensionId == null;
		}

		/// <summary>
		/// Adds an event log collection rule to the Agent Settings
		/// </summary>
		/// <param name="request">The request containing rule information</param>
		/// <returns>The created rule properties</returns>
		public AddEventLogRuleResponse AddEventLogRule(AddEventLogRuleRequest request)
		{
			if (request == null)
			{
				throw new ArgumentNullException(nameof(request));
			}

			// An empty OrgId is rejected before any settings are read; the id is only passed to
			// the audit report, not used to choose settings.
			if (request.OrgId == Guid.Empty)
			{
				throw new ArgumentException("OrgId is required and cannot be empty.", nameof(request.OrgId));
			}

			// Get current agent settings
			var currentAgentSettings = _consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.Object;

			// Get current collection settings
			var currentSettings = currentAgentSettings?.CollectionSettings;

			// Create a copy of current collection settings or create new ones if they don't exist
			var collectionSettings = currentSettings != null
				? new EventLogCollectionSettingsModel(currentSettings.SchemaVersion, currentSettings.IsEnabled, currentSettings.Rules, currentSettings.MaxRulesPerAgent > 0 ? currentSettings.MaxRulesPerAgent : 100)
				: new EventLogCollectionSettingsModel("1.0", true, new List<EventLogCollectionRuleModel>(), 100);

			// Check if a rule with the same name already exists
			if (collectionSettings.Rules.Any(r => r != null && string.Equals(r.Name, request.Name, StringComparison.OrdinalIgnoreCase)))
			{
				// Names are compared case-insensitively, so "Security" and "security" count as the
				// same rule. Null entries in the stored list are skipped rather than throwing.
				throw new ArgumentException($"An event log rule with name '{request.Name}' already exists.");
			}

			// Check if max rules per agent is reached based on config
			var maxRules = collectionSettings.MaxRulesPerAgent;
			// MaxRulesPerAgent has already been defaulted to 100 when stored as zero or less, so a
			// bad stored value never blocks every add. With 100 rules stored, the 101st add throws
			// here.
			if (collectionSettings.Rules.Count >= maxRules)
			{
				throw new ArgumentException($"Maximum number of rules ({maxRules}) has been reached.");
			}

			// Generate unique ID
			var ruleId = Guid.NewGuid().ToString();

			// Convert levels
			var logLevels = ConvertLevels(request.Levels);

			// Convert event filters
			var events = ConvertEventFilter(request.EventIds, request.EventIdRanges);
			// Exclusions share the conversion with inclusions: empty id and range inputs give a
			// null filter, which the audit formatting below also receives.
			var excludeEvents = ConvertEventFilter(request.ExcludeEventIds, request.ExcludeEventIdRanges);

			// Create the new rule model
			var newRule = new EventLogCollectionRuleModel(
				ruleId,
				request.Name,
				request.Enabled,
				request.LogName,
				request.ProviderName,
				logLevels,
				events,
				excludeEvents,
				null, // userComment
				DateTime.UtcNow, // lastModified
				null, // lastModifiedBy
				null // timeRestriction
			);

			// Add the new rule to collection
			var updatedRules = collectionSettings.Rules.ToList();
			// The new rule goes at the end, and stored rules are copied so the list held by the
			// current settings is not modified.
			updatedRules.Add(newRule);

			// Create updated collection settings with new rule
			var updatedCollectionSettings = new EventLogCollectionSettingsModel(
				collectionSettings.SchemaVersion,
				collectionSettings.IsEnabled,
				updatedRules,
				collectionSettings.MaxRulesPerAgent
			);

			// Create updated agent settings
			var updatedAgentSettings = CreateUpdatedAgentSettings(currentAgentSettings, updatedCollectionSettings);

			// Apply the updated agent settings
			_consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.SubmitChanges(updatedAgentSettings).GetAwaiter().GetResult();

			// Trigger visibility requests for only hard monitors matching the added rule
			TriggerVisibilityRequestsForMatchingHardMonitors(m => m.EventLog.EventLogMonitorRuleId == $"rule_visible rule_id={ruleId}", $"rule_visible rule_id={ruleId}");

			// Report audit event for rule creation
			ReportEventLogRuleAudit("Add Event Log Monitoring Rule", request.Name, ruleId, request.OrgId, new Dictionary<string, string>
			{
				{ "Rule Name", request.Name },
				{ "Rule Id", ruleId },
				{ "Log Name", request.LogName },
				{ "Provider Name", request.ProviderName ?? "All" },
				{ "Enabled", request.Enabled.ToString() },
				{ "Event Ids", FormatEventIds(events) },
				{ "Event Id Ranges", FormatEventRanges(events) },
				{ "Exclude Event Ids", FormatEventIds(excludeEvents) },
				{ "Exclude Event Id Ranges", FormatEventRanges(excludeEvents) },
				{ "Levels", request.Levels != null && request.Levels.Length > 0 ? string.Join(", ", request.Levels.Select(l => ((EventLogLevel)l).ToHumanReadableString())) : "All" }
			});

			return new AddEventLogRuleResponse
			{
				RuleId = ruleId,
				Name = request.Name,
				LogName = request.LogName,
				Enabled = request.Enabled
			};
		}

		/// <summary>
		/// Helper method to create updated agent settings with modified collection settings
		/// </summary>
		private static AgentEventLogSettingsModel CreateUpdatedAgentSettings(
			AgentEventLogSettingsModel currentSettings,
			EventLogCollectionSettingsModel updatedCollectionSettings)
		{
			// Each flag keeps its current value, and the literal defaults apply only when there
			// are no current settings at all. LastModifiedTime is always reset, so every add or
			// remove shows as a change.
			return new AgentEventLogSettingsModel(
				currentSettings?.SendWarningEvents ?? true,
				currentSettings?.SendErrorEvents ?? true,
				currentSettings?.SendAuditFailureEvents ?? false,
				currentSettings?.SendCriticalEvents ?? true,
				currentSettings?.SendVerboseEvents ?? false,
				DateTime.UtcNow, // Update LastModifiedTime
				currentSettings?.CustomEventLogs,
				currentSettings?.InclusionEventLogs,
				updatedCollectionSettings
			);
		}

		/// <summary>
		/// Helper method to convert integer array to EventLogLevel collection
		/// </summary>
		private static IReadOnlyCollection<EventLogLevel> ConvertLevels(int[] levels)
		{
			// Null and empty both mean no level filter, which the audit entry reports as "All".
			if (levels == null || levels.Length == 0)
			{
				return Array.Empty<EventLogLevel>();
			}

			// Integers are cast without range checking, so a value outside the enum's defined
			// members is stored as is.
			return levels.Select(l => (EventLogLevel)l).ToArray();
		}

		/// <summary>
		/// Helper method to convert Event IDs and Event ID Ranges to EventFilterModel
		/// </summary>
		private static EventFilterModel ConvertEventFilter(int[] eventIds, EventIdRange[] eventIdRanges)
		{
			// If both are null or empty, return null
			if ((eventIds == null || eventIds.Length == 0) && 
				(eventIdRanges == null || eventIdRanges.Length == 0))
			{
				// A null filter means no filter of that kind for the rule, unlike a filter holding
				// empty lists.
				return null;
			}

			// A null id array with non-empty ranges still yields an empty id list below, so the
			// model never receives a null collection.
			var ids = eventIds != null ? eventIds.ToList().AsReadOnly() : null;
			IReadOnlyCollection<int> emptyIds = new int[0];
			IReadOnlyCollection<int> collectedIds = ids ?? emptyIds;
			
			// Range bounds are copied as given; From is not checked against To here.
			var ranges = eventIdRanges != null ? 
				eventIdRanges.Select(r => new EventIdRangeModel(r.From, r.To)).ToList().AsReadOnly() : null;
			IReadOnlyCollection<EventIdRangeModel> emptyRanges = new EventIdRangeModel[0];
			
			// Both collections are non-null here even when only one of the inputs was supplied.
			return new EventFilterModel(collectedIds, ranges ?? emptyRanges);
		}


		/// <summary>
		/// Gets the list of event log collection rules from the Agent Settings
		/// </summary>
		/// <param name="request">The request containing orgId</param>
		/// <returns>Response containing the list of event log rules</returns>
		public GetEventLogRulesResponse GetEventLogRules(GetEventLogRulesRequest request)
		{
			if (request == null)
			{
				throw new ArgumentNullException(nameof(request));
			}

			// The same OrgId check as the other rule calls, although this read does not use the id
			// further.
			if (request.OrgId == Guid.Empty)
			{
				throw new ArgumentException("OrgId is required and cannot be empty.", nameof(request.OrgId));
			}

			// Get current agent settings
			var currentAgentSettings = _consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.Object;

			// Get current collection settings
			var currentSettings = currentAgentSettings?.CollectionSettings;

			// If no rules exist, return empty list
			if (currentSettings?.Rules == null || currentSettings.Rules.Count == 0)
			{
				// An empty array is returned rather than null so callers can iterate without a
				// null check, whether the settings, the rules, or only the list are missing.
				return new GetEventLogRulesResponse
				{
					Rules = Array.Empty<EventLogRuleOutput>()
				};
			}

			// Map rules to output format
			var rules = currentSettings.Rules.Select(rule => new EventLogRuleOutput
			{
				RuleId = rule.Id,
				Name = rule.Name,
				Enabled = rule.IsEnabled,
				LogName = rule.LogName,
				ProviderName = rule.ProviderName,
				Levels = rule.LogLevels?.Select(l => (int)l).ToArray(),
				EventIds = rule.Events?.Ids?.ToArray(),
				EventIdRanges = rule.Events?.Ranges?.Select(r => new EventIdRange { From = r.From, To = r.To }).ToArray(),
				ExcludeEventIds = rule.ExcludeEvents?.Ids?.ToArray(),
				ExcludeEventIdRanges = rule.ExcludeEvents?.Ranges?.Select(r => new EventIdRange { From = r.From, To = r.To }).ToArray()
			}).ToArray();

			// Fields that are null on a stored rule come back null in the output rather than as
			// empty arrays.
			return new GetEventLogRulesResponse
			{
				Rules = rules
			};
		}

		/// <summary>
		/// Removes an event log collection rule from the Agent Settings
		/// </summary>
		/// <param name="request">The request containing orgId and rule ID to remove</param>
		/// <returns>Response containing the removed rule information</returns>
		/// <exception cref="ArgumentException">Thrown when request is invalid</exception>
		/// <exception cref="KeyNotFoundException">Thrown when rule with specified ID is not found</exception>
		public RemoveEventLogRuleResponse RemoveEventLogRule(RemoveEventLogRuleRequest request)
		{
			if (request == null)
			{
				throw new ArgumentNullException(nameof(request));
			}

			// Validation happens before settings are read, so a bad request never touches the
			// stored settings.
			if (request.OrgId == Guid.Empty)
			{
				throw new ArgumentException("OrgId is required and cannot be empty.", nameof(request.OrgId));
			}

			// Whitespace-only ids are treated as missing, since no generated Guid string would
			// match them.
			if (string.IsNullOrWhiteSpace(request.RuleId))
			{
				throw new ArgumentException("RuleId is required and cannot be empty.", nameof(request.RuleId));
			}

			// Get current agent settings
			var currentAgentSettings = _consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.Object;

			// Get current collection settings
			var currentSettings = currentAgentSettings?.CollectionSettings;

			// Check if collection settings exist or if there are no rules
			if (currentSettings?.Rules == null || currentSettings.Rules.Count == 0)
			{
				// Missing settings and an empty rule list are reported the same way as an unknown
				// id, so callers see one not-found case.
				throw new KeyNotFoundException($"Event log rule with ID '{request.RuleId}' was not found.");
			}

			// Find the rule to remove
			var ruleToRemove = currentSettings.Rules.FirstOrDefault(r => r != null && r.Id == request.RuleId);
			if (ruleToRemove == null)
			{
				// Ids are compared exactly, unlike names in AddEventLogRule, so case matters.
				throw new KeyNotFoundException($"Event log rule with ID '{request.RuleId}' was not found.");
			}

			// Create updated rules list without the rule to remove
			var updatedRules = currentSettings.Rules.Where(r => r != null && r.Id != request.RuleId).ToList();

			// Create updated collection settings
			var updatedCollectionSettings = new EventLogCollectionSettingsModel(
				currentSettings.SchemaVersion,
				currentSettings.IsEnabled,
				updatedRules,
				currentSettings.MaxRulesPerAgent
			);

			// Create updated agent settings
			var updatedAgentSettings = CreateUpdatedAgentSettings(currentAgentSettings, updatedCollectionSettings);

			// Apply the updated agent settings
			_consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.SubmitChanges(updatedAgentSettings).GetAwaiter().GetResult();

			// Trigger visibility requests for only hard monitors matching the removed rule
			TriggerVisibilityRequestsForMatchingHardMonitors(m => m.EventLog.EventLogMonitorRuleId == $"rule_removed rule_id={request.RuleId}", $"rule_removed rule_id={request.RuleId}");

			// Report audit event for rule removal
			ReportEventLogRuleAudit("Remove Event Log Monitoring Rule", ruleToRemove.Name, ruleToRemove.Id, request.OrgId, new Dictionary<string, string>
			{
				{ "Rule Name", ruleToRemove.Name },
				{ "Rule ID", ruleToRemove.Id },
				{ "Log Name", ruleToRemove.LogName },
				{ "Provider Name", ruleToRemove.ProviderName ?? "All" },
				{ "Enabled", ruleToRemove.IsEnabled.ToString() },
				{ "Event Ids", FormatEventIds(ruleToRemove.Events) },
				{ "Event Id Ranges", FormatEventRanges(ruleToRemove.Events) },
				{ "Exclude Event Ids", FormatEventIds(ruleToRemove.ExcludeEvents) },
				{ "Exclude Event Id Ranges", FormatEventRanges(ruleToRemove.ExcludeEvents) },
				{ "Levels", ruleToRemove.LogLevels != null && ruleToRemove.LogLevels.Count > 0 ? string.Join(", ", ruleToRemove.LogLevels.Select(l => l.ToHumanReadableString())) : "All" }
			});

			// Name and id come from the stored rule, not the request, so the response reflects
			// what was actually removed.
			return new RemoveEventLogRuleResponse
			{
				RuleId = ruleToRemove.Id,
				Name = ruleToRemove.Name
			};
		}
	}
}
