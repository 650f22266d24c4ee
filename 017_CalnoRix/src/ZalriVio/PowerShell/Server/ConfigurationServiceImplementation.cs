/*
 * Provides PowerShell-facing configuration operations for event-log collection rules, Azure
 * connection breakdown rules, Horizon pods and GPU monitoring settings. The event-log update
 * checks the request and merges it into the stored rule, where a null field keeps the stored
 * value. It validates the merged filters, submits the whole settings model synchronously, polls
 * the component for up to three seconds, writes an audit entry and returns the merged rule. The
 * Azure and Horizon operations find an item in the `_toolkitBasedCurrentConfiguration` tree, clone
 * its configuration element, change the clone and submit it as an update. The async pod and GPU
 * methods put their work in a local function and start it through
 * `Task.Factory.StartNew(...).Unwrap()`.
 */
namespace ZalriVio.PowerShell.Server
{
   using ZalriVio.Configuration.Models.EucConnections;
   using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
   using ZalriVio.PowerShell.Common.Contract.AzureConnectionSettingsCollection;
   using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
   using global::Auditing;
   using global::Auditing.Interfaces;
   using ZalriVio.PowerShell.Common.Contract.EucConnection.HorizonPod;
   using ZalriVio.PowerShell.Common.Contract.GPUMonitoring;
   using Calnorix.ZalriVio.Master.CafSessionMetadata;
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Data;
   using System.DirectoryServices.ActiveDirectory;
   using System.Linq;
   using System.Runtime.Caching;
   using System.ServiceModel;
   using System.Threading.Tasks;

   using ZalriVio.Common.Enums;
   using ZalriVio.ConfigurationModels.Models;
   using ZalriVio.Core.Arch.DependencyInjection.Implementations;

   using CalnoRix.ZalriVio.Master.Client.Dispatching;

   using ZalriVio.PowerShell.Common.Contract;
   using ZalriVio.PowerShell.Common.Contract.CloudConnection;
   using ZalriVio.PowerShell.Common.Contract.EventLog;
   using ZalriVio.PowerShell.Common.Contract.EventLog.Data;
   using ZalriVio.PowerShell.Common.Contract.FileSystemRedirectors;
   using ZalriVio.PowerShell.Common.Contract.LicenseStore;
   using ZalriVio.PowerShell.Common.Contract.PoolLogonLimit;
   using ZalriVio.PowerShell.Common.Contract.RemotePingSettings;
   using ZalriVio.PowerShell.Common.Contract.RemotingPortsUsage;
   using ZalriVio.PowerShell.Common.Contract.UserConsentPortal;
   using ZalriVio.PowerShell.Server.UserResourcesAuditing;
   using ZalriVio.Propel.Abstraction.Content;
   using ZalriVio.Propel.Abstraction.Graph;


   using global::LibUserManagement;

   using Newtonsoft.Json;
   using Newtonsoft.Json.Linq;
   using Newtonsoft.Json.Schema;

   using Polly;

   using CalnoRix.ZalriVio.AgentPackaging;
   using CalnoRix.ZalriVio.Client;
   using CalnoRix.ZalriVio.Client.AWSCustomMetrics;
   using CalnoRix.ZalriVio.Client.CitrixPrizmBridge;
   using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
   using CalnoRix.ZalriVio.Client.ZalriVioLimits;
   using CalnoRix.ZalriVio.Client.CustomMetricsRules;
   using CalnoRix.ZalriVio.Client.CustomMetricsRules.GoldenMetric;
   using CalnoRix.ZalriVio.Client.EmailNotificationSettingData;
   using CalnoRix.ZalriVio.Client.ExternalData.ZalriVioDC;
   using CalnoRix.ZalriVio.Client.Folders;
   using CalnoRix.ZalriVio.Client.GlobalConfidentialSettings;
   using CalnoRix.ZalriVio.Client.GoldenMetrics;
   using CalnoRix.ZalriVio.Client.Records;
   using CalnoRix.ZalriVio.Client.Records.Azure;
   using CalnoRix.ZalriVio.Client.Records.CitrixPrizmBridge;
   using CalnoRix.ZalriVio.Client.Records.ConnectionGateway;
   using CalnoRix.ZalriVio.Client.Records.ConnectionGateway.Enum;
   using CalnoRix.ZalriVio.Client.Records.Eco;
   using CalnoRix.ZalriVio.Client.Records.EmailNotification;
   using CalnoRix.ZalriVio.Client.Records.Github;
   using CalnoRix.ZalriVio.Client.Records.JiraIntegration;
   using CalnoRix.ZalriVio.Client.Records.MyAssist;
   using CalnoRix.ZalriVio.Client.Records.Office365;
   using CalnoRix.ZalriVio.Client.Records.Okta;
   using CalnoRix.ZalriVio.Client.Records.PowerShellService;
   using CalnoRix.ZalriVio.Client.Records.SetupInfo;
   using CalnoRix.ZalriVio.Client.Records.SetupInfo.UserConsentEmail;
   using CalnoRix.ZalriVio.Client.Records.SyslogDestination;
   using CalnoRix.ZalriVio.Client.Records.Syslogs;
   using CalnoRix.ZalriVio.Client.Records.XenDesktop;
   using CalnoRix.ZalriVio.Client.Tenancy;
   using CalnoRix.ZalriVio.Client.UserConsentPortal;
   using CalnoRix.ZalriVio.Configuration;
   using CalnoRix.ZalriVio.CoreComponents;
   using CalnoRix.ZalriVio.DIContainerServices;
   using CalnoRix.ZalriVio.ExternalConfiguration;
   using CalnoRix.ZalriVio.GodModeSettings;
   using CalnoRix.ZalriVio.ManageDataCollectionWindow.Models.DwaaSAudit;
   using CalnoRix.ZalriVio.Master.Client.Dispatching.ConnectionBrokering.VdiUnifier;
   using CalnoRix.ZalriVio.MasterService;
   using CalnoRix.Configuration;
   using CalnoRix.ZalriVio.Azure;

   using Auditing.WorkflowTasks;

