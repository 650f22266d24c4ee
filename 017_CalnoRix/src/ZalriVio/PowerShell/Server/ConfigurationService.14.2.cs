/*
 * Serves PowerShell requests that add sites, Horizon pods, custom incident triggers and trigger
 * actions, and that save access-control and role metadata. Each add method follows the same order:
 * validate the input, build a configuration model, and only then hand it to the repository,
 * backend or trigger service, so a failed check leaves nothing stored. The two metadata saves
 * subscribe to a server event before they submit, then wait a bounded time for the confirmation
 * that matches their own policy or role.
 */
using ZalriVio.Auditing;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.Core.Shared.Interfaces;
using log4net;
using paClient.Core;
using paCommon.Core;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.Roles;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.ExtensionPoints.Database;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.ProvideCredentials;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Licens;
using CalnoRix.Logger;
using SplunkReporter;
using System;
using CalnoRix.ZalriVio.Client.Records.Sites;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using WebSocketApi;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.Roles;
using ZalriVio.Core.Shared.Models;
using ZalriVio.ConfigurationModels.Models.XenDesktopSites;
using ZalriVio.UM.ShadowAccounts.Client;
using HorizonCommon.HorizonObjects;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.Configuration.Contracts;
using ZalriVio.PowerShell.Common.Exception;
using ZalriVio.Core.Shared.DependencyInjection;
using AuditRecord = ZalriVio.PowerShell.Common.Contract.Auditing.AuditRecord;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.ConfigurationModels.Models.Folders;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using ZalriVio.PowerShell.Configuration;
using IConfigurationService = ZalriVio.PowerShell.Configuration.IConfigurationService;
using ZalriVio.PowerShell.Common.Contract.EucConnection.HorizonPod;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
    {
        /// <summary>
        /// Generates a fresh GUID as the site id and trims the name. The response echoes the
        /// trimmed name, not the raw request value.
        /// </summary>
        public async Task<AddSiteResponse> AddSite(AddSiteRequest request)
        {
            var siteId = Guid.NewGuid();
            var newSiteModel = new ClusterSiteModel(
                siteId.ToString(),
                request.SiteName.Trim(),
                request.Description,
                request.IsGlobal);

            // Both checks run before the repository call, so a rejected name or a disallowed
            // global flag throws without writing anything.
            ValidateNewSite(newSiteModel);
            ValidateGlobalSiteAllowed(newSiteModel.IsGlobal);

            // Both skip flags are false, so this write records a changelog entry and goes through
            // permission validation.
            await RepositoryService.AddSite(newSiteModel, skipChangelogCreation: false, skipPermissionsValidation: false);

            return new AddSiteResponse { SiteId = newSiteModel.SiteId, SiteName = newSiteModel.SiteName };
        }

        /// <summary>
        /// Resolves the Horizon environment by id and rejects a pod name that already exists among
        /// its children. It then resolves the site and keychain entry, validates the connection and
        /// reads the pod list from the environment's URL. Only then does it build the pod record
        /// and submit it in one change set.
        /// </summary>
        public async Task<AddHorizonPodResponse> AddHorizonPod(AddHorizonPodRequest request)
        {
            ValidateHorizonPodPrerequisites();
            var horizonEnvironment = GetHorizonEnvironmentByGuid(request.Id);
            if (horizonEnvironment == null) { throw new ArgumentException($"Horizon environment with {request.Id} ID wasn't found"); }
            if (horizonEnvironment.Children.ContainsKey(request.PodName)) { throw new ArgumentException($"Pod with '{request.PodName}' name already exists"); }
            // A null or empty SiteName selects a fixed site id. Otherwise the first cluster site
            // whose name matches exactly (case-sensitive) is used, and if none matches, siteId is
            // null and goes on to validation.
            var siteId = string.IsNullOrEmpty(request.SiteName) ? "1827B8ED-1333-4798-AEC2-054F05EB1A98" : RepositoryService.ClusterSites.FirstOrDefault(x => x.SiteName == request.SiteName)?.SiteId;
            // Matches keychain items by comparing each key's string form with request.KnownChain;
            // only the first match is used.
            var knownChain = from i in KeyChainService.GetAllItems(false)
                             where i.GetKey().ToString() == request.KnownChain
                             select i;
            var keyChainItem = knownChain.FirstOrDefault();
            // All validation messages are joined with spaces into one exception, so the caller
            // sees every problem at once.
            var errors = GetHorizonConnectionValidationError(keyChainItem, siteId, true, null, null);
            if (errors.Any())
            {
                throw new ArgumentException(string.Join(" ", errors));
            }

            // The URL comes from the environment's first child, cast to paXDSiteConnection.
            // First() throws InvalidOperationException if the environment has no children.
            var horizonConnecionItem = ((paXDSiteConnection)horizonEnvironment.GetChildren().First()).XDConfiguration;
            // Starts empty and is passed to GetHorizonPodList, then assigned to
            // connection.ConnectVia, so whatever the lookup puts into it is what gets saved.
            var connectVia = new KeyedConfigurationCollection<HypervisorConnectViaSettings>();
            var connection = new cuXDSiteConnectionItem()
            {
                ParentGuid = "3D7D036F-E57D-4184-9AAE-F2E1D623381E",
                FolderType = XDFolderTypes.FOLDER_XDAM_HORIZON_ENV,
                eXDFolderTypes = ExtensionTypes.XenDesktop,
                sName = horizonEnvironment.sName,
                Url = horizonConnecionItem.Url,
                LastChangeSet = DateTime.UtcNow.Ticks,
                KeyChainId = keyChainItem.GetKey()
            };
            // Data collector names are optional. The null-conditional on PodList plus the check
            // below turn a missing list or an unmatched DisplayName into the same "wasn't found"
            // error.
            var horizonPodList = GetHorizonPodList(request.DataCollectorNames?.ToArray(), connectVia, horizonConnecionItem.Url, connection, keyChainItem, null).PodList;
            var pod = horizonPodList?.FirstOrDefault(x => x.DisplayName == request.PodName);
            if (pod == null) { throw new ArgumentException($"Pod with '{request.PodName}' name wasn't found in Horizon connection"); }
            // The change set is opened only after the pod is found, so the earlier lookup failures
            // leave no pending update. Site and account are filled in here, after the lookup.
            var changeSet = BackendService.InitializeUpdate();
            connection.ConnectVia = connectVia;
            connection.SiteId = siteId;
            connection.AccountName = keyChainItem.GetAccount();
            // The record is parented to the environment's ObjectGuid and carries the optional
            // failover list, which is validated before anything is added to the change set.
            var podItem = CreateHorizonRecord(pod, connection, horizonEnvironment.ObjectGuid, request.FailoverList?.ToArray(), keyChainItem.GetKey());
            ValidateFailOverList(podItem.GetFailOverList());
            OperationalConfigurationService.AddNewConnection(changeSet, horizonEnvironment.TreeItemConfiguration, podItem);
            // The returned PodId is the new record's ObjectGuid, not the pod id reported by
            // Horizon.
            await BackendService.SubmitChanges(changeSet, false, null, false);
            return new AddHorizonPodResponse { PodId = podItem.ObjectGuid };
        }


        /// <summary>
        /// Checks licence, tree item and name, then derives the trigger type, scope, exclusions,
        /// filter and actions from the request. It builds an IncidentTriggerModel, validates it,
        /// and creates it through TriggerService.
        /// </summary>
        public async Task<AddIncidentTriggerResponse> AddCustomTrigger(AddIncidentTriggerRequest request)
        {
            ValidateServiceLicense();
            ValidateRequestTreeItemIsExist();
            ValidateTriggerName(request.TriggerName);

            var triggerType = GetTriggerTypeFromRequest(request);

            var triggerScope = new List<TriggerScopeFolderModel>();
            // With no included folders, the scope falls back to a single entry built from
            // Guid.Empty with null remaining fields.
            if (request.Scope?.IncludedFolders?.Any() == true)
            {
                triggerScope = request.Scope.IncludedFolders.Select(CreateTrigerScopeFolderModelFromGuidString).ToList();
            }
            else
            {
                var guid = Guid.Empty;
                triggerScope.Add(new TriggerScopeFolderModel(guid.ToString(), null, null));
            }

            // A missing Scope or ExcludedFolders list yields an empty exception list rather than
            // null.
            var triggerExceptions = request.Scope?.ExcludedFolders?.Select(CreateTrigerScopeFolderModelFromGuidString).ToList() ?? new List<TriggerScopeFolderModel>();

            var filterEx = GetTriggerFilterEx(request);

            // The record type is passed only for schedule triggers; without schedule settings it
            // is null.
            var actions = CreateTriggerActions(request.Actions, triggerType, request.TriggerScheduleSettings?.TriggerRecordType.ToEntityType());

            var isAdvancedTriggerRequest = request.TriggerType == ZalriVio.PowerShell.Common.Contract.Triggers.IncidentTriggerType.Advanced;
            var isScheduleTriggerRequest = request.TriggerType == ZalriVio.PowerShell.Common.Contract.Triggers.IncidentTriggerType.Schedule;

            // && binds tighter than ||. For example, a Schedule trigger with record type Endpoint
            // gives true, while an Advanced trigger with no settings gives false.
            var isStressFilterEnabled =
                isAdvancedTriggerRequest && request.AdvancedTriggerSettings?.TriggerStressRecordType == ZalriVio.PowerShell.Common.Contract.Triggers.IncidentTriggerRecordType.Endpoint ||
                isScheduleTriggerRequest && request.TriggerScheduleSettings?.TriggerRecordType == ZalriVio.PowerShell.Common.Contract.Triggers.IncidentTriggerRecordType.Endpoint;

            var filter = filterEx.BuildFilter(request.FilterNodes);

            // A request description wins. Otherwise one is generated from the type, the built
            // filter and the action types.
            var description = request.Description ?? IncidentTrigger.BuildDescription(triggerType, filter, actions.Select(a => a.TriggerActionType), isAdvancedTriggerRequest, isScheduleTriggerRequest, isStressFilterEnabled);

            var triggerId = Guid.NewGuid().ToString();

            // Each type-specific settings object is converted only when the request's TriggerType
            // matches; all others are passed as null. MinTimeBetweenIncidents falls back to
            // DefaultMinTimeBetweenIncidents.
            var trigger = new IncidentTriggerModel(triggerId,
                request.TriggerName,
                triggerType,
                request.TriggerType == ZalriVio.PowerShell.Common.Contract.Triggers.IncidentTriggerType.ComputerDown ? request.ComputerDownProperties.ToCoreModel() : null,
                request.TriggerType == ZalriVio.PowerShell.Common.Contract.Triggers.IncidentTriggerType.SessionStateChanged ? request.SessionStateChangedProperties.ToCoreModel() : null,
                request.TriggerType == ZalriVio.PowerShell.Common.Contract.Triggers.IncidentTriggerType.TriggerStressRecordProperties ? request.TriggerStressRecordSettings.ToCoreModel() : null,
                isAdvancedTriggerRequest ? request.AdvancedTriggerSettings.ToCoreModel(filterEx) : null,
                isScheduleTriggerRequest ? request.TriggerScheduleSettings.ToCoreModel() : null,
                triggerScope,
                triggerExceptions,
                filterEx,
                DateTime.UtcNow,
                DateTime.UtcNow,
                description,
                filter,
                true,
                actions,
                request.MinTimeBetweenIncidents ?? DefaultMinTimeBetweenIncidents,
                request.IncidentScheduleId,
                false);

            // Validation runs on the finished model, so nothing is created if it throws.
            ValidateTriggerModel(trigger);

            await TriggerService.CreateTrigger(trigger);

            return new AddIncidentTriggerResponse { TriggerId = trigger.TriggerId };
        }

        /// <summary>
        /// Finds the trigger by its string id in the current triggers collection and converts its
        /// stored configuration to a core model. It builds the new action from the stored type and
        /// schedule record type. Only the new action is validated; it is appended to the existing
        /// actions and the full list is written back.
        /// </summary>
        public async Task AddIncidentTriggerAction(Guid triggerId, AddTriggerActionRequest request)
        {
            ValidateServiceLicense();
            ValidateRequestTreeItemIsExist();
            var triggerInfo = AlertsFactory.Current.triggersCollection;
            if (!triggerInfo.TryGetIncidentById(triggerId.ToString(), out var origTrigger))
            {
                throw new ArgumentException($"Could not find the requested trigger with {triggerId} ID");
            }
            Logger.Debug($"AddIncidentTriggerAction: Trigger with {triggerId} ID was found");

            var incidentTrigger = origTrigger.ConfigElement.ToCoreModel();
            var triggerAction = CreateTriggerAction(request, origTrigger.TriggerType, origTrigger.ConfigElement.TriggerScheduleSettings?.TriggerRecordTypeEnum);

            ValidateTriggerActions(new List<TriggerActionModel> { triggerAction }, incidentTrigger.TriggerType, ConfigurationClient);

            var triggerActionList = incidentTrigger.Actions.ToList();
            triggerActionList.Add(triggerAction);
            await UpdateTrigger(incidentTrigger, triggerActionList);
        }

        /// <summary>
        /// Does nothing when the ACL has no update. Otherwise it submits the ACL and waits up to
        /// _securityPolicyTimeout for a SecurityPoliciesUpdated event carrying the same PolicyID.
        /// </summary>
        public async Task SaveServerMetaData(ZalriVioAccessControl acl)
        {
            if (acl.HasUpdate)
            {
                var tcs = new TaskCompletionSource<SecurityPoliciesUpdatedEventArgs>();

                EventHandler<SecurityPoliciesUpdatedEventArgs> handler = (s, a) =>
                {
                    if (a.SecurityPolicyID == acl.PolicyID)
                    {
                        tcs.SetResult(a);
                    }
                };

                // The handler is attached before submitting, so a confirmation raised while
                // SubmitChanges runs is not missed.
                SecurityPoliciesUpdated += handler;

                try
                {
                    await SubmitChanges(acl, true);

                    var delayTask = Task.Delay(_securityPolicyTimeout);
                    var resultTask = await Task.WhenAny(tcs.Task, delayTask);

                    // A timeout throws even though the changes were already submitted; only the
                    // confirmation is missing.
                    if (resultTask != tcs.Task)
                    {
                        throw new TimeoutException("Operation timedout waiting for a server side confirmation");
                    }
                }
                finally
                {
                    // Unsubscribing in finally runs on success, timeout and submit failure alike.
                    SecurityPoliciesUpdated -= handler;
                }
            }
        }

        /// <summary>
        /// Same pattern as the ACL overload, but it calls SubmitChanges(role, null) and matches the
        /// event's RoleId against the role's RoleID.
        /// </summary>
        public async Task SaveServerMetaData(paRole role)
        {
            if (role.HasUpdate)
            {
                var tcs = new TaskCompletionSource<SecurityRolesUpdatedEventArgs>();

                EventHandler<SecurityRolesUpdatedEventArgs> handler = (s, a) =>
                {
                    if (a.RoleId == role.RoleID)
                    {
                        tcs.SetResult(a);
                    }
                };

                SecurityRolesUpdated += handler;

                try
                {
                    await SubmitChanges(role, null);

                    var delayTask = Task.Delay(_securityPolicyTimeout);
                    var resultTask = await Task.WhenAny(tcs.Task, delayTask);

                    if (resultTask != tcs.Task)
                    {
                        throw new TimeoutException("Operation timedout waiting for a server side confirmation");
                    }
                }
                finally
                {
                    // The handler is always detached, so later role updates do not reach this
                    // completed request.
                    SecurityRolesUpdated -= handler;
                }
            }
        }
    }
}
