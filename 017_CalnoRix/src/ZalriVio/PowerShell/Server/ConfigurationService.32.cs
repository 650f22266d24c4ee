/*
 * Updates a stored cluster site and replaces one action of an incident trigger. Both methods find
 * the target by ID and throw ArgumentException when it is absent. They then merge the request over
 * the stored values, where a null or blank field keeps the current value, validate the merged
 * result, and persist it. In the trigger method the replacement action keeps the old action's ID,
 * and the whole action list is saved back with the trigger.
 */
using ZalriVio.ConfigurationModels.Models.Organization;
using PoSHClient.Contract;
using CalnoRix.ZalriVio.Client.Triggers.Incidents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.EucConnections;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.TriggerActions;
using ZalriVio.ConfigurationModels.Models.TriggerTemplates;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Server.Contract.BuiltInCloudSync;
using ZalriVio.PowerShell.Server.Contract.DiscoverVirtualInfrastructure;
using InstancesEnum;
using log4net;
using PoSH = ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.ConfigurationModels.Models.ExportRules;
using PoshContract = ZalriVio.PowerShell.Common.Contract;
using paCommon.Core;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using static CalnoRix.ZalriVio.Client.AlertsFactory;
using CalnoRix.Common.Logging;
using CalnoRix.UMPrivateCloud.Lib;
using CalnoRix.Configuration.ConfigComponents;
using CalnoRix.Configuration.Models.BuiltInSync;
using CalnoRix.Configuration.Models;
using ZalriVio.ConfigurationModels.Models.gRPC;
using CalnoRix.Common.Extensions;
using static ZalriVio.ConfigurationModels.Models.gRPC.GRPCSettingsModel;
using paClient.Contract.v1.Organization.Settings.gRPC;
using CalnoRix.Configuration.Models.Discovery.VirtualInfrastructure;
using CalnoRix.Configuration.Models.Discovery;
using static CalnoRixConstants.CalnoRixConstants;
using CalnoRix.ZalriVio.Store;
using ZalriVio.ConfigurationModels.Models.Discovery.VirtualInfrastructure.GPUMonitoring;
using PoshContract2 = ZalriVio.PowerShell.Common.Contract;
using CalnoRix.ZalriVio.Store.Models;
using FolderTreeSync;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<PowerShell.Configuration.IConfigurationService>, ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService, ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, PowerShell.Configuration.IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        #region sites
        #region Managment

        public async Task<PoshContract.Sites.UpdateSiteResponse> UpdateSite(PoshContract.Sites.UpdateSiteRequest updateSiteRequest)
        {
            var site = clusterSitesComponent.ClusterSites.FirstOrDefault(s => s.SiteId == updateSiteRequest.SiteId);
            // No site matches the requested ID, so the update stops before any merge or
            // validation.
            if (site == null)
            {
                throw new ArgumentException("Site with '" + updateSiteRequest.SiteId + "' ID wasn't found");
            }

            // SiteId won't be updated

            var siteToUpdate = new ClusterSiteModel(
                site.SiteId,
                string.IsNullOrWhiteSpace(updateSiteRequest.SiteName) ? site.SiteName : updateSiteRequest.SiteName.Trim(),
                updateSiteRequest.Description ?? site.SiteDescription,
                updateSiteRequest.IsGlobal ?? site.IsGlobal);

            // it's not allowed to change the name of the default site
            if (string.Equals(site.SiteId, "1827B8ED-1333-4798-AEC2-054F05EB1A98", StringComparison.OrdinalIgnoreCase) &&
                !string.Equals(siteToUpdate.SiteName, site.SiteName, StringComparison.OrdinalIgnoreCase))
            {
                // The name comparison ignores case, so the protected site can be renamed from
                // "Default" to "DEFAULT" but not to "Main". A blank name passes because the merge
                // already kept the stored name.
                throw new ArgumentException("Changing name of '" + site.SiteName + "' site is not allowed");
            }

            // The merged model follows these rules: a blank name keeps the stored one, and any
            // other name is trimmed (" East " becomes "East"). A null Description keeps the old
            // text, but an empty string replaces it. A null IsGlobal keeps the stored flag. All
            // checks run on this merged model before UpdateSite, so a check that throws leaves the
            // stored site unchanged.
            ValidateSiteNameUnique(siteToUpdate);
            // Only an explicit true is passed here; a null or false IsGlobal both pass false, even
            // when the stored site is already global.
            ValidateGlobalSiteMode(updateSiteRequest.IsGlobal == true);

            await clusterSitesComponent.UpdateSite(siteToUpdate, false, false).ConfigureAwait(false);

            // Only the ID and the merged name are returned; the description and global flag are
            // not echoed back.
            return new PoshContract.Sites.UpdateSiteResponse
            {
                SiteId = siteToUpdate.SiteId,
                SiteName = siteToUpdate.SiteName,
            };
        }

        #endregion

        #endregion
        /// <summary>
        /// Replaces one action of an incident trigger with a merged copy that keeps the same action
        /// ID, then saves the trigger with its full action list.
        /// </summary>
        public async Task UpdateIncidentTriggerAction(Guid triggerId, Guid actionId, UpdateTriggerActionRequest updateRequest)
        {
            EnsurePublicConfigLoaded();

            // The config load and the permission check both run before the trigger is looked up,
            // so a caller without permission gets no signal about whether the ID exists.
            CheckConfigureIncidentTriggersPermission();

            // The incident collection is keyed by string, so the Guid is converted before the
            // lookup.
            if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var alertConfigElement))
            {
                throw new ArgumentException($"Could not find the requested trigger with {triggerId} ID");
            }
            log.Debug($"UpdateIncidentTriggerAction: Trigger with {triggerId} ID was found");

            // The stored config element is converted to the core model, and the action is searched
            // for there by TriggerActionId.
            var alert = alertConfigElement.ConfigElement.ToCoreModel();
            var action = alert.Actions.FirstOrDefault(t => t.TriggerActionId == actionId);
            if (action == null)
            {
                throw new ArgumentException($"Could not find the requested trigger action with {actionId} ID");
            }
            log.Debug($"UpdateIncidentTriggerAction: Trigger action with {actionId} ID was found");

            // The action is mapped to the contract shape so that its fields line up with the
            // update request for the merge below.
            var actionToReplace = TriggerMapper.ToTriggerActionContract(action);

            // TriggerActionType is always copied from the existing action, so an update can never
            // change the kind of action. A blank TemplateId keeps the current template.
            var addTriggerActionRequest = new AddTriggerActionRequest
            {
                TemplateId = string.IsNullOrWhiteSpace(updateRequest.TemplateId) ? actionToReplace.TemplateId : updateRequest.TemplateId,
                ResendBehavior = updateRequest.ResendBehavior ?? actionToReplace.ResendBehavior,
                TriggerActionType = actionToReplace.TriggerActionType,
                AddObjectNameToSubject = updateRequest.AddObjectNameToSubject ?? actionToReplace.AddObjectNameToSubject,
                AddTriggerNameToSubject = updateRequest.AddTriggerNameToSubject ?? actionToReplace.AddTriggerNameToSubject,
                CloudEmail = updateRequest.CloudEmail ?? actionToReplace.CloudEmail,
                DumpToDisk = updateRequest.DumpToDisk ?? actionToReplace.DumpToDisk,
                SmtpEmail = updateRequest.SmtpEmail ?? actionToReplace.SmtpEmail,
                WebHook = updateRequest.WebHook ?? actionToReplace.WebHook
            };
            // A supplied RecordEventLog replaces the old settings whole. Otherwise only EventType
            // is carried over from the existing action.
            if (updateRequest.RecordEventLog != null)
            {
                addTriggerActionRequest.RecordEventLog = updateRequest.RecordEventLog;
            }
            else if (actionToReplace.RecordEventLog != null)
            {
                addTriggerActionRequest.RecordEventLog = new RecordEventLogTriggerActionSettingsRequest
                {
                    EventType = actionToReplace.RecordEventLog.EventType
                };
            }

            // A supplied ScriptAction replaces the old settings whole. Otherwise the existing
            // action's ActionId is converted to a Guid and carried over together with SendOutPut.
            if (updateRequest.ScriptAction != null)
            {
                addTriggerActionRequest.ScriptAction = updateRequest.ScriptAction;
            }
            else if (actionToReplace.ScriptAction != null)
            {
                addTriggerActionRequest.ScriptAction = new ScriptActionTriggerActionSettingsRequest
                {
                    ActionId = new Guid(actionToReplace.ScriptAction.ActionId),
                    SendOutPut = actionToReplace.ScriptAction.SendOutPut
                };
            }

            // The record type comes from the trigger's schedule settings and is null when the
            // trigger has none. Passing the old TriggerActionId keeps the action's identity
            // unchanged.
            var newActionModel = BuildTriggerActionModel(addTriggerActionRequest, alertConfigElement.TriggerType, alertConfigElement.ConfigElement.TriggerScheduleSettings?.TriggerRecordTypeEnum, actionToReplace.TriggerActionId);
            // Only the new action is validated, against the trigger's type; the other actions are
            // saved as they are.
            ValidateTriggerActions(new List<TriggerActionModel> { newActionModel }, alert.TriggerType, consoleEngine);

            // The old action is removed and the replacement is appended, so the updated action
            // moves to the end of the list.
            var actionsWithoutReplacedAction = alert.Actions.Where(t => t.TriggerActionId != actionId).ToList();
            actionsWithoutReplacedAction.Add(newActionModel);

            await SaveIncidentTrigger(alert, actionsWithoutReplacedAction).ConfigureAwait(false);
        }
    }
}