   using ZalriVio.Auditing;
   using ZalriVio.Auditing.Interfaces;
   using ZalriVio.Common;
   using ZalriVio.Common.EventHub;
   using ZalriVio.Common.Extensions;
   using ZalriVio.Common.OsProfile;
   using ZalriVio.ConfigurationModels;
   using ZalriVio.Core;
   using ZalriVio.DWaaS.Business.BusinessRules;
   using ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService;
   using ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models;
   using ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models.ContextMaps;
   using ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models.Records;
   using ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models.Records.Entities;
   using ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models.Records.Entities.BasicRequests;
   using ZalriVio.DWaaS.Business.BusinessRules.DataCollectionJobsService.Models.Records.Interfaces;
   using ZalriVio.DWaaS.Business.BusinessRules.DebugMechanism;
   using ZalriVio.LicenseStore;
   using ZalriVio.PowerShell.Common;
   using ZalriVio.PowerShell.Common.Contract.AgentFolder;
   using ZalriVio.PowerShell.Common.Contract.AthenaComponents;
   using ZalriVio.PowerShell.Common.Contract.BlackList;
   using ZalriVio.PowerShell.Common.Contract.DesktopShield.DesktopShieldConfig;
   using ZalriVio.PowerShell.Common.Contract.DriversHotListSettings;
   using ZalriVio.PowerShell.Common.Contract.ExportWizard.Requests;
   using ZalriVio.PowerShell.Common.Contract.HorizonConnection;
   using ZalriVio.PowerShell.Common.Contract.LogonProfileTimes;
   using ZalriVio.PowerShell.Common.Contract.ManageAgentsWindow;
   using ZalriVio.PowerShell.Common.Contract.ManageDataCollectionWindow;
   using ZalriVio.PowerShell.Common.Contract.ManageDataCollectionWindow.Audit;
   using ZalriVio.PowerShell.Common.Contract.ManageDataCollectionWindow.Files;
   using ZalriVio.PowerShell.Common.Contract.ManageDataCollectionWindow.Templates;
   using ZalriVio.PowerShell.Common.Contract.MetricMap;
   using ZalriVio.PowerShell.Common.Contract.PowerIntegration;
   using ZalriVio.PowerShell.Common.Contract.ProcessGuard;
   using ZalriVio.PowerShell.Common.Contract.SAML;
   using ZalriVio.PowerShell.Common.Contract.SysInternal;
   using ZalriVio.PowerShell.Common.Contract.TenantOwnership;
   using ZalriVio.PowerShell.Common.Contract.UnifiedCustomMetricRuleSettings;
   using ZalriVio.PowerShell.Configuration;
   using ZalriVio.PowerShell.Growl;
   using ZalriVio.PowerShell.ProcessMonitoring;
   using ZalriVio.PrismBridge.Configuration.Dal;
   using ZalriVio.ProcessGuard;

   using paClient.Core.Artifactory;
   using paCommon.Core.SCOM;
   using paCommon.UserManagement.Core;
   using paCommon.UserManagement.Core.Auditing;
   using paCommon.UserManagement.Core.Authentication;
   using CalnoRix.SSO.CredentialsResolution;
   using CalnoRix.SSO.Logic;

