/*
 * Implements event log rule auditing and event filter checks, Azure cloud connection breakdown
 * rules, and adding, updating and removing Horizon pods for the PowerShell configuration service.
 * Breakdown rule updates check permissions, find the connection under the cloud connection root
 * folder, build a new settings object from the request, and submit it through the tree item update
 * dispatcher only when it differs from the stored configuration. Horizon pod calls check the
 * request and permissions, resolve organization storage and decode the password before the
 * connector does the work inside CatchPowerShellExceptions, then write an audit entry. The helpers
 * share consoleEngine, repositoryTree, treeItemUpdateDispatcher and the log.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Auditing;
using Auditing.Interfaces;
using ZalriVio.ConfigurationModels.Models.Common;
using ZalriVio.PowerShell.Common.Contract.CloudConnection;
using ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;
using ZalriVio.PowerShell.Common.Contract.Common;
using ZalriVio.PowerShell.Common.Contract.EucConnection.HorizonPod;
using ZalriVio.PowerShell.Common.Contract.EucConnection.UpdatePairingCode;
using ZalriVio.PowerShell.Common.Contract.ExportRules;
using ZalriVio.PowerShell.Common.Contract.IncidentTriggers;
using ZalriVio.PowerShell.Common.Contract.SharedCredentials;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Common.Contract.OrganizationSettings;
using ZalriVio.PowerShell.Common.Contract.TriggerSchedules;
using ZalriVio.PowerShell.Common.Contract.TriggerTemplates;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.ServiceDiscovery.Common.Domain.ServiceInstances.Enums;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration.AgentEventLogSettings;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.AgentEventLogSettings;
using ZalriVio.PowerShell.Common.Contract.PowershellEngine;
using Newtonsoft.Json;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService 
        : SecuredBasePowerShellService<IConfigurationService>
        , ICloudConnectionService
        , IPowershellService
        , IEucConnectionService
        , IOrganizationSettingsService
        , ISitesService
        , ITriggerSchedulesService
        , ITriggerTemplatesService
        , IIncidentTriggerService
        , IAgentSettingsService
        , ISharedCredentialaService
        , IExportRuleService
        , IConfigurationService
        , IPermissionsService
        , IBuiltInSyncService
        , IGpuMonitoringService

    {
        /// <summary>
        /// Logs Event Log rule operations to the unified audit system
        /// </summary>
        /// <param name="description">The description of the operation</param>
        /// <param name="ruleName">The name of the rule</param>
        /// <param name="ruleId">The GUID of the rule</param>
        /// <param name="organizationId">The organization ID</param>
        /// <param name="details">Additional details about the operation</param>
        private void WriteEventLogRuleAudit(string description, string ruleName, string ruleId, Guid organizationId, Dictionary<string, string> details)
        {
            // The whole body is wrapped so that any failure, including a null details dictionary
            // reaching the foreach, is logged and swallowed; writing the audit never fails the
            // rule operation that called it.
            try
            {
                // Get the action manager to check if auditing is enabled
                var actionManager = consoleEngine?.ActionManager?.AuditingManager;
                // A null consoleEngine, ActionManager or AuditingManager all land here, and no
                // entry is written.
                if (actionManager == null)
                {
                    return; // Auditing is disabled or not available
                }

                // Attempt to capture the Windows user that invoked the PowerShell command
                string ldapUserDn = null;
                // This inner try limits an identity failure to losing the user name: the entry is
                // still written, with a null ldapUserDn.
                try
                {
                    var serviceSecurityContext = System.ServiceModel.ServiceSecurityContext.Current;
                    var windowsIdentity = serviceSecurityContext?.WindowsIdentity;
                    if (windowsIdentity != null)
                    {
                        var ntAccount = windowsIdentity.User?.Translate(typeof(System.Security.Principal.NTAccount));
                        ldapUserDn = ntAccount?.ToString();
                    }
                }
                catch (Exception ex)
                {
                    log.Warn("Failed to capture PowerShell user identity: " + ex.Message);
                }

                // Create audit entry for the Event Log rule operation
                var auditEntry = AuditEntryCreator.CreateAuditEntryWithFallback(
                    actionId: Guid.NewGuid().ToString(),
                    description: description,
                    ldapUserDN: ldapUserDn,
                    module: "Monitor");

                // Set additional audit entry properties
                auditEntry.GroupId = Guid.NewGuid().ToString();
                // These fields tie the entry to the specific rule; ObjectType is fixed, so every
                // entry from this helper is filed as an event log rule.
                auditEntry.ObjectName = ruleName;
                auditEntry.ObjectGuid = ruleId;
                auditEntry.ObjectType = "EventLogRule";
                auditEntry.Status = ActionStatus.Completed;
                auditEntry.IsInitiatedBySystem = false;
                // The flag is stored as the string "True", not as a boolean.
                auditEntry.IsPairedOnClient = true.ToString();

                // Add standard module and source details
                auditEntry.Details.Add("Module", "VDI");
                // The standard keys are added before the caller's details, so they always appear
                // in the entry.
                auditEntry.Details.Add("Source", "PowerShell");
                auditEntry.Details.Add("OrganizationId", organizationId.ToString());

                // Add operation-specific details
                foreach (var detail in details)
                {
                    // Caller details are copied as given; an exception thrown while adding them is
                    // handled by the outer catch, and no entry is inserted.
                    auditEntry.Details.Add(detail.Key, detail.Value);
                }

                // Submit the audit entry
                actionManager.InsertLogEntry(auditEntry).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // The error is only logged; nothing is rethrown to the caller.
                log.Error("Failed to write audit log for Event Log rule operation: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Turns a collection of levels into display names for audit text.
        /// </summary>
        private static string[] ConvertEventLogLevels(IReadOnlyCollection<EventLogLevel> logLevels)
        {
            if (logLevels == null || logLevels.Count == 0)
            {
                // Null and empty input both yield an empty array, so callers never get null.
                return new string[0];
            }

            // Each level is cast to its numeric value and named; a level with value 2 becomes
            // "Error".
            return logLevels.Select(level => EventLogLevelToName((int)level)).ToArray();
        }

        private static string EventLogLevelToName(int logLevelValue)
        {
            // Only values 1 to 5 have names; any other value falls through to its number as text,
            // so 7 becomes "7".
            switch (logLevelValue)
            {
                case 1: return "Critical";
                case 2: return "Error";
                case 3: return "Warning";
                case 4: return "Information";
                case 5: return "Verbose";
                default: return logLevelValue.ToString();
            }
        }

        /// <summary>
        /// Rejects a filter whose specific IDs fall inside its ranges or whose ranges overlap each
        /// other; overlappingType "exclude" selects the exclude wording, and any other value uses
        /// the plain wording.
        /// </summary>
        private static void ValidateEventFilter(EventFilterModel eventFilter, string overlappingType)
        {
            // A null filter passes without error.
            if (eventFilter == null) return;

            var specificIds = eventFilter.SpecificIds;
            var ranges = eventFilter.Ranges;

            // Returns early when either list is null or empty, so both checks below run only when
            // the filter has specific IDs and ranges.
            if (specificIds == null || specificIds.Count == 0 || ranges == null || ranges.Count == 0)
                return;

            // 1. Check if any specific ID falls inside a range
            foreach (var specificId in specificIds)
            {
                foreach (var range in ranges)
                {
                    // Both bounds are inclusive: ID 10 against range 10-20 throws "Event ID 10
                    // overlaps with range [10-20]."
                    if (specificId >= range.From && specificId <= range.To)
                    {
                        var entityTypeLabel = overlappingType == "exclude" ? "Exclude event" : "Event";
                        var rangeTypeLabel = overlappingType == "exclude" ? "exclude range" : "range";
                        throw new ArgumentException($"{entityTypeLabel} ID {specificId} overlaps with {rangeTypeLabel} [{range.From}-{range.To}].");
                    }
                }
            }

            // 2. Check if any ranges overlap each other
            var sortedRanges = ranges.OrderBy(r => r.From).ToList();
            // After sorting by From, comparing neighbours is enough. With [1-5] and [5-9], 5 >= 5,
            // so they count as overlapping; [1-4] and [5-9] pass.
            for (int i = 0; i < sortedRanges.Count - 1; i++)
            {
                // Since sortedRanges is sorted by 'From', if range[i+1] starts before range[i] ends, they overlap.
                if (sortedRanges[i].To >= sortedRanges[i + 1].From)
                {
                    var label = overlappingType == "exclude" ? "Exclude event Id ranges" : "Event Id ranges";
                    throw new ArgumentException($"{label} [{sortedRanges[i].From}-{sortedRanges[i].To}] and " +
                                                $"[{sortedRanges[i + 1].From}-{sortedRanges[i + 1].To}] overlap.");
                }
            }
        }

        /// <summary>
        /// Builds one text listing both specific IDs and range display names, joined by ", ", for
        /// audit and log text.
        /// </summary>
        private static string DescribeEventFilter(EventFilterModel filter)
        {
            if (filter == null)
                return "None";

            // The IDs come first and the ranges after, each part already comma-joined.
            var parts = new List<string>();

            if (filter.SpecificIds != null)
            {
                if (filter.SpecificIds.Count > 0)
                {
                    parts.Add(string.Join(", ", filter.SpecificIds));
                }
            }

            if (filter.Ranges != null)
            {
                if (filter.Ranges.Count > 0)
                {
                    var rangesInfo = filter.Ranges.Select(r => r.DisplayName);
                    parts.Add(string.Join(", ", rangesInfo));
                }
            }

            // A filter whose lists are all null or empty reads "None", the same as a null filter.
            if (parts.Count == 0)
                return "None";

            return string.Join(", ", parts);
        }

        /// <summary>
        /// Returns just the specific IDs; "None" for a null filter, null list or empty list.
        /// </summary>
        private static string DescribeSpecificIds(EventFilterModel filter)
        {
            if (filter?.SpecificIds == null || filter.SpecificIds.Count == 0)
                return "None";

            return string.Join(", ", filter.SpecificIds);
        }

        /// <summary>
        /// Returns just the range display names, with the same "None" rules as the IDs.
        /// </summary>
        private static string DescribeRanges(EventFilterModel filter)
        {
            if (filter?.Ranges == null || filter.Ranges.Count == 0)
                return "None";

            return string.Join(", ", filter.Ranges.Select(r => r.DisplayName));
        }

        /// <summary>
        /// Polls the current agent event log settings object until the predicate holds, checking
        /// about thirty times in all.
        /// </summary>
        private void WaitForSettingsUpdate(Func<AgentEventLogSettingsModel, bool> predicate, string description)
        {
            var timeout = DateTime.UtcNow.AddMilliseconds(3000); // 3 seconds timeout
            // The predicate reads the component's Object on each pass, so it sees updates that
            // arrive while the loop runs.
            while (DateTime.UtcNow < timeout)
            {
                if (predicate(consoleEngine.ConfigurationManager.AgentEventLogSettingsComponent.Object))
                {
                    return; // Verification successful
                }
                Thread.Sleep(100); // Wait 100ms before checking again
            }

            // A timeout only logs a warning; the method returns normally and the caller carries on
            // as if the check had passed.
            log.Warn($"event_name=PostSubmitObjectVerificationTimeout description={description}");
        }

        /// <summary>
        /// Reads an Azure connection's collecting rules and returns each keyed collection as a list
        /// of its keys.
        /// </summary>
        public CloudConnectionBreakdownRules GetCloudConnectionBreakdownRules(string connectionId)
        {
            try
            {
                log.Debug($"GetCloudConnectionBreakdownRules - ConnectionId: {connectionId}");

                var paAzureConnection = FindAzureConnection(connectionId);

                if (paAzureConnection == null)
                {
                    // An unknown ID throws ArgumentException; the catch below logs it and rethrows
                    // it unchanged.
                    throw new ArgumentException($"Azure Connection with ConnectionId={connectionId} wasn't found");
                }

                // The returned lists are built from the stored configuration at the time of the
                // call.
                var collectingRulesSettings = paAzureConnection.AzureConfiguration.CollectingRulesSettings;

                return new CloudConnectionBreakdownRules
                {
                    SelectedRegions = collectingRulesSettings.Regions.Select(r => r.Key).ToList(),
                    SelectedAllRegions = collectingRulesSettings.SelectedAllRegions,
                    ResourceGroupWildCard = collectingRulesSettings.WildcardFilter,
                    IncludedRG = collectingRulesSettings
                        .IncludedResourceGroups.Select(excludedResourceGroup => excludedResourceGroup.Key).ToList(),
                    ExcludedRG = collectingRulesSettings
                        .ExcludedResourceGroups.Select(requestExcludedRG => requestExcludedRG.Key).ToList()
                };
            }
            catch (Exception ex)
            {
                log.Error("Error occured during GetCloudConnectionBreakdownRules", ex);
                throw;
            }
        }

        /// <summary>
        /// Each list in the request replaces the stored one only when non-null, so null keeps the
        /// current value and an empty list clears it. SelectedAllRegions is always taken from the
        /// request.
        /// </summary>
        public void UpdateCloudConnectionBreakdownRules(UpdateCloudConnectionBreakdownRulesRequest request)
        {
            try
            {
                log.Debug($"UpdateCloudConnectionBreakdownRules - ConnectionId: {request.ConnectionId}");
                log.Debug($"UpdateCloudConnectionBreakdownRules - Update request:" +
                          $"SelectedRegion={request.SelectedRegions}," +
                          $"ResourceGroupWildCard={request.ResourceGroupWildCard}," +
                          $"IncludedRG={request.IncludedRG}," +
                          $"ExcludedRG={request.ExcludedRG}");

                // Permission is checked before the connection lookup, so an unauthorized caller
                // cannot learn whether the ID exists.
                CheckPermissions("47F5C3C9-1F90-4A51-A23A-CFFAA0C518A1");

                var paAzureConnection = FindAzureConnection(request.ConnectionId);
                if (paAzureConnection == null)
                {
                    throw new ArgumentException($"Azure Connection with ConnectionId={request.ConnectionId} wasn't found");
                }

                var collectingRulesSettings = paAzureConnection.AzureConfiguration.CollectingRulesSettings;

                var updatedRegions = collectingRulesSettings.Regions;
                if (request.SelectedRegions != null)
                {
                    // A non-null request list produces a fresh collection, so it replaces the
                    // stored regions rather than adding to them.
                    updatedRegions = new KeyedConfigurationCollection<AzureCollectingRulesRegion>();
                    _ = request.SelectedRegions.ForEach(requestSelectedRegion =>
                    {
                        updatedRegions.GetOrAddElement(requestSelectedRegion);
                    });
                }

                var updatedIncludedRG = collectingRulesSettings.IncludedResourceGroups;
                if (request.IncludedRG != null)
                {
                    // Included resource groups reuse the excluded path element type for their
                    // collection.
                    updatedIncludedRG = new KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath>();
                    _ = request.IncludedRG.ForEach(requestIncludedRG =>
                    {
                        updatedIncludedRG.GetOrAddElement(requestIncludedRG);
                    });
                }

                var updatedExcludedRG = collectingRulesSettings.ExcludedResourceGroups;
                if (request.ExcludedRG != null)
                {
                    updatedExcludedRG = new KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath>();
                    _ = request.ExcludedRG.ForEach(requestExcludedRG =>
                    {
                        updatedExcludedRG.GetOrAddElement(requestExcludedRG);
                    });
                }

                // WildcardFilter falls back to the stored value when the request gives null; the
                // other fields were resolved above.
                var updatedCollectingRulesSettings = new AzureCollectingRulesSettings
                {
                    Regions = updatedRegions,
                    SelectedAllRegions = request.SelectedAllRegions,
                    WildcardFilter = request.ResourceGroupWildCard ?? collectingRulesSettings.WildcardFilter,
                    IncludedResourceGroups = updatedIncludedRG,
                    ExcludedResourceGroups = updatedExcludedRG
                };

                // Whether anything is actually written is decided in SubmitBreakdownRules.
                SubmitBreakdownRules(paAzureConnection, updatedCollectingRulesSettings);
            }
            catch (Exception ex)
            {
                log.Error("Error occured during UpdateCloudConnectionBreakdownRules", ex);
                throw;
            }
        }

        /// <summary>
        /// Clones the stored configuration, puts the new settings on the clone and diffs it with
        /// the original; changes are submitted only when the diff is non-empty.
        /// </summary>
        private void SubmitBreakdownRules(paAzureConnection paAzureConnection, AzureCollectingRulesSettings azureCollectingRulesSettings)
        {
            try
            {
                var submit = treeItemUpdateDispatcher.InitializeUpdate();

                var item = paAzureConnection.AzureConfiguration;
                var previousItem = ConfigManager.CloneElement(item);
                // Despite its name, previousItem holds the proposed state; item stays as the
                // stored state for the comparison.
                previousItem.CollectingRulesSettings = azureCollectingRulesSettings;

                // Check if there is any change & send to service API
                if (!ConfigurationAdapter<cuAzureConnectionTreeItem>.GetElementUpdates(previousItem, item).IsEmpty)
                {
                    // The callback sets the new settings on the item the dispatcher updates, not
                    // on the clone.
                    submit.UpdateItem(item,
                        (updatedItem) =>
                        {
                            updatedItem.CollectingRulesSettings = azureCollectingRulesSettings;
                        });

                    log.Debug($"UpdateCloudConnectionBreakdownRules - SubmitChanges start");
                    // Blocks until the dispatcher finishes; any failure goes to the catch below.
                    treeItemUpdateDispatcher.SubmitChanges(submit).GetAwaiter().GetResult();
                    log.Debug($"UpdateCloudConnectionBreakdownRules - Changes were submitted successfully");
                }
            }
            catch (Exception ex)
            {
                // Logged at Debug and rethrown; the public caller logs the same failure again as
                // an error.
                log.Debug($"UpdateCloudConnectionBreakdownRules SubmitChanges was failed", ex);
                throw;
            }
        }

        /// <summary>
        /// Searches only the direct children of the cloud connection root folder and returns the
        /// first Azure connection whose ConnectionId equals the argument, or null.
        /// </summary>
        private paAzureConnection FindAzureConnection(string connectionId)
        {
            var cloudConnectionRootFolder = repositoryTree.GetCloudConnectionRootFolder();

            // The match uses ordinal string equality, so ID case must match exactly.
            return cloudConnectionRootFolder.GetChildren().OfType<paAzureConnection>()
                                            .FirstOrDefault(connection => connection.AzureConfiguration.ConnectionId == connectionId);
        }

        #region IEucConnectionService implementation

        /// <inheritdoc />
        public async Task<AddHorizonPodResponse> AddHorizonPod(AddHorizonPodRequest request)
        {
            // The method has no await, so it runs synchronously and returns a completed task. The
            // null check comes first because the log lines below dereference request.HorizonPod.
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            log.Debug($"AddHorizonPod - Service discoveryUrl: {request.HorizonPod.ServiceDiscoveryUrl}");
            log.Debug($"AddHorizonPod - Username: {request.HorizonPod.UserName}");
            log.Debug($"AddHorizonPod - SharedCredentialsId: {request.HorizonPod.SharedCredentialsId}");

            // Permission is checked before any storage lookup or password decoding.
            CheckPermissions("279FAFAC-6321-488C-B4CA-1C8DDD4875EA");
            var organizationStorage = GetOrganizationStore();
            if (organizationStorage == null)
            {
                throw new InvalidOperationException(
                    ExceptionConstants.AddHorizonPodFailed
                                      .FormatInvariant(request.HorizonPod.ServiceDiscoveryUrl, "Organization storage not found"),
                    new InvalidOperationException("Failed to find organization storage")
                );
            }

            // Only a null result stops the call here.
            var symantecDecodedPassword = TryDecodePassword(request.HorizonPod.Password);
            if (symantecDecodedPassword == null)
            {
                throw new InvalidOperationException(
                    ExceptionConstants.AddHorizonPodFailed
                                      .FormatInvariant(request.HorizonPod.ServiceDiscoveryUrl, "TryDecodePassword returned null or empty password"),
                    new InvalidOperationException("Password is empty or null")
                );
            }

            var result = new AddHorizonPodResponse();

            // result starts as an empty response and is replaced only when Add returns inside the
            // callback; the method returns whatever result holds afterwards.
            CatchPowerShellExceptions(() =>
            {
                var horizonPodEucConnector = new HorizonPodEucConnector(
                    symantecDecodedPassword,
                    request.HorizonPod,
                    ServiceDiscoveryWebUrlBase, consoleEngine);
                var pod = horizonPodEucConnector.Add(organizationStorage);

                // The pod's FolderGuid is what callers receive as the pairing code.
                result = new AddHorizonPodResponse()
                {
                    PodName = pod.Name,
                    PairingCode = pod.FolderGuid,
                };
                // The audit entry is written only after Add has returned a pod.
                LogConnectionAudit("CREATE", request, pod);

            });

            return result;
        }

        /// <inheritdoc />
        public async Task UpdateHorizonPod(UpdateHorizonPodRequest request)
        {
            // Null-conditional access is needed because this log line runs before the null check.
            log.Debug($"UpdateHorizonPod - Service discoveryUrl: {request?.HorizonPod?.ServiceDiscoveryUrl}");
            CheckPermissions("7F025456-ECB6-4EE5-9FAF-32F05B999C4E", "78a96ee81abe4be2b85e417cbca10857"); //Connections Edit & Update Agent

            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // Missing storage reuses the AddHorizonPodFailed message text.
            var organizationStorage = GetOrganizationStore();
            if (organizationStorage == null)
            {
                throw new InvalidOperationException(
                    ExceptionConstants.AddHorizonPodFailed
                                      .FormatInvariant(request.HorizonPod.ServiceDiscoveryUrl, "Organization storage not found"),
                    new InvalidOperationException("Failed to find organization storage")
                );
            }

            var symantecDecodedPassword = TryDecodePassword(request.HorizonPod.Password);
            if (symantecDecodedPassword == null)
            {
                throw new InvalidOperationException(
                    ExceptionConstants.AddHorizonPodFailed
                                      .FormatInvariant(request.HorizonPod.ServiceDiscoveryUrl, "TryDecodePassword returned null or empty password"),
                    new InvalidOperationException("Password is empty or null")
                );
            }

            CatchPowerShellExceptions(() =>
            {
                var horizonPodEucConnector = new HorizonPodEucConnector(symantecDecodedPassword, request.HorizonPod,
                    ServiceDiscoveryWebUrlBase, consoleEngine);
                // A null pod from Update ends the callback without an audit entry.
                var pod = horizonPodEucConnector.Update(organizationStorage);

                if (pod == null)
                {
                    return;
                }

                LogConnectionAudit("UPDATE", request, pod);


            });
        }

        /// <inheritdoc />
        public async Task RemoveHorizonPod(string id)
        {
            // Capture audit data before deletion
            var podToDelete = GetBroWithId(id);
            // The pod is looked up before removal so its name is still available for the audit; an
            // unknown ID gives "Unknown".
            string podName = podToDelete?.Name ?? "Unknown";

            // Removal needs only the ID, so the connector gets no password, pod data or console
            // engine.
            var horizonPodEucConnector = new HorizonPodEucConnector(null, null, ServiceDiscoveryWebUrlBase);
            CatchPowerShellExceptions(() => horizonPodEucConnector.Remove(id));

            // Log audit entry for pod deletion
            var description = $"VMware Horizon Pod deleted - Pod Name: {podName}, Pod ID: {id}";

            var auditData = new Dictionary<string, string>
            {
                { "Pod_Name", podName },
                { "Pod_ID", id }
            };

            // The audit is written after the removal call returns, using the name captured before
            // deletion.
            PerformAuditLogging("EUC", id, "Connection", "DELETE", description, auditData);
        }

        /// <summary>
        /// Gets folder
        /// </summary>
        /// <param name="id">Folder id</param>
        /// <returns/>
        private paXDContainer FindXenDesktopContainer(string id)
        {
            // A missing XenDesktop root folder yields null rather than an exception.
            var xenDesktopRootFolder = repositoryTree.GetXenDesktopRootFolder();

            if (xenDesktopRootFolder == null)
            {
                return null;
            }

            // Only direct children are searched, and the first container whose FolderGuid equals
            // the ID wins.
            return xenDesktopRootFolder
                .GetChildren()
                .OfType<paXDContainer>()
                .FirstOrDefault(pod => pod.FolderGuid == id);
        }

        /// <summary>
        /// Gets the citrix site DA (connection)
        /// </summary>
        /// <param name="id">Connection id</param>
        /// <returns></returns>
        private paXDSiteConnection FindXenDesktopSiteConnection(string id)
        {
            // Returns the first site connection whose FolderGuid matches, or null when none does.
            return GetXenDesktopSiteConnections2().FirstOrDefault(xdsiteConnection => xdsiteConnection.FolderGuid == id);
        }
        #endregion
    }
}
