/*
 * Implements part of the configuration service that remote PowerShell callers use. It creates and
 * deletes incident trigger schedules, removes ObviNex, Citrix VAD and Horizon pod connection
 * records, removes triggers and single trigger actions, removes cluster sites, and changes the
 * Azure collecting rules mode in organization settings. Each operation runs all of its checks
 * before the one awaited store call, and it throws with a readable message on the first check that
 * fails, so a rejected request changes nothing. The methods share the triggerRepository,
 * repositoryTree, clusterSitesComponent and AlertsFactory.Current trigger collection.
 */
using ZalriVio.Common;
using ZalriVio.Common.Enums;
using ZalriVio.Common.WebSocket;
using ZalriVio.Communications.Contract.Configuration;
using ZalriVio.Communications.Contract.Enums;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.ConfigurationModels.Models.Triggers.TriggerProperties;
using ZalriVio.ConfigurationModels.Models.Triggers.TriggerProperties.IncidentProperties;
using ZalriVio.Console.Checks;
using ZalriVio.ControlPanel.UI;
using ZalriVio.ControlPanel.UI.TriggerEditor;
using ZalriVio.CoreModel;
using ZalriVio.Managed;
using ZalriVio.PowerShell.Common.Contract.Configuration;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using ZalriVio.PowerShell.Common.Contract.Troubleshooting;
using ZalriVio.PowerShell.Common.Contract.Troubleshooting.Data;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.ServiceDiscovery.Common;
using ZalriVio.ServiceDiscovery.DataModels;
using ZalriVio.SmartAccess.Survey.Client;
using ZalriVio.TriggersEngine.Check;
using ZalriVio.TriggersEngine.Conditions;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using paCommon.Core;
using paCommon.Core.CbcoExtensions;
using ProtosMessages;
using SmartAccess.Collector;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.GUI;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.ObviNex;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.OrganizationSettingsModels;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.MasterService.CheckManager;
using CalnoRix.ZalriVio.MasterService.CheckManager.Schedulers.CheckScheduler.AlertMessageFormating.Handlers;
using CalnoRix.ZalriVio.Remoting;
using CalnoRix.ZalriVio.Remoting.DataRecords;
using CalnoRix.ZalriVio.Remoting.Session.Resource;
using CalnoRix.ZalriVio.SecurityManagement.Core.Rbac;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.DataProviders;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Runtime.Caching;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
    {
        /// <summary>
        /// Creates a custom incident schedule from a name and a set of week days, persists it, and
        /// returns it mapped to the proxy contract type.
        /// </summary>
        public async Task<CreateTriggerScheduleResponse> CreateScheduleAsync(CreateTriggerScheduleRequest request)
        {
            ThrowIfFrameworkIsNotInitialized();
            checkIfsBuiltInTriggerScheduleAlreadyExists(request.Name);

            // Finds the days that appear more than once. For example, week days [Mon, Tue, Mon]
            // give one group Mon with count 2, so the list is [Mon] and the request is rejected;
            // sorting keeps the message order stable.
            var weekDaysGroups = request.WeekDays
                .GroupBy(w => w.Day)
                .Where(g => g.Count() > 1)
                .Select(g => g.Key)
                .OrderBy(d => d)
                .ToList();
            if (weekDaysGroups.Any())
            {
                throw new InvalidOperationException($"Schedule should not contain duplicated week days. Detected duplicate(s): {string.Join(", ", weekDaysGroups)}");
            }

            var trigger = new IncidentSchedule
            {
                FriendlyName = request.Name
            };

            // The week days are applied to the schedule object before it is stored, so the
            // repository receives the full schedule.
            AddSchedule(trigger, request.WeekDays);

            await triggerRepository.CreateTriggerSchedule(trigger);

            // The response is mapped from the same schedule object after the repository call has
            // finished.
            return new CreateTriggerScheduleResponse
            {
                Schedule = ProxyClassesMapper.Instance.Map(trigger)

            };
        }
        /// <summary>
        /// Deletes a custom schedule only when it is not built-in, exists, and is not referenced by
        /// any trigger.
        /// </summary>
        public async Task<DeleteTriggerScheduleResponse> DeleteScheduleAsync(DeleteTriggerScheduleRequest request)
        {
            ThrowIfFrameworkIsNotInitialized();

            // The built-in lookup comes first, so a built-in id gets the "could not be deleted"
            // message rather than the "does not exist" one from the custom lookup.
            if (TryGetBuiltInScheduleById(request.Id, out IncidentSchedule builtInSchedule))
            {
                throw new InvalidOperationException($"Built-in schedule '{builtInSchedule.FriendlyName}' could not be deleted");
            }

            if (!TryGetCustomScheduleById(request.Id, out IncidentSchedule customSchedule))
            {
                throw new InvalidOperationException($"Custom schedule with id '{request.Id}' does not exist");
            }

            // Deletion is refused while any trigger still uses the schedule; the error lists each
            // referencing trigger name on its own tab-indented line after a count header.
            var scheduledTriggerNames = triggerRepository.GetTriggerNamesUsingSchedule(request.Id);
            if (scheduledTriggerNames.Any())
            {
                var errorMessageBuilder = new StringBuilder();
                errorMessageBuilder.AppendLine($"Trigger schedule '{customSchedule.FriendlyName}' is used in {scheduledTriggerNames.Count} trigger(s):");
                errorMessageBuilder.AppendLine();
                foreach (var triggerName in scheduledTriggerNames)
                {
                    errorMessageBuilder.AppendLine($"\t{triggerName}");
                }
                throw new InvalidOperationException(errorMessageBuilder.ToString());
            }

            // The response is built from the looked-up custom schedule, not from the request, so
            // it carries the stored name.
            await triggerRepository.DeleteTriggerSchedule(customSchedule.ID);

            return new DeleteTriggerScheduleResponse
            {
                Id = customSchedule.ID,
                Name = customSchedule.FriendlyName
            };
        }
        public async Task RemoveObviNexConnectionAsync(string id)
        {
            ThrowIfRepositoryIsNotInitialized();

            // The match is an ordinal string comparison against Guid.ToString("D"), which is
            // lowercase and hyphenated with no braces. An id given in uppercase or wrapped in
            // braces will not be found.
            var connection = GetObviNexConnectionsList().FirstOrDefault(x => x.oGuid.ToString("D") == id);
            if (connection == null)
            {
                throw new ArgumentException($"ObviNex connection with '{id}' ID wasn't found");
            }

            // The record is removed through the repository tree as a one-element list, with
            // ComputersView as the update source.
            await repositoryTree.Remove(new List<paRepositoryRecord> { connection }, TreeUpdateSource.ComputersView, true);
        }
        public async Task RemoveCitrixVadConnectionAsync(string id)
        {
            ThrowIfRepositoryIsNotInitialized();

            // This uses the same lowercase "D"-format matching rule as the ObviNex removal,
            // applied to the site connection list.
            var connection = GetSiteConnections().FirstOrDefault(x => x.oGuid.ToString("D") == id);
            if (connection == null)
            {
                throw new ArgumentException($"Citrix VAD connection with '{id}' ID wasn't found");
            }

            await repositoryTree.Remove(new List<paRepositoryRecord> { connection }, TreeUpdateSource.ComputersView, true);
        }
        public async Task RemoveHorizonPodAsync(string id)
        {
            ThrowIfRepositoryIsNotInitialized();

            // The Horizon pod lookup is delegated to a helper. A null result is treated as not
            // found.
            var horizonViewPod = GetHorizonPodConnectionById(id);
            if (horizonViewPod == null)
            {
                throw new ArgumentException($"Horizon POD with '{id}' ID wasn't found");
            }

            await repositoryTree.Remove(new List<paRepositoryRecord> { horizonViewPod }, TreeUpdateSource.ComputersView, true);
        }
        public async Task<RemoveIncidentTriggerResponse> RemoveTriggerAsync(long id)
        {
            EnsureFrameworkIsInitialized();
            ThrowIfFrameworkIsNotInitialized();
            // The trigger collection is keyed by string, so the numeric id is converted to text
            // for the lookup.
            if (AlertsFactory.Current.triggersCollection.TryGetIncidentById(id.ToString(), out var incidentTrigger) == false)
            {
                throw new ArgumentException($"Could not find the requested trigger with {id} ID");
            }
            var triggerToRemove = incidentTrigger.ConfigElement.ToCoreModel();
            // Triggers flagged IsCommon are refused before any repository call.
            if (triggerToRemove.IsCommon)
            {
                throw new ArgumentException("Community trigger cannot be removed");
            }

            await triggerRepository.DeleteTrigger(triggerToRemove);

            return new RemoveIncidentTriggerResponse
            {
                Id = triggerToRemove.TriggerId,
                Name = triggerToRemove.TriggerName
            };
        }
        /// <summary>
        /// Removes one action from a trigger by rewriting the trigger with the remaining actions,
        /// rather than by deleting the action on its own.
        /// </summary>
        public async Task<RemoveIncidentTriggerActionResponse> RemoveTriggerActionAsync(long triggerId, long triggerActionId)
        {
            EnsureFrameworkIsInitialized();
            ThrowIfFrameworkIsNotInitialized();

            if (AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var incidentTrigger) == false)
            {
                throw new ArgumentException($"Could not find the requested trigger with {triggerId} ID");
            }
            var trigger = incidentTrigger.ConfigElement.ToCoreModel();
            // The action is looked up first, so an unknown action id is rejected before anything
            // is written; a null Actions list also ends up here as not found.
            var triggerAction = trigger.Actions?.FirstOrDefault(a => a.TriggerActionId == triggerActionId);
            if (triggerAction == null)
            {
                throw new ArgumentException($"Could not find the requested trigger action with {triggerActionId} ID");
            }
            // All actions with the matching id are dropped. For example, actions with ids [5, 7,
            // 5] and triggerActionId 5 leave [7]. The ?? fallback yields an empty list when
            // Actions is null.
            var actionsList = trigger.Actions?.Where(a => a.TriggerActionId != triggerActionId).ToList() ?? new List<TriggerActionModel>();
            await InternalUpdateAsync(trigger, actionsList);
            return new RemoveIncidentTriggerActionResponse
            {
                TriggerName = trigger.TriggerName,
                TriggerId = trigger.TriggerId,
                ActionId = triggerAction.TriggerActionId,
                ActionFriendlyName = triggerAction.FriendlyName
            };
        }
        /// <summary>
        /// Removes a cluster site after rejecting a fixed reserved site id, global sites, the last
        /// remaining site, and sites that still hold monitors or data sources.
        /// </summary>
        public async Task RemoveSiteAsync(string id)
        {
            var site = clusterSitesComponent.ClusterSites.FirstOrDefault(x => x.SiteId == id);
            if (site == null)
            {
                throw new ArgumentException($"Site with '{id}' ID wasn't found");
            }

            // The reserved id is compared case-insensitively, so any letter casing of it is
            // refused.
            if (string.Equals(id, "1827B8ED-1333-4798-AEC2-054F05EB1A98", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException($"Removing '{site.SiteName}' site with '{site.SiteId}' ID is not allowed");
            }
            if (site.IsGlobal)
            {
                throw new ArgumentException($"Removing global site is not allowed");
            }
            // The site is known to exist here, so All is true only when every listed site has this
            // id. For example, a single-site list containing just this site throws.
            if (clusterSitesComponent.ClusterSites.All(s => s.SiteId == id))
            {
                throw new ArgumentException($"At least one site must remain");
            }

            // Monitors are matched by an exact, case-sensitive SiteID comparison. The error names
            // each monitor by its NetBios value.
            var monitorsInSite = MonitorsRepository.Model.Where(m => m.SiteID == id).ToList();
            if (monitorsInSite.Any())
            {
                var errorMessageBuilder = new StringBuilder();
                errorMessageBuilder.AppendLine($"'{site.SiteName}' site cannot be deleted due to it has {monitorsInSite.Count} monitors(s):");
                errorMessageBuilder.AppendLine();
                foreach (var monitor in monitorsInSite)
                {
                    errorMessageBuilder.AppendLine($"\t{monitor.NetBios}");
                }
                throw new ArgumentException(errorMessageBuilder.ToString());
            }

            // Data sources are collected from every item in the repository tree configuration that
            // carries this site id, and the error lists them by name.
            var datasourcesInSite = repositoryTree.GetTreeConfiguration().GetAllItems().Where(i => i.SiteId == id).ToList();
            if (datasourcesInSite.Any())
            {
                var errorMessageBuilder = new StringBuilder();
                errorMessageBuilder.AppendLine($"'{site.SiteName}' site cannot be deleted due to it has {datasourcesInSite.Count} data source(s):");
                errorMessageBuilder.AppendLine();
                foreach (var datasourcesInSiteItem in datasourcesInSite)
                {
                    errorMessageBuilder.AppendLine($"\t{datasourcesInSiteItem.sName}");
                }
                throw new ArgumentException(errorMessageBuilder.ToString());
            }
            // This call runs only after every check has passed.
            await clusterSitesComponent.RemoveSite(id, false, false);
        }
        /// <summary>
        /// Validates the requested Azure collecting rules mode and then submits it as an update to
        /// the current organization settings.
        /// </summary>
        public async Task UpdateOrganizationSettingsAsync(UpdateOrganizationSettingsConfigurationRequest request)
        {
            // The raw request value is checked against the enum's defined values before the cast,
            // because a cast to an enum accepts any integer without error.
            if (!CheckIfValueIsDefinedInAzureCollectingRulesModeEnum(request.AzureCollectingRulesMode))
            {
                throw new System.Exception($"Value \"{request.AzureCollectingRulesMode}\" is not defined in AzureCollectingRulesMode enum.");
            }

            var azureCollectingRulesMode = (AzureCollectingRulesMode)request.AzureCollectingRulesMode;
            // A defined value is still refused when it is the None mode; the message shows both
            // the name and the numeric value of None.
            if (!IsAzureCollectingRulesModeEnabled(azureCollectingRulesMode))
            {
                throw new System.Exception($"Azure collecting rules mode value shouldn't be \"{AzureCollectingRulesMode.None}\" ({(int)AzureCollectingRulesMode.None}).");
            }

            // The update starts from the current settings, only the collecting rules mode is
            // changed, and then the changes are submitted asynchronously.
            var organizationSettingsUpdate = new OrganizationSettingsUpdate(OrganizationSettingsComponent.OrganizationSettings);
            organizationSettingsUpdate.UpdateAzureCollectingRulesMode(azureCollectingRulesMode);
            await OrganizationSettingsComponent.SubmitChanges(organizationSettingsUpdate);
        }
    }
}