   public partial class ConfigurationService : SecuredBasePowerShellService<ZalriVio.PowerShell.Configuration.IConfigurationService>
   {
      /// <summary>
      /// Applies a partial update to one event-log rule and submits it. Trace: a request with only
      /// `Enabled = false` keeps the stored name, log, provider, levels and both filters. It builds
      /// a new rule with the same Id, CreatedDate and CreatedBy, a fresh UTC modified date, and a
      /// null for the one argument the rule is not given. It then replaces the old rule in place,
      /// submits, waits, audits and returns. Any validation failure throws before `SubmitChanges`,
      /// so the stored settings are left as they were.
      /// </summary>
      public ZalriVio.PowerShell.Common.Contract.EventLog.UpdateEventLogRuleResponse UpdateEventLogRule(ZalriVio.PowerShell.Common.Contract.EventLog.UpdateEventLogRuleRequest request)
      {
    // The null check has to come first because every check after it reads fields of the request.
    if (request is null)
    {
        throw new ArgumentNullException(nameof(request));
    }

    // OrgId plays no part in finding the rule; it is only written into the audit entry, but it
    // must still be a non-empty GUID.
    if (request.OrgId == Guid.Empty)
    {
        throw new ArgumentException("OrgId is required and cannot be empty.", nameof(request.OrgId));
    }

    // RuleId is later compared case-insensitively, so "abc" and "ABC" find the same rule.
    if (string.IsNullOrWhiteSpace(request.RuleId))
    {
        throw new ArgumentException("RuleId is required and cannot be empty.", nameof(request.RuleId));
    }

    // Reads the component's current settings object, which may be null; the null-conditional
    // access on the next line turns that into a null collection instead of an exception.
    AgentEventLogSettingsModel currentSettings = consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.Object;
    EventLogCollectionSettingsModel currentCollection = currentSettings?.CollectionSettings;

    // Missing settings, a missing collection and an empty rules list all raise the same
    // KeyNotFoundException as an unknown id, so callers get one error type for every not-found
    // case.
    if (currentCollection?.Rules == null || currentCollection.Rules.Count == 0)
    {
        throw new KeyNotFoundException($"Event log rule with ID '{request.RuleId}' was not found.");
    }

    // Find rule
    EventLogCollectionRuleModel existingRule = currentCollection.Rules
        .FirstOrDefault(r => string.Equals(r.Id, request.RuleId, StringComparison.OrdinalIgnoreCase));

    // `FirstOrDefault` returns the first match, so if two rules share an Id that differs only in
    // case, the first one in list order is the one updated.
    if (existingRule == null)
    {
        throw new KeyNotFoundException($"Event log rule with ID '{request.RuleId}' was not found.");
    }

    // Check name conflict if Name is being changed
    if (request.Name != null &&
        !string.Equals(request.Name, existingRule.Name, StringComparison.OrdinalIgnoreCase) &&
        currentCollection.Rules.Any(r => string.Equals(r.Name, request.Name, StringComparison.OrdinalIgnoreCase)))
    {
        // The conflict check runs only when the new name differs from the current one ignoring
        // case. Renaming "Sec" to "SEC" skips it, because the comparison with the rule's own name
        // short-circuits. Renaming to "other" when a rule named "Other" exists throws.
        throw new ArgumentException($"An event log rule with name '{request.Name}' already exists.");
    }

    // Resolve merged values — null means preserve existing
    string updatedName = request.Name ?? existingRule.Name;
    // A null field means "keep"; an empty string is not null, so it replaces the stored value.
    string updatedLogName = request.LogName ?? existingRule.LogName;
    string updatedProviderName = request.ProviderName ?? existingRule.ProviderName;
    // Enabled is a nullable bool, so `??` falls back to the stored IsEnabled flag only when the
    // caller left it out.
    bool updatedEnabled = request.Enabled ?? existingRule.IsEnabled;
    // A supplied Levels array, even an empty one, replaces the stored levels after passing through
    // ToEventLogLevels; only a null array keeps them.
    IReadOnlyCollection<EventLogLevel> updatedLevels = request.Levels != null
        ? ToEventLogLevels(request.Levels)
        : existingRule.LogLevels;

    // Get updated event and exclude filters check if event filters updated
    EventFilterModel updatedEvents = (request.EventIds != null || request.EventIdRanges != null)
        ? BuildEventFilter(
            request.EventIds ?? GetSpecificEventIdsFromFilter(existingRule.Events),
            request.EventIdRanges ?? GetEventIdRangesFromFilter(existingRule.Events))
        : existingRule.Events;

    // Each filter is rebuilt when either of its halves is supplied, and the half that was not
    // supplied is copied from the stored filter. Trace: stored excludes are IDs {10} and ranges
    // [100-200], and the request gives only ranges [300-400]; the rebuilt filter has IDs {10} and
    // ranges [300-400]. Passing an empty array clears that half. The include filter above follows
    // the same rule.
    EventFilterModel updatedExcludeEvents = (request.ExcludeEventIds != null || request.ExcludeEventIdRanges != null)
        ? BuildEventFilter(
            request.ExcludeEventIds ?? GetSpecificEventIdsFromFilter(existingRule.ExcludeEvents),
            request.ExcludeEventIdRanges ?? GetEventIdRangesFromFilter(existingRule.ExcludeEvents))
         : existingRule.ExcludeEvents;

    // Validate for overlaps in all ranges
    ValidateNoOverlaps(updatedEvents, "include");
    // The two filters are checked separately; an include ID that falls inside an exclude range is
    // not compared here.
    ValidateNoOverlaps(updatedExcludeEvents, "exclude");

    // Build updated rule keeping ID, CreatedDate and CreatedBy
    EventLogCollectionRuleModel updatedRule = new EventLogCollectionRuleModel(
        existingRule.Id,
        updatedName,
        updatedEnabled,
        updatedLogName,
        updatedProviderName,
        updatedLevels,
        updatedEvents,
        updatedExcludeEvents,
        null,
        existingRule.CreatedDate,
        existingRule.CreatedBy,
        DateTime.UtcNow // new modified date
    );

    // Validate rule before submitting to Master
    if (updatedLevels != null && updatedLevels.Contains(EventLogLevel.Information))
    {
        // Only the include filter counts here. A rule with Information level and only exclude IDs
        // is still rejected, and so is a rule whose include filter is null.
        bool hasEventIdFilter = (updatedEvents?.SpecificIds != null && updatedEvents.SpecificIds.Count > 0) ||
                                (updatedEvents?.Ranges != null && updatedEvents.Ranges.Count > 0);

        // This runs after `updatedRule` is built but before anything is submitted, so a rejection
        // leaves the stored settings untouched.
        if (!hasEventIdFilter)
        {
            throw new ArgumentException(
                $"Information level (4) requires an Event Id filter (-EventIds or -EventIdRanges). " +
                $"Collecting all Information events is not supported due to high volume.");
        }
    }

    // Update rule in collection settings
    List<EventLogCollectionRuleModel> updatedRules = currentCollection.Rules
        .Select(r => string.Equals(r.Id, request.RuleId, StringComparison.OrdinalIgnoreCase) ? updatedRule : r)
        .ToList();

    // Only the rules list changes. Schema version, the collection's enabled flag and
    // MaxRulesPerAgent are copied from the current collection, and the Select above keeps every
    // rule in its original position.
    EventLogCollectionSettingsModel updatedCollection = new EventLogCollectionSettingsModel(
        currentCollection.SchemaVersion,
        currentCollection.IsEnabled,
        updatedRules,
        currentCollection.MaxRulesPerAgent
    );

    // BuildAgentEventLogSettings combines the current settings object with the new collection into
    // the model that gets submitted.
    AgentEventLogSettingsModel updatedSettings = BuildAgentEventLogSettings(currentSettings, updatedCollection);

    // Submit to Master synchronously
    consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent
        .SubmitChanges(updatedSettings, null, true)
        .GetAwaiter()
        .GetResult();

    // Verification loop - wait for post SubmitChanges for all data propagated
    WaitForPostSubmitObjectVerification(
        cfg => cfg.CollectionSettings?.Rules?.Any(r => string.Equals(r.Id, existingRule.Id, StringComparison.OrdinalIgnoreCase)) == true,
        $"rule_updated rule_id={existingRule.Id}");

    //Log operation as audit
    LogEventLogRuleOperationAudit("Update Event Log Monitoring Rule", updatedName, existingRule.Id, request.OrgId, new Dictionary<string, string>
    {
        { "Rule Name", updatedName },
        { "Log Name", updatedLogName },
        { "Provider Name", updatedProviderName ?? "All" },
        { "Enabled", updatedEnabled.ToString() },
        { "Event Ids", FormatEventFilterForAudit(updatedEvents) },
        { "Exclude Event Ids", FormatEventFilterForAudit(updatedExcludeEvents) },
        { "Levels", updatedLevels != null && updatedLevels.Count > 0
            ? string.Join(", ", updatedLevels.Select(level => FormatEventLogLevel((int)level)))
            : "All" }
    });
    // The response is built from the locally merged rule, not read back from the component, so it
    // reflects what was submitted even if the verification wait above timed out.
    return new ZalriVio.PowerShell.Common.Contract.EventLog.UpdateEventLogRuleResponse
       {
          RuleId = existingRule.Id,
          Name = updatedName,
          LogName = updatedLogName,
          Enabled = updatedEnabled,
          UpdatedRule = MapEventLogRuleFullModel(updatedRule)
       };
      }

      /// <summary>
      /// Maps an EventLogCollectionRuleModel to the full EventLogRuleOutput contract.
      /// </summary>
      private static ZalriVio.PowerShell.Common.Contract.EventLog.Data.EventLogRuleOutput MapEventLogRuleFullModel(EventLogCollectionRuleModel rule)
      {
         // Null or empty filter parts and levels become empty arrays through the helpers below, so
         // none of the array properties in the output is null.
         return new EventLogRuleOutput
         {
            RuleId = rule.Id,
            Name = rule.Name,
            LogName = rule.LogName,
            ProviderName = rule.ProviderName,
            EventIds = GetSpecificEventIdsFromFilter(rule.Events),
            EventIdRanges = GetEventIdRangesFromFilter(rule.Events),
            ExcludeEventIds = GetSpecificEventIdsFromFilter(rule.ExcludeEvents),
            ExcludeEventIdRanges = GetEventIdRangesFromFilter(rule.ExcludeEvents),
            Levels = MapLogLevelsToStrings(rule.LogLevels),
            IsEnabled = rule.IsEnabled
         };
      }

