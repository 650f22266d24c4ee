/*
 * Updates a custom incident trigger schedule's name, its weekly hours, or both, after a permission
 * check. Built-in schedules and unknown ids are rejected. Changes are made on the loaded schedule
 * object, saved through the trigger repository, and the saved schedule is mapped back as the
 * response. A request that changes neither name nor week days fails before anything is saved.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using CalnoRix.ZalriVio.Client;
using FolderTreeSync;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<Configuration.IConfigurationService>,
        ICloudConnectionService, IPowershellService, IEucConnectionService, IOrganizationSettingsService,
        ISitesService, ITriggerSchedulesService, ITriggerTemplatesService, IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, ZalriVio.PowerShell.Configuration.IConfigurationService, IPermissionsService, IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        public async Task<UpdateTriggerScheduleResponse> UpdateTriggerSchedule(UpdateTriggerScheduleRequest request)
        {
            this.CheckConfigureIncidentTriggersPermission();

            IncidentSchedule builtInSchedule;
            // The built-in check runs first so a built-in id gets its own error message.
            if (this.TryGetBuiltInSchedule(request.Id, out builtInSchedule))
            {
                throw new InvalidOperationException($"Built-in schedule '{builtInSchedule.FriendlyName}' could not be updated");
            }

            IncidentSchedule schedule;
            if (!this.TryGetCustomSchedule(request.Id, out schedule))
            {
                throw new InvalidOperationException($"Custom schedule with id '{request.Id}' does not exist");
            }

            bool updated = false;
            if (!string.IsNullOrEmpty(request.Name))
            {
                // Sending the current name doesn't count as a change and skips the uniqueness
                // check against itself. For example, "Night" renamed to "Night" with no week days
                // throws below.
                if (schedule.FriendlyName != request.Name)
                {
                    this.ValidateScheduleNameUnique(request.Name);
                    schedule.FriendlyName = request.Name;
                    updated = true;
                }
            }

            // A null or empty week-day list leaves the existing hours untouched.
            if (request.WeekDays?.Any() == true)
            {
                // Clearing first makes the new week days replace the old hours instead of being
                // merged into them.
                schedule.ClearSchedule();

                AddScheduleHours(schedule, request.WeekDays);

                updated = true;
            }

            if (!updated)
            {
                throw new InvalidOperationException("Either schedule name or week days must be updated");
            }

            await this.triggerRepository.UpdateTriggerSchedule(schedule);

            return new UpdateTriggerScheduleResponse()
            {
                Schedule = ScheduleMapping.ToTriggerSchedule(schedule)
            };
        }
    }
}
