/*
 * Adds to the partial ConfigurationService an operation that appends one action to a cached
 * incident trigger, one that creates a trigger schedule, and one that adds a cluster site. It also
 * adds two static helpers that submit security policy or role changes and then wait for the
 * component's update event. Each instance method runs its checks first, then builds a model and
 * hands it to a repository or component to persist. The helpers subscribe to the event before
 * submitting, so a confirmation cannot be lost between the two steps.
 */
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contracts;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVioPSHelper.Services;
using log4net;
using Newtonsoft.Json;
using CalnoRix.Configuration.Lib.Conversion;
using CalnoRix.ConfigurationService.Models.Converters;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Common.Models;
using CalnoRix.me;
using CalnoRix.UMPrivateCloud.Lib;
using CalnoRix.UMPrivateCloud.Lib.UserTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.ADMutualGroups;
using ZalriVio.PowerShell.Common.Contract.Credentials;
using ZalriVio.Configuration.Contracts;
using ZalriVio.PowerShell.Common.Contract.PermissionMappings;
using CalnoRix.ZalriVio.Client.Incidents;
using ZalriVio.PowerShell.Common.Contract;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Common;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.Templates;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.Triggers;
using CalnoRix.ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Common.Contract.CustomInstructions;
using ZalriVio.PowerShell.Common.Contract.GpuMonitoring;
using ZalriVio.ConfigurationModels.Models.BuiltIn;
using FolderTreeSync;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>, ICloudConnectionService, IPowershellService, IEucConnectionService,
        IOrganizationSettingsService, ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        public async Task AddIncidentTriggerAction(Guid triggerId, AddTriggerActionRequest request)
        {
            // Both checks run before the trigger cache is read, so a failing check ends the call
            // before any lookup or change.
            EnsurePublicConfigLoaded();
            CheckConfigureIncidentTriggersPermission();
            // The cache is keyed by the string form of the GUID, and an unknown id raises
            // ArgumentException.
            if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var cachedTrigger))
            {
                throw new ArgumentException($"Could not find the requested trigger with {triggerId} ID");
            }

            log.Debug($"AddIncidentTriggerAction: Trigger with {triggerId} ID was found");

            // The new action is built from the cached trigger's type and its schedule record type,
            // which is null when the config element has no schedule settings.
            var coreTrigger = cachedTrigger.ConfigElement.ToCoreModel();
            var action = BuildTriggerActionModel(
                request,
                cachedTrigger.TriggerType,
                cachedTrigger.ConfigElement.TriggerScheduleSettings?.TriggerRecordTypeEnum,
                null);

            // Only the new action is validated here, against the core trigger's type; actions the
            // trigger already has are not checked again.
            ValidateTriggerActions(
                new List<TriggerActionModel> { action },
                coreTrigger.TriggerType,
                consoleEngine);

            // ToList makes a new list, so the core model's own Actions collection is left as it
            // is. The new action goes last, and the whole list is saved.
            var triggerActions = coreTrigger.Actions.ToList();
            triggerActions.Add(action);

            await SaveIncidentTrigger(coreTrigger, triggerActions);
        }

        public async Task<CreateTriggerScheduleResponse> CreateTriggerSchedule(CreateTriggerScheduleRequest createRequest)
        {
            // The permission check and the name uniqueness check both run before the week days are
            // inspected.
            CheckConfigureIncidentTriggersPermission();

            ValidateScheduleNameUnique(createRequest.Name);
            // Groups the requested days and keeps those seen more than once, for example Monday,
            // Monday, Tuesday yields only Monday. Each repeated day is named once in the error
            // message.
            var duplicatedDayHours = createRequest.WeekDays.GroupBy(v => v.WeekDay).Where(g => g.Count() > 1).Select(g => g.Key).OrderBy(d => d).ToList();
            if (duplicatedDayHours.Any())
            {
                throw new InvalidOperationException("Schedule should not contain duplicated week days. Detected duplicate(s): " + string.Join(", ", duplicatedDayHours));
            }

            var schedule = new IncidentSchedule
            {
                FriendlyName = createRequest.Name,
            };

            // Hours are attached to the schedule before it is persisted, so the repository
            // receives a complete schedule.
            AddScheduleHours(schedule, createRequest.WeekDays);

            await triggerRepository.CreateTriggerSchedule(schedule);

            // The response is mapped from the same schedule object that was passed to the
            // repository.
            return new CreateTriggerScheduleResponse
            {
                Schedule = ScheduleMapping.ToTriggerSchedule(schedule)
            };
        }

        public async Task<AddSiteResponse> AddSite(AddSiteRequest addRequest)
        {
            // A new id is always generated here, and the request carries none. Its string form
            // becomes the site id that is returned.
            var siteId = Guid.NewGuid();
            var id = siteId.ToString();
            // The name is trimmed before the model is built, so the uniqueness check and the
            // stored site both see the trimmed value.
            var name = addRequest.SiteName.Trim();
            var description = addRequest.Description;

            var site = new ClusterSiteModel(id, name, description, addRequest.IsGlobal);
            ValidateSiteNameUnique(site);
            ValidateGlobalSiteMode(site.IsGlobal);
            await clusterSitesComponent.AddSite(site, false, false);

            return new AddSiteResponse
            {
                SiteId = site.SiteId,
                SiteName = site.SiteName
            };
        }

        /// <summary>
        /// When the batch has no update, the method returns at once without submitting anything or
        /// waiting.
        /// </summary>
        public static async Task UpdateSecurityPoliciesAndWait(ISecurityPoliciesComponent component, SecurityPoliciesUpdateBatch policiesUpdateBatch, TimeSpan timeout)
        {
            if (policiesUpdateBatch.HasUpdate)
            {
                var confirmationCompletionSource = new TaskCompletionSource<SecurityPoliciesUpdatedEventArgs>();

                void OnSecurityPoliciesUpdated(object sender, SecurityPoliciesUpdatedEventArgs e)
                {
                    confirmationCompletionSource.SetResult(e);
                }

                // Subscribing before SubmitChanges means a confirmation raised while the submit is
                // still running still completes the task.
                component.SecurityPoliciesUpdated += OnSecurityPoliciesUpdated;
                try
                {
                    await component.SubmitChanges(policiesUpdateBatch, true);

                    // The timeout starts only after SubmitChanges has finished. WhenAny returns
                    // whichever task ends first, and if the delay wins a TimeoutException is
                    // thrown.
                    var delay = Task.Delay(timeout);
                    if (await Task.WhenAny(confirmationCompletionSource.Task, delay) != confirmationCompletionSource.Task)
                    {
                        throw new TimeoutException("Operation timedout waiting for a server side confirmation");
                    }
                }
                finally
                {
                    // Unsubscribing in finally removes the handler after success, timeout or a
                    // failed submit.
                    component.SecurityPoliciesUpdated -= OnSecurityPoliciesUpdated;
                }
            }
        }

        /// <summary>
        /// Follows the same subscribe, submit, wait and unsubscribe order as
        /// UpdateSecurityPoliciesAndWait, but for roles. Here SubmitChanges gets null as its second
        /// argument.
        /// </summary>
        public static async Task UpdateSecurityRolesAndWait(ISecurityRolesComponent component, SecurityRolesUpdate update, TimeSpan timeout)
        {
            if (update.HasUpdate)
            {
                var confirmationCompletionSource = new TaskCompletionSource<SecurityRolesUpdatedEventArgs>();

                void OnSecurityRolesUpdated(object sender, SecurityRolesUpdatedEventArgs e)
                {
                    confirmationCompletionSource.SetResult(e);
                }

                component.SecurityRolesUpdated += OnSecurityRolesUpdated;
                try
                {
                    await component.SubmitChanges(update, null);

                    var delay = Task.Delay(timeout);
                    if (await Task.WhenAny(confirmationCompletionSource.Task, delay) != confirmationCompletionSource.Task)
                    {
                        throw new TimeoutException("Operation timedout waiting for a server side confirmation");
                    }
                }
                finally
                {
                    component.SecurityRolesUpdated -= OnSecurityRolesUpdated;
                }
            }
        }
    }
}