      /// <summary>
      /// Extracts specific event IDs from an EventFilterModel.
      /// </summary>
      private static int[] GetSpecificEventIdsFromFilter(EventFilterModel filter)
      {
         // Returns a new empty array when the filter, its SpecificIds or their contents are
         // missing; otherwise it copies the IDs into an array.
         if (filter?.SpecificIds == null || filter.SpecificIds.Count == 0)
         {
            return new int[0];
         }
         
         return filter.SpecificIds.ToArray();
      }

      /// <summary>
      /// Extracts event ID ranges from an EventFilterModel.
      /// </summary>
      private static ZalriVio.PowerShell.Common.Contract.EventLog.Data.EventIdRange[] GetEventIdRangesFromFilter(EventFilterModel filter)
      {
         // Each range's From and To become Start and End of the contract type; a null or empty
         // range list gives an empty array.
         if (filter?.Ranges == null || filter.Ranges.Count == 0)
         {
            return new ZalriVio.PowerShell.Common.Contract.EventLog.Data.EventIdRange[0];
         }
         
         return filter.Ranges
            .Select(r => new ZalriVio.PowerShell.Common.Contract.EventLog.Data.EventIdRange { Start = r.From, End = r.To })
            .ToArray();
      }

      /// <summary>
      /// Maps EventLogLevel enum values to their string names.
      /// </summary>
      private static string[] MapLogLevelsToStrings(IReadOnlyCollection<EventLogLevel> levels)
      {
         // Names come from the enum's ToString, so a defined level gives its member name and a
         // value with no member gives its digits.
         if (levels == null || levels.Count == 0)
         {
            return new string[0];
         }
         
         return levels.Select(level => level.ToString()).ToArray();
      }

      /// <summary>
      /// Logs an audit entry for an event log rule operation (Add/Update).
      /// </summary>
      private void LogEventLogRuleOperationAudit(string parActionName, string parEventLogRuleName, string parEventLogRuleGuid, Guid parOrgId, Dictionary<string, string> parDetails)
      {
         // The whole body is wrapped so an audit failure is only logged. The caller's change has
         // already been submitted by then and the operation still returns normally.
         try
         {
            // If the engine, action manager or auditing manager is null, the method returns
            // without writing anything.
            IActionAuditingManager auditingManager = consoleEngine?.ActionManager?.AuditingManager;

            if (auditingManager == null)
            {
               // no auditing manager available, nothing to log
               return;
            }

            // Get user information
            string userName = null;
            // The identity lookup has its own try so a failure leaves `userName` null and the
            // audit entry is still written, using whatever fallback CreateAuditEntryWithFallback
            // applies.
            try
            {
               var windowsIdentity = ServiceSecurityContext.Current?.WindowsIdentity;

               if (windowsIdentity != null)
               {
                  // Translates the caller's Windows SID into NTAccount form; a SID that cannot be
                  // mapped throws, which the catch below turns into a warning.
                  userName = windowsIdentity.User?.Translate(typeof(System.Security.Principal.NTAccount))?.ToString();
               }
            }
            catch (Exception ex)
            {
               Log.Warn($"Failed to capture PowerShell user identity: {ex.Message}");
            }

            // The entry id and the GroupId below are two separate new GUIDs, so each call forms
            // its own one-entry group.
            ActionAuditLogEntry auditEntry = AuditEntryCreator.CreateAuditEntryWithFallback(Guid.NewGuid().ToString(), parActionName, userName, "Monitor");

            auditEntry.GroupId = Guid.NewGuid().ToString();
            auditEntry.ObjectName = parEventLogRuleName;
            auditEntry.ObjectGuid = parEventLogRuleGuid;
            auditEntry.ObjectType = "EventLogRule";
            auditEntry.Status = ActionStatus.Completed;
            auditEntry.IsInitiatedBySystem = false;
            auditEntry.IsPairedOnClient = true.ToString();
            // The fixed details are added before the caller's dictionary is copied in, so they
            // come first in the entry's details.
            auditEntry.Details.Add("Module", "VDI");
            auditEntry.Details.Add("Source", "PowerShell");
            auditEntry.Details.Add("OrganizationId", parOrgId.ToString());

            foreach (var kvp in parDetails)
            {
               auditEntry.Details.Add(kvp.Key, kvp.Value);
            }

            // Blocks until the insert finishes; an exception from the insert lands in the outer
            // catch.
            auditingManager.InsertLogEntry(auditEntry).GetAwaiter().GetResult();
         }
         catch (Exception ex)
         {
            Log.Error($"Failed to write audit log for Event Log rule operation: {ex.Message}", ex);
         }
      }

      /// <summary>
      /// Formats an EventLogLevel enum value to its string representation.
      /// </summary>
      private static string FormatEventLogLevel(int level)
      {
         // Maps the level numbers 1 to 5 to names and leaves any other value as digits, e.g. 0
         // gives "0" and 7 gives "7"; the caller casts each level to int before calling.
         return level switch
         {
            1 => "Critical",
            2 => "Error",
            3 => "Warning",
            4 => "Information",
            5 => "Verbose",
            _ => level.ToString()
         };
      }

      /// <summary>
      /// Validates that include event IDs and ranges don't overlap with ranges.
      /// </summary>
      private static void ValidateNoOverlaps(EventFilterModel filter, string filterType)
      {
         // A null filter has nothing to validate.
         if (filter == null)
         {
            return;
         }

         IReadOnlyCollection<int> eventIds = filter.SpecificIds;
         IReadOnlyCollection<EventIdRangeModel> ranges = filter.Ranges;

         // Both checks below run only when the filter has at least one specific ID and at least
         // one range.
         if (eventIds == null || eventIds.Count == 0 || ranges == null || ranges.Count == 0)
         {
            return;
         }

         // Check if any event ID falls within any range
         foreach (int eventId in eventIds)
         {
            foreach (EventIdRangeModel range in ranges)
            {
               // Bounds are inclusive: with range [100-200], IDs 100, 150 and 200 all throw, while
               // 99 and 201 pass.
               if (eventId >= range.From && eventId <= range.To)
               {
                  string eventIdLabel = filterType == "exclude" ? "Exclude event" : "Event";
                  string rangeLabel = filterType == "exclude" ? "exclude range" : "range";
                  throw new ArgumentException($"{eventIdLabel} ID {eventId} overlaps with {rangeLabel} [{range.From}-{range.To}].");
               }
            }
         }

         // Check if ranges overlap with each other
         var sortedRanges = ranges.OrderBy(r => r.From).ToList();
         
         // After sorting by From, comparing neighbours is enough. If any two ranges overlap, the
         // range right after the earlier one starts no later than the later one, so that
         // neighbouring pair overlaps too. Touching ranges count: [100-200] and [200-300] throw,
         // while [100-199] and [200-300] pass.
         for (int i = 0; i < sortedRanges.Count - 1; i++)
         {
            if (sortedRanges[i].To >= sortedRanges[i + 1].From)
            {
               string label = filterType == "exclude" ? "Exclude event Id ranges" : "Event Id ranges";
               throw new ArgumentException(
                  $"{label} [{sortedRanges[i].From}-{sortedRanges[i].To}] and " +
                  $"[{sortedRanges[i + 1].From}-{sortedRanges[i + 1].To}] overlap.");
            }
         }
      }

      /// <summary>
      /// Formats an EventFilterModel for audit display.
      /// </summary>
      private static string FormatEventFilterForAudit(EventFilterModel filter)
      {
         // Trace: IDs {10, 20} and range [100-200] give "10, 20, 100-200". A null filter, or one
         // with neither IDs nor ranges, gives "None".
         if (filter == null)
         {
            return "None";
         }

         List<string> parts = new List<string>();

         // Add specific event IDs first
         if (filter.SpecificIds != null && filter.SpecificIds.Count > 0)
         {
            parts.Add(string.Join(", ", filter.SpecificIds));
         }

         // Then add ranges (appear below specific IDs in output)
         if (filter.Ranges != null && filter.Ranges.Count > 0)
         {
            IEnumerable<string> rangeList = filter.Ranges.Select(r => $"{r.From}-{r.To}"); 
            parts.Add(string.Join(", ", rangeList));
         }

         return parts.Count > 0 ? string.Join(", ", parts) : "None";
      }
      
      /// <summary>
      /// Formats include event filter (specific IDs only, excludes ranges).
      /// </summary>
      private static string FormatIncludeEventFilterForAudit(EventFilterModel filter)
      {
         // Gives only the specific IDs joined by ", ", e.g. {4624, 4625} gives "4624, 4625", or
         // "None" when there are none.
         if (filter?.SpecificIds == null || filter.SpecificIds.Count == 0)
         {
            return "None";
         }

         return string.Join(", ", filter.SpecificIds);
      }

      /// <summary>
      /// Formats include ranges filter (ranges only, excludes specific IDs).
      /// </summary>
      private static string FormatIncludeRangesForAudit(EventFilterModel filter)
      {
         // Gives only the ranges, e.g. [1-5] and [9-12] give "1-5, 9-12", or "None" when there are
         // none.
         if (filter?.Ranges == null || filter.Ranges.Count == 0)
         {
            return "None";
         }

         return string.Join(", ", filter.Ranges.Select(r => $"{r.From}-{r.To}"));
      }

      /// <summary>
      /// Waits up to 3 seconds for post SubmitChanges verification.
      /// </summary>
      private void WaitForPostSubmitObjectVerification(Func<AgentEventLogSettingsModel, bool> verifyCondition, string description)
      {
         // Re-reads the component object about every 100 ms until the deadline, so there are
         // roughly thirty tries. On timeout it only logs a warning and returns, so the caller goes
         // on as if verification passed. The calling thread is blocked by Thread.Sleep the whole
         // time.
         DateTime timeout = DateTime.UtcNow.AddMilliseconds(3000);

         while (DateTime.UtcNow < timeout)
         {
            // The object is read again on each pass so changes applied by the component after the
            // submit become visible; it may be null, which the condition has to handle.
            AgentEventLogSettingsModel bgCfg = consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.Object;

            if (verifyCondition(bgCfg))
            {
               return;
            }

            System.Threading.Thread.Sleep(100);
         }
         
         Log.Warn($"event_name=PostSubmitObjectVerificationTimeout description={description}");
      }

         #region Cloud Connection Breakdown Rules

      /// <summary>
      /// Gets Cloud Connection Breakdown Rules.
      /// </summary>
      /// <param name="connectionId">Connection Id of parent Cloud Connection.</param>
      /// <returns>Rules object.</returns>
      public CloudConnectionBreakdownRules GetCloudConnectionBreakdownRules(string connectionId)
      {
         // Errors are logged and then rethrown with `throw;`, so the caller sees the original
         // exception and stack.
         try
         {
            Log.Debug($"GetCloudConnectionBreakdownRules - ConnectionId: {connectionId}");

            var connection = this.GetAzureConnectionFolder(connectionId);

            if (connection == null)
            {
               // An unknown or null connection id gives an ArgumentException rather than a null
               // result.
               throw new ArgumentException($"Azure Connection with ConnectionId={connectionId} wasn't found");
            }

            var rules = connection.AzureConfiguration.CollectingRulesSettings;

            // Only the keys of the region and resource-group collections are returned; the other
            // fields of each entry are dropped.
            var returnObject = new CloudConnectionBreakdownRules
               {
                  SelectedRegions = rules.Regions.Select(p => p.Key).ToList(),
                  SelectedAllRegions = rules.SelectedAllRegions,
                  ResourceGroupWildCard = rules.WildcardFilter,
                  IncludedRG = rules.IncludedResourceGroups.Select(p => p.Key).ToList(),
                  ExcludedRG = rules.ExcludedResourceGroups.Select(p => p.Key).ToList()
               };

            return returnObject;
         }
         catch (Exception ex)
         {
            Log.Error("Error occured during GetCloudConnectionBreakdownRules", ex);
            throw;
         }
      }

      /// <summary>
      /// Each list in the request has three states: null keeps the stored collection, an empty list
      /// clears it, and a non-empty list replaces it. The wildcard filter is kept when null, but
      /// SelectedAllRegions is always taken from the request. The new settings are then diffed
      /// against the stored ones and submitted only if something changed.
      /// </summary>
      public void UpdateCloudConnectionBreakdownRules(UpdateCloudConnectionBreakdownRulesRequest request)
      {
         try
         {
            Log.Debug($"UpdateCloudConnectionBreakdownRules - ConnectionId: {request.ConnectionId}");
            Log.Debug($"UpdateCloudConnectionBreakdownRules - Update request:" +
                     $"SelectedRegion={request.SelectedRegions}," +
                     $"ResourceGroupWildCard={request.ResourceGroupWildCard}," +
                     $"IncludedRG={request.IncludedRG}," +
                     $"ExcludedRG={request.ExcludedRG}");

            // The permission check runs before the connection is looked up or anything is changed.
            CheckPermissions("47F5C3C9-1F90-4A51-A23A-CFFAA0C518A1");

            var connection = this.GetAzureConnectionFolder(request.ConnectionId);

            if (connection == null)
            {
               throw new ArgumentException($"Azure Connection with {nameof(request.ConnectionId)}={request.ConnectionId} wasn't found");
            }

            var rules = connection.AzureConfiguration.CollectingRulesSettings;

            var regions = rules.Regions;

            if (request.SelectedRegions != null)
            {
               // A replacement collection is built from scratch, so regions left out of the
               // request are dropped rather than merged.
               regions = new KeyedConfigurationCollection<AzureCollectingRulesRegion>();
               request.SelectedRegions.ForEach(p => regions.Add(new AzureCollectingRulesRegion(p, String.Empty, true)));
            }

            var includedResourceGroups = rules.IncludedResourceGroups;

            if (request.IncludedRG != null)
            {
               includedResourceGroups = new KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath>();
               // The included groups are built the same way as the excluded ones, one path entry
               // per string in the request.
               request.IncludedRG.ForEach(p => includedResourceGroups.Add(new AzureCollectingRulesExcludedResourceGroupPath(p)));
            }

            var excludedResourceGroups = rules.ExcludedResourceGroups;

            if (request.ExcludedRG != null)
            {
               excludedResourceGroups = new KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath>();
               request.ExcludedRG.ForEach(p => excludedResourceGroups.Add(new AzureCollectingRulesExcludedResourceGroupPath(p)));
            }

            // A new settings object is built with the merged parts; the connection's own
            // configuration is not changed here.
            var updatedRules = new AzureCollectingRulesSettings
               {
                  Regions = regions,
                  SelectedAllRegions = request.SelectedAllRegions,
                  WildcardFilter = request.ResourceGroupWildCard ?? rules.WildcardFilter,
                  IncludedResourceGroups = includedResourceGroups,
                  ExcludedResourceGroups = excludedResourceGroups
               };

            //Submit updates
            this.SubmitAzureConnectionUpdates(connection, updatedRules);
         }
         catch (Exception ex)
         {
            Log.Error("Error occured during UpdateCloudConnectionBreakdownRules", ex);
            throw;
         }
      }

      /// <summary>
      /// Clones the connection's AzureConfiguration, puts the new rules on the clone and diffs it
      /// against the original. It submits only when the diff is not empty, so a request that
      /// changes nothing causes no submit. The submit is awaited synchronously; a failure is logged
      /// at Debug, rethrown, and logged again at Error by the caller.
      /// </summary>
      private void SubmitAzureConnectionUpdates(paAzureConnection connection, AzureCollectingRulesSettings rules)
      {
         try
         {
            var batchUpdate = this._toolkitBasedCurrentConfiguration.InitializeUpdate();

            var azureConfiguration = connection.AzureConfiguration;
            var updatedAzureConfigurationCollectingRulesSettings = ConfigManager.CloneElement(azureConfiguration);
            updatedAzureConfigurationCollectingRulesSettings.CollectingRulesSettings = rules;
            var updatesCollectingRulesSettings = CalnoRix.Configuration.ConfigurationAdapter<cuAzureConnectionTreeItem>.GetElementUpdates(updatedAzureConfigurationCollectingRulesSettings, azureConfiguration);

            if (!updatesCollectingRulesSettings.IsEmpty)
            {
               batchUpdate.UpdateItem(azureConfiguration, _ => _ = updatedAzureConfigurationCollectingRulesSettings);

               Log.Debug("UpdateCloudConnectionBreakdownRules - SubmitChanges start");
               this._toolkitBasedCurrentConfiguration.SubmitChanges(batchUpdate, false, null, false).GetAwaiter().GetResult();
               Log.Debug("UpdateCloudConnectionBreakdownRules - Changes were submitted successfully");
            }
         }
         catch (Exception ex)
         {
            Log.Debug("UpdateCloudConnectionBreakdownRules SubmitChanges was failed", ex);
            throw;
         }
      }

      /// <summary>
      /// Searches only the direct children of the cloud-connection root, using exact,
      /// case-sensitive string equality on ConnectionId; it returns null when nothing matches.
      /// </summary>
      private paAzureConnection GetAzureConnectionFolder(string connectionId)
      {
         return this._toolkitBasedCurrentConfiguration.GetCloudConnectionRootFolder()
            .GetChildren()
            .OfType<paAzureConnection>()
            .FirstOrDefault(item => item.ConnectionId == connectionId);
      }

      #endregion Cloud Connection Breakdown Rules

      #region AddHorizonPod
      /// <summary>
      /// Adds a pod to a Horizon Connector and applies the initial configuration.
      /// </summary>
      /// <param name="request">The request object containing all pod configuration.</param>
      /// <returns>An asynchronous task representing the operation.</returns>
      public async Task<AddHorizonPodResponse> AddHorizonPod(AddHorizonPodRequest request)
      {
         // The connector must match both the connector id and the zone, as its ParentId. StartNew
         // with an async delegate returns a nested task; Unwrap gives the inner task, so the outer
         // await finishes only when the whole body completes.
         async Task<AddHorizonPodResponse> AddHorizonPod()
         {
            Log.Info($"Attempting to create a new horizon pod with name {request.DisplayName} in Horizon Connector {request.HorizonConnectorId}");

            var horizonConnector = this._toolkitBasedCurrentConfiguration.GetVdiRootFolder().GetHorizonConnectors().FirstOrDefault(item => item.ConnectionId == request.HorizonConnectorId && item.ParentId == request.ZoneId);;

            if (horizonConnector is null)
            {
               Log.Error($"Could not find Horizon Connector with the id {request.HorizonConnectorId} for this zone. Aborted action.");
               throw new ArgumentException($"Could not find Horizon Connector with the id {request.HorizonConnectorId} for this zone.");
            }

            // The pod's ComponentID is a new GUID string, and both PodName and DisplayName come
            // from the request's DisplayName.
            var newPod = new HorizonPodArmV2()
               {
                  PodName = request.DisplayName,
                  DisplayName = request.DisplayName,
                  IsDisabled = false,
                  ComponentID = Guid.NewGuid().ToString()
               };

            var pods = horizonConnector.HorizonForVDI.GetPods().ToList();

            if (request.After != null) 
            {
               var beforePod = pods.FirstOrDefault(p => p.ComponentID == request.After);

               if (beforePod is { } foundPod)
               {
                  // Trace: pods [A, B, C] with After = B's id gives index 2 and [A, B, new, C];
                  // After = C's id gives index 3, equal to the count, so the pod goes at the end.
                  var index = pods.IndexOf(foundPod) + 1;
                  var length = pods.Count;
                  pods.Insert(length > index ? index : length, newPod);
               }
               else if (request.After == Guid.Empty.ToString())
               {
                  // The empty GUID string stands for "insert first", but only when no pod actually
                  // has that ComponentID, since the match by id is tried first.
                  pods.Insert(0, newPod);
               }
               else
               {
                  Log.Warn($"Given Id of Pod to add after does not evaluate to an existing pod in this Horizon Connector. Inserting at the end of list instead.");
                  pods.Add(newPod);
               }
            }
            else
            {
               pods.Add(newPod);
            }

            // The pod ids known to Horizon are fetched before any submit, so the filter below
            // compares against the list as it was before the add.
            var podIdsKnownToHorizon = await GetHorizonPodIdsCacheAsync(horizonConnector.ConnectionId);

            var updatedHorizonForVdi = ConfigManager.CloneElement(horizonConnector.HorizonForVDI);
            updatedHorizonForVdi.SetPods(pods);

            // When creating a new pod, we must allow for it to be created first in Horizon Pod Awareness tree 
            // because we need the actual existing pods to remain unchanged before we add our new one.
            // if we don't do this, then the actual existing pods in Horizon might be blocked by SPEC-107297
            if (podIdsKnownToHorizon is { Length: > 0 })
            {
               // Trace: local pods [A, B, X, new] with Horizon knowing [A, B] gives a first submit
               // of [A, B, new]. Pods Horizon does not know are left out of that submit.
               pods = pods.Where(pod => podIdsKnownToHorizon.Contains(pod.ComponentID) || pod.ComponentID == newPod.ComponentID).ToList();
               updatedHorizonForVdi.SetPods(pods);
            }

            Log.Debug($"AddHorizonPod - Calling SubmitVdiConnectionUpdates for pod(s) configuration");
            this.SubmitVdiConnectionUpdates(horizonConnector, updatedHorizonForVdi);

            // If we had to only add our new pod so not to break the Horizon Pod Awareness order - we should now also update the order with the full list of pods for this Horizon Connection so it will be the same as in Horizon
            if (pods.Count != podIdsKnownToHorizon?.Length)
            {
               // Trace: known [A, B] against [A, B, new] gives 3 against 2, so a second submit
               // runs. It uses a fresh clone of the connector's HorizonForVDI and the current
               // `pods` list. When the cache returned null, the count compared with null is
               // unequal, so the second submit also runs.
               Log.Debug($"AddHorizonPod - Pod order was not identical to Horizon's order. Calling SubmitVdiConnectionUpdates to fix all pods regardless of Horizon's order");

               updatedHorizonForVdi = ConfigManager.CloneElement(horizonConnector.HorizonForVDI);
               updatedHorizonForVdi.SetPods(pods);

               this.SubmitVdiConnectionUpdates(horizonConnector, updatedHorizonForVdi);
            }

            // The pod's configuration from the request is applied only after the pod list has been
            // submitted.
            await this.AddPodConfiguration(request, newPod);

            // The configuration cache is cleared so later reads rebuild from the updated tree.
            this._toolkitBasedCurrentConfiguration.ConfigurationUtils.ClearCache();

            // Prefers ComponentId and falls back to ComponentID. The ComponentID set above is a
            // GUID string, so Guid.Parse succeeds unless something replaced it.
            return new AddHorizonPodResponse
               {
                  ComponentId = Guid.Parse((newPod.ComponentId ?? newPod.ComponentID) ?? throw new ArgumentException("Failed to create ComponentId for new Horizon Connection pod"))
               };
         }
         // Wrapping as task due to context.Cancel call which needs this call to continue on same thread, as the rest of the methods in this file.
         return await Task.Factory.StartNew(AddHorizonPod).Unwrap();
      }

      /// <summary>
      /// Updates the name of an existing pod in a Horizon Connection.
      /// </summary>
      /// <param name="request">The request object containing the pod update request.</param>
      /// <returns>An asynchronous task representing the operation.</returns>
      public async Task UpdateHorizonPod(UpdateHorizonPodRequest request)
      {
         // Unlike the add, the connector is found by id alone, with no zone check. An empty pod
         // list, an unknown pod id and an unchanged name all return without an error; only the
         // unknown id is logged as a warning.
         async Task UpdateHorizonPod()
         {
            if (request.Id == Guid.Empty)
            {
               Log.Error("Attempted to update horizon pod with an empty pod id. Aborting action.");
               throw new ArgumentException("No valid pod id used for to update horizon pod with.");
            }

            Log.Info($"Attempting to update the name to {request.DisplayName} of horizon pod with id {request.Id} in Horizon Connector {request.HorizonConnectorId}");

            var horizonConnector = this._toolkitBasedCurrentConfiguration.GetVdiRootFolder().GetHorizonConnectors().FirstOrDefault(item => item.ConnectionId == request.HorizonConnectorId);

            if (horizonConnector is null)
            {
               Log.Error($"Could not find Horizon Connector with the id {request.HorizonConnectorId}. Aborted action.");
               throw new ArgumentException($"Could not find Horizon Connector with the id {request.HorizonConnectorId}.");
            }

            var pods = horizonConnector.HorizonForVDI.GetPods().ToList();

            if (pods.Count == 0)
            {
               return;
            }
            var updatedPod = pods.FirstOrDefault(p => p.ComponentID == request.Id.ToString());

            if (updatedPod is null)
            {
               Log.Warn($"Failed to update name of pod with id {request.Id} in Horizon Connection. The pod was not found.");
               return;
            }

            if (updatedPod.DisplayName == request.DisplayName)
            {
               Log.Info($"Skipped updating name of pod with id {request.Id} in Horizon Connection. The name is identical to the existing value: \"{request.DisplayName}\".");
               return;
            }

            // The renamed pod keeps its position, because the same list, in the same order, is
            // submitted on the clone.
            updatedPod.DisplayName = request.DisplayName;

            var updatedHorizonForVdi = ConfigManager.CloneElement(horizonConnector.HorizonForVDI);

            updatedHorizonForVdi.SetPods(pods);

            this.SubmitVdiConnectionUpdates(horizonConnector, updatedHorizonForVdi);
         }

         // Wrapping as task due to context.Cancel call which needs this call to continue on same thread, as the rest of the methods in this file.
         await Task.Factory.StartNew(UpdateHorizonPod).Unwrap();
      }

      /// <summary>
      /// Removes a pod from a Horizon Connection.
      /// </summary>
      /// <param name="id">The id of the pod to remove.</param>
      /// <returns>An asynchronous task representing the operation.</returns>
      public async Task RemoveHorizonPod(string id)
      {
         // The connector is found as the first one whose pods contain the id, so the caller needs
         // no connector id. Only the empty-GUID string is rejected up front; any other string that
         // matches no pod ends in the ArgumentException below.
         async Task RemoveHorizonPod()
         {
            if (id == Guid.Empty.ToString())
            {
               Log.Error("Attempted to remove horizon pod with an empty pod id. Aborting action.");
               throw new ArgumentException("No valid pod id used for to remove horizon pod with.");
            }

            Log.Info($"Attempting to remove horizon pod with id {id}");

            var horizonConnector = this._toolkitBasedCurrentConfiguration.GetVdiRootFolder().GetHorizonConnectors().FirstOrDefault(item => item.HorizonForVDI.GetPods().Any(p => p.ComponentID == id));

            if (horizonConnector is null)
            {
               Log.Error($"Could not find Horizon Connector with the id {id}. Aborted action.");
               throw new ArgumentException($"Could not find Horizon Connector with the id {id}.");
            }

            var pods = horizonConnector.HorizonForVDI.GetPods().ToList();

            if (pods.Count == 0)
            {
               return;
            }

            var originalLength = pods.Count;

            pods = pods.Where(p => p.ComponentID != id).ToList();

            // An unchanged count means no pod had this id, and the method returns without
            // submitting.
            if (pods.Count is var newLength && newLength == originalLength)
            {
               Log.Warn($"Failed to remove pod with id {id} in Horizon Connection. Aborted action.");
               return;
            }

            var updatedHorizonForVdi = ConfigManager.CloneElement(horizonConnector.HorizonForVDI);

            updatedHorizonForVdi.SetPods(pods);

            this.SubmitVdiConnectionUpdates(horizonConnector, updatedHorizonForVdi);

            // The order is: pod list submitted, cache cleared, then the pod's configuration
            // removed.
            this._toolkitBasedCurrentConfiguration.ConfigurationUtils.ClearCache();

            await this.RemovePodConfiguration(id);
         }
         // Wrapping as task due to context.Cancel call which needs this call to continue on same thread, as the rest of the methods in this file.
         await Task.Factory.StartNew(RemoveHorizonPod).Unwrap();
      }

      /// <summary>
      /// Returns null when the XenDesktop root folder is missing. Otherwise it searches only direct
      /// children, by exact ConnectionId.
      /// </summary>
      private CalnoRix.ZalriVio.Client.Records.XenDesktop.paXDContainer GetXenDesktopFolder(string connectionId)
      {
         var rootFolder = this._toolkitBasedCurrentConfiguration.GetXenDesktopRootFolder();

         if (rootFolder == null)
         {
            return default(paXDContainer);
         }

         return rootFolder
            .GetChildren()
            .OfType<paXDContainer>()
            .FirstOrDefault(item => item.ConnectionId == connectionId);
      }

      /// <summary>
      /// Matches by exact ConnectionId over whatever GetSiteConnections returns, or gives null.
      /// </summary>
      private paXDSiteConnection GetXenDesktopConnection(string connectionId)
      {
         var connections = this.GetSiteConnections();

         return connections.FirstOrDefault(item => item.ConnectionId == connectionId);
      }

      #endregion

      #region GPU Monitoring

      /// <summary>
      /// Checks master availability first and throws a logged MasterServiceUnavailableException if
      /// it is down. The change is submitted as a delegate that applies the request's GPU settings
      /// to the component's current object, and Refresh then reloads the component so later reads
      /// see the result.
      /// </summary>
      public async Task SetGpuMonitoringConfiguration(GpuMonitoringRequest request)
      {
         async Task SetGpuMonitoringConfiguration()
         {
            if (!this._toolkitBasedCurrentConfiguration.IsMasterServiceAvailable())
            {
               var ex = new MasterServiceUnavailableException();
               Log.Error($"{ex}");

               throw ex;
            }
            ExtendedInfrastructureSettingsModel settings = this._toolkitBasedCurrentConfiguration.ConfigurationManager.ExtendedInfrastructureSettingsComponent.Object ?? 
               new ExtendedInfrastructureSettingsModel();
            settings.GpuSettings.Override(request);

            Log.Debug($"SetGpuMonitoringConfiguration - SubmitChanges start.");

            await this._toolkitBasedCurrentConfiguration.ConfigurationManager.ExtendedInfrastructureSettingsComponent.SubmitChanges(curr => curr.GpuSettings.Override(request), null);

            Log.Debug($"SetGpuMonitoringConfiguration - Changes were submitted successfully.");

            await this._toolkitBasedCurrentConfiguration.ConfigurationManager.ExtendedInfrastructureSettingsComponent.Refresh();
         }
         // Wrapping as task due to context.Cancel call which needs this call to continue on same thread, as the rest of the methods in this file.
         await Task.Factory.StartNew(SetGpuMonitoringConfiguration).Unwrap();
      }

      /// <summary>
      /// Works the same way as the GPU settings method above, but the submitted delegate overrides
      /// HostGpuSettings on the component's current object.
      /// </summary>
      public async Task SetGpuHostMonitoringConfiguration(GpuMonitoringHostRequest request)
      {
         async Task SetGpuHostMonitoringConfiguration()
         {
            if (!this._toolkitBasedCurrentConfiguration.IsMasterServiceAvailable())
            {
               var ex = new MasterServiceUnavailableException();
               Log.Error($"{ex}");

               throw ex;
            }
            HostGpuSettings settings = this._toolkitBasedCurrentConfiguration.ConfigurationManager.ExtendedInfrastructureSettingsComponent.Object.HostGpuSettings ?? new HostGpuSettings();
            settings.Override(request);

            Log.Debug($"SetGpuMonitoringConfiguration - SubmitChanges start.");

            await this._toolkitBasedCurrentConfiguration.ConfigurationManager.ExtendedInfrastructureSettingsComponent.SubmitChanges(curr => curr.HostGpuSettings.Override(request), null);

            Log.Debug($"SetGpuMonitoringConfiguration - Changes were submitted successfully.");

            await this._toolkitBasedCurrentConfiguration.ConfigurationManager.ExtendedInfrastructureSettingsComponent.Refresh();
         }
         // Wrapping as task due to context.Cancel call which needs this call to continue on same thread, as the rest of the methods in this file.
         await Task.Factory.StartNew(SetGpuHostMonitoringConfiguration).Unwrap();
      }

      #endregion

      /// <summary>
      /// Builds the context from the caller's UPN and email, both resolved from the current call,
      /// and passes null as the third argument.
      /// </summary>
      public PrincipleContext GetPrincipleContext()
      {
         var callerUserEmail = GetCallerUserEmail();
         var callerUpn = GetCallerUpn();
         return PrincipleContext.FromUpnAndEmail(callerUpn, callerUserEmail, null);
      }
   }
}
