/*
 * Handles server-side PowerShell requests that edit incident triggers, custom trigger schedules
 * and hypervisor GPU data collection settings. Each public operation first calls
 * CheckUserAuthorization and CheckSiteStatus and then loads the current object, throwing when a
 * trigger, schedule or host cannot be found. UpdateIncidentTrigger builds a new trigger model by
 * laying every non-null request field over a snapshot of the stored model. It validates the result
 * and then either creates a custom configuration for a common trigger or passes the old and new
 * models to TriggerConfigurationClient.UpdateTrigger. The GPU operations start a batch folder
 * update, clone the hypervisor, edit only the clone's GPU settings and register the original and
 * the clone together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Incidents;
using IncidentTypeEnum = ZalriVio.PowerShell.Common.Contract.Triggers.IncidentTriggerType;
using ComputerDownReasonEnum = ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownReason;
using WeekOfMonthEnum = ZalriVio.PowerShell.Common.Contract.Triggers.WeekOfMonth;
using DayOfMonthEnum = ZalriVio.PowerShell.Common.Contract.Triggers.DayOfMonth;
using MonthEnum = ZalriVio.PowerShell.Common.Contract.Triggers.Month;
using ComputerDownReason = ZalriVio.PowerShell.Common.Contract.Triggers.Data.ComputerDownReason;
using eSessionState = ZalriVio.PowerShell.Common.Contract.Triggers.eSessionState;
using TriggerActionTypeEnum = ZalriVio.PowerShell.Common.Contract.Triggers.TriggerActionType;
using IncidentTriggerType = ZalriVio.PowerShell.Common.Contract.Triggers.IncidentTriggerType;
using TriggerPriority = ZalriVio.PowerShell.Common.Contract.Triggers.TriggerPriority;
using TriggerStressLevel = ZalriVio.PowerShell.Common.Contract.Triggers.IncidentTriggerStressLevel;

using IncidentTrigger = CalnoRix.ZalriVio.Client.IncidentTrigger;
using ScheduleTriggerSettings = ZalriVio.PowerShell.Common.Contract.Triggers.ScheduleTriggerSettings;
using ScheduledDay = ZalriVio.PowerShell.Common.Contract.Triggers.Data.ScheduledDay;
using StressRecordTriggerSettings = ZalriVio.PowerShell.Common.Contract.Triggers.StressRecordTriggerSettings;
using AdvancedTriggerSettings = ZalriVio.PowerShell.Common.Contract.Triggers.AdvancedTriggerSettings;

using ComputerDownSettings = ZalriVio.PowerShell.Common.Contract.Triggers.ComputerDownSettings;
using SessionStateChangedSettings = ZalriVio.PowerShell.Common.Contract.Triggers.SessionStateChangedSettings;

using IncidentTriggerModel = ZalriVio.ConfigurationModels.Models.Triggers.IncidentTriggerModel;
using ScheduleTriggerSettingsModel = ZalriVio.ConfigurationModels.Models.Triggers.ScheduleTriggerSettingsModel;
using TriggerScopeFolderModel = ZalriVio.ConfigurationModels.Models.Triggers.TriggerScopeFolderModel;
using ScheduledDayModel = ZalriVio.ConfigurationModels.Models.Triggers.ScheduledDayModel;
using StressRecordTriggerSettingsModel = ZalriVio.ConfigurationModels.Models.Triggers.StressRecordTriggerSettingsModel;
using AdvancedTriggerSettingsModel = ZalriVio.ConfigurationModels.Models.Triggers.AdvancedTriggerSettingsModel;
using ComputerDownSettingsModel = ZalriVio.ConfigurationModels.Models.Triggers.ComputerDownSettingsModel;
using SessionStateChangedSettingsModel = ZalriVio.ConfigurationModels.Models.Triggers.SessionStateChangedSettingsModel;
using TriggerActionModel = ZalriVio.ConfigurationModels.Models.Triggers.TriggerActionModel;
using GpuHostSettings = ZalriVio.PowerShell.Common.Contract.Folders.Gpu.GpuHostSettings;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Client;
using System.ServiceModel;
using ZalriVio.ConfigurationModels.Mapping;
using System.Linq.Expressions;
using System.Security;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Contract.Folders;
using ZalriVio.ConfigurationModels.Models.Folders;
using ZalriVio.ConfigurationModels.Client.Folders;
using Folder = ZalriVio.PowerShell.Common.Contract.Folders.Folder;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Incidents.NotificationActions;
using ZalriVio.ConfigurationModels.Models.Common;
using ZalriVio.Configuration.Client;
using ZalriVio.PowerShell.Common.Contract.Folders.Gpu;
using CalnoRix.Code;
using CalnoRix.ZalriVio.Client.Folders.Gpu;
using CalnoRix.Collections;
using System.DirectoryServices;
using CalnoRix.ZalriVio.CoreComponents.Endpoints;
using CalnoRix.ZalriVio.Notifications;
using CalnoRix.ZalriVio.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers.Application;
using ZalriVio.PowerShell.Common.Contract.Items;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using ZalriVio.ConfigurationModels.Helpers;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.Configuration.Contracts.Requests.Folders;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<ZalriVio.PowerShell.Configuration.IConfigurationService>
    {
        /// <summary>
        /// Performs a partial update: a null request field, or a blank name or schedule id, keeps
        /// the stored value. It returns the trigger id and the final name. Each settings block may
        /// be sent only when the stored trigger already supports that kind of settings; otherwise
        /// ArgumentException is thrown and nothing is persisted.
        /// </summary>
        public async Task<(string, string)> UpdateIncidentTrigger(Guid id, global::ZalriVio.PowerShell.Configuration.IExtendedIncidentTrigger incidentTrigger)
        {
            _Logger.Info($"UpdateIncidentTrigger: Executed with trigger ID {id} and trigger name '{incidentTrigger.TriggerName}'");
            // Authorization and site status are checked before any lookup, so a rejected caller
            // learns nothing about which trigger ids exist.
            CheckUserAuthorization();
            CheckSiteStatus();
            // Triggers are keyed by the string form of the Guid. An unknown id ends the call with
            // ArgumentException before anything is modified.
            if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(id.ToString(), out IncidentTrigger triggerToUpdate))
            {
                throw new ArgumentException($"Could not find the requested trigger with {id} ID");
            }
            _Logger.Debug($"UpdateIncidentTrigger: Trigger with {id} ID was found");

            // UpdateConfigElement writes into the live config element before the snapshot below is
            // taken. Whatever it changes is therefore already part of oldTriggerModel, including
            // the old state later handed to UpdateTrigger.
            UpdateConfigElement(triggerToUpdate.ConfigElement, incidentTrigger);

            // This snapshot supplies every default in the merge below and is the old state passed
            // to UpdateTrigger.
            var oldTriggerModel = triggerToUpdate.ConfigElement.ToCoreModel();
            var name = oldTriggerModel.TriggerName;

            // A null, empty or whitespace-only name keeps the current name. A real name is checked
            // by AssertValidTriggerName, which receives this trigger's own id.
            if (!string.IsNullOrWhiteSpace(incidentTrigger.TriggerName))
            {
                AssertValidTriggerName(incidentTrigger.TriggerName, id);
                name = incidentTrigger.TriggerName;
            }

            // A null Scope or a null list keeps the stored folders, but a non-null empty list
            // replaces them. For example, sending IncludedFolders = [] leaves includedFolders
            // empty rather than falling back to the stored list.
            var includedFolders = incidentTrigger.Scope?.IncludedFolders?.Select(MapTriggerScopeFolder)
                .ToList() ?? oldTriggerModel.TriggerScopeIncludedFolders;
            var excludedFolders = incidentTrigger.Scope?.ExcludedFolders?.Select(MapTriggerScopeFolder)
                .ToList() ?? oldTriggerModel.TriggerScopeExcludedFolders;
            // New filter nodes are rebuilt against the stored table name, because the table itself
            // is never taken from the request.
            var filter = incidentTrigger.FilterNodes == null ? oldTriggerModel.Filter : IncidentTrigger.FilterNodes(oldTriggerModel.TableName, incidentTrigger.FilterNodes);

            var triggerStressRecordSettings = oldTriggerModel.TriggerStressRecordSettings;
            if (incidentTrigger.TriggerStressRecordSettings is not null)
            {
                // For example, sending stress record settings for a trigger whose stored model has
                // none throws here instead of silently adding them.
                if (oldTriggerModel.TriggerStressRecordSettings is null)
                {
                    throw new ArgumentException($"{nameof(incidentTrigger.TriggerStressRecordSettings)} available only for {IncidentTriggerType.ApplicationCrash} trigger type");
                }

                // Level and time span are merged one by one, so a caller can change just one of
                // them. The record type is always kept from the stored settings.
                var triggerStressLevel = incidentTrigger.TriggerStressRecordSettings.TriggerStressLevel?.MapToRecordSeverityLevel() ?? oldTriggerModel.TriggerStressRecordSettings.TriggerStressLevel;
                var triggerStressMdt = incidentTrigger.TriggerStressRecordSettings.TriggerStressMdt is null ? oldTriggerModel.TriggerStressRecordSettings.TriggerStressMdt : StressRecordTriggerSettings.ConfiguredTimeSpan(incidentTrigger.TriggerStressRecordSettings.TriggerStressMdt);
                triggerStressRecordSettings = new StressRecordTriggerSettingsModel(
                    triggerStressLevel,
                    triggerStressMdt,
                    oldTriggerModel.TriggerStressRecordSettings.TriggerStressRecordType);
            }

            var advancedTriggerSettings = oldTriggerModel.AdvancedTriggerSettings;
            if (incidentTrigger.AdvancedTriggerSettings is not null)
            {
                if (oldTriggerModel.AdvancedTriggerSettings is null)
                {
                    throw new ArgumentException($"{nameof(incidentTrigger.AdvancedTriggerSettings)} available only for {IncidentTriggerType.AdvancedTrigger} trigger type");
                }

                // A null request value keeps the stored flag. When the stored record type is
                // Compliance, any supplied value becomes true, so sending IncludeComputers = false
                // to a compliance trigger still yields true.
                var includeComputers = incidentTrigger.AdvancedTriggerSettings.IncludeComputers is null
                    ? oldTriggerModel.AdvancedTriggerSettings.IncludeComputers
                    :
                    (
                        oldTriggerModel.AdvancedTriggerSettings.TriggerStressRecordType == IncidentType.Compliance
                        ? true
                        : incidentTrigger.AdvancedTriggerSettings.IncludeComputers.Value
                    );

                var triggerStressMdt = incidentTrigger.AdvancedTriggerSettings.TriggerStressMdt is null
                    ? oldTriggerModel.AdvancedTriggerSettings.TriggerStressMdt
                    : StressRecordTriggerSettings.ConfiguredTimeSpan(incidentTrigger.AdvancedTriggerSettings.TriggerStressMdt);

                var fromFilter = incidentTrigger.AdvancedTriggerSettings.FromFilter == null ? oldTriggerModel.AdvancedTriggerSettings.FromFilter : IncidentTrigger.FilterNodes(oldTriggerModel.TableName, incidentTrigger.AdvancedTriggerSettings.FromFilter);

                // Time units are derived from the merged span, so the units always match the
                // interval actually saved, even when only the span changed.
                advancedTriggerSettings =
                    new AdvancedTriggerSettingsModel(oldTriggerModel.AdvancedTriggerSettings.TriggerStressRecordType, triggerStressMdt, fromFilter, includeComputers, StressRecordTriggerSettings.GetTimeUnitsFromTimespan(triggerStressMdt));
            }

            var triggerScheduleSettings = oldTriggerModel.TriggerScheduleSettings;
            if (incidentTrigger.TriggerScheduleSettings is not null)
            {
                if (oldTriggerModel.TriggerScheduleSettings is null)
                {
                    throw new ArgumentException($"{nameof(incidentTrigger.TriggerScheduleSettings)} available only for {IncidentTriggerType.Schedule} trigger type");
                }
                // Only the interval and the optional schedule fields can change; ScheduleType and
                // TriggerRecordType always come from the stored model. For each remaining field a
                // null request value keeps the stored one, and day, week and month collections are
                // converted with FromApi before use.
                var triggerInterval = incidentTrigger.TriggerScheduleSettings.TriggerStressMdt is null ? oldTriggerModel.TriggerScheduleSettings.TriggerStressMdt : StressRecordTriggerSettings.ConfiguredTimeSpan(incidentTrigger.TriggerScheduleSettings.TriggerStressMdt);
                triggerScheduleSettings = new ScheduleTriggerSettingsModel(
                    oldTriggerModel.TriggerScheduleSettings.ScheduleType,
                    StressRecordTriggerSettings.GetTimeUnitsFromTimespan(triggerInterval),
                    triggerInterval,
                    oldTriggerModel.TriggerScheduleSettings.TriggerRecordType,
                    startTime: incidentTrigger.TriggerScheduleSettings.StartTime ?? oldTriggerModel.TriggerScheduleSettings.StartTime,
                    endTime: incidentTrigger.TriggerScheduleSettings.EndTime ?? oldTriggerModel.TriggerScheduleSettings.EndTime,
                    eventLogInterval: incidentTrigger.TriggerScheduleSettings.Interval ?? oldTriggerModel.TriggerScheduleSettings.Interval,
                    weeklyDays: incidentTrigger.TriggerScheduleSettings.WeeklyDays?.FromApi() ?? oldTriggerModel.TriggerScheduleSettings.WeeklyDays,
                    monthlyBy: incidentTrigger.TriggerScheduleSettings.MonthlyBy ?? oldTriggerModel.TriggerScheduleSettings.MonthlyBy,
                    monthlyDays: incidentTrigger.TriggerScheduleSettings.MonthlyDays?.FromApi() ?? oldTriggerModel.TriggerScheduleSettings.MonthlyDays,
                    weeksFlags: incidentTrigger.TriggerScheduleSettings.Weeks?.FromApi() ?? oldTriggerModel.TriggerScheduleSettings.Weeks,
                    schedulerMonthsFlags: incidentTrigger.TriggerScheduleSettings.Months?.FromApi() ?? oldTriggerModel.TriggerScheduleSettings.Months);
            }

            var computerDownProperties = oldTriggerModel.ComputerDownProperties;
            if (incidentTrigger.ComputerDownProperties is not null)
            {
                // This block is gated by the stored trigger type rather than by existing settings.
                // A ComputerNotResponding trigger can therefore receive these properties even if
                // it has none stored yet.
                if (oldTriggerModel.TriggerType != global::CalnoRix.ZalriVio.Incidents.eIncidentType.ComputerNotResponding)
                {
                    throw new ArgumentException($"{nameof(incidentTrigger.ComputerDownProperties)} available only for {IncidentTriggerType.Hung} trigger type");
                }

                // The stored time span is reused only when the request omits one and stored
                // properties exist. In every other case the request value is passed through
                // ConfiguredTimeSpan.
                var triggerMdt = incidentTrigger.ComputerDownProperties.TriggerMdt is null && oldTriggerModel.ComputerDownProperties is not null
                    ? oldTriggerModel.ComputerDownProperties.TriggerMdt
                    : StressRecordTriggerSettings.ConfiguredTimeSpan(incidentTrigger.ComputerDownProperties.TriggerMdt);
                // A null or empty Reasons list keeps the stored reason, and any non-empty list
                // replaces it completely through FromApi.
                var reason = incidentTrigger.ComputerDownProperties.Reasons?.Any() == true ? incidentTrigger.ComputerDownProperties.Reasons.FromApi() : oldTriggerModel.ComputerDownProperties.Reason;
                computerDownProperties = new ComputerDownSettingsModel(reason, triggerMdt);
            }

            var sessionStateChangedProperties = oldTriggerModel.SessionStateChangedProperties;
            if (incidentTrigger.SessionStateChangedProperties is not null)
            {
                // This block is also gated by the stored trigger type, which here must be
                // SessionStateChanged.
                if (oldTriggerModel.TriggerType != global::CalnoRix.ZalriVio.Incidents.eIncidentType.SessionStateChanged)
                {
                    throw new ArgumentException($"{nameof(incidentTrigger.SessionStateChangedProperties)} available only for {IncidentTriggerType.MonitoredSession} trigger type");
                }

                // The time span, from-state and to-state are merged individually, so a request may
                // change only one of them.
                var triggerMdt = incidentTrigger.SessionStateChangedProperties.TriggerMdt is null ? oldTriggerModel.SessionStateChangedProperties.TriggerMdt : StressRecordTriggerSettings.ConfiguredTimeSpan(incidentTrigger.SessionStateChangedProperties.TriggerMdt);
                var fromState = incidentTrigger.SessionStateChangedProperties.FromState ?? oldTriggerModel.SessionStateChangedProperties.FromState;
                var toState = incidentTrigger.SessionStateChangedProperties.ToState ?? oldTriggerModel.SessionStateChangedProperties.ToState;
                sessionStateChangedProperties = new SessionStateChangedSettingsModel(fromState, toState, triggerMdt);
            }

            // Id, type, table name, creation time, actions and IsCommon are always carried over
            // from the stored model. The modification time is set to the current UTC time.
            var newTriggerModel = new IncidentTriggerModel(
                oldTriggerModel.TriggerId,
                name,
                oldTriggerModel.TriggerType,
                computerDownProperties,
                sessionStateChangedProperties,
                triggerStressRecordSettings,
                advancedTriggerSettings,
                triggerScheduleSettings,
                includedFolders,
                excludedFolders,
                oldTriggerModel.TableName,
                oldTriggerModel.CreationTime,
                DateTime.UtcNow,
                incidentTrigger.Description ?? oldTriggerModel.Description,
                filter,
                incidentTrigger.Enabled ?? oldTriggerModel.Enabled,
                oldTriggerModel.Actions,
                incidentTrigger.MinTimeBetweenIncidents ??
                oldTriggerModel.MinTimeBetweenIncidents,
                string.IsNullOrWhiteSpace(incidentTrigger.IncidentScheduleId) ?
                oldTriggerModel.IncidentScheduleId : incidentTrigger.IncidentScheduleId, oldTriggerModel.IsCommon);

            // Validation runs on the fully merged model before anything is sent to
            // TriggerConfigurationClient.
            ValidateIncidentTrigger(newTriggerModel);

            // For a common trigger with no custom configuration under its key, a custom
            // configuration is created from the new model instead of calling UpdateTrigger. Every
            // other case updates the trigger from its old state to the new one.
            if (newTriggerModel.IsCommon && !TriggerConfigurationClient.HasCustomTriggerConfiguration(newTriggerModel.GetKey()))
            {
                await TriggerConfigurationClient.CreateCustomTriggerConfiguration(newTriggerModel);
            }
            else
            {
                await TriggerConfigurationClient.UpdateTrigger(oldTriggerModel, newTriggerModel);
            }

            // The returned name is the merged one, which is the stored name when the request left
            // it blank.
            return (newTriggerModel.TriggerId, newTriggerModel.TriggerName);
        }

        /// <summary>
        /// Fires the stored trigger once through the alerts factory so its notification path runs.
        /// The work is synchronous and an already completed task is returned.
        /// </summary>
        public Task TestIncidentTriggerDelivery(Guid id)
        {
            _Logger.Info($"TestIncidentTriggerDelivery: Executed with trigger ID {id}");
            CheckUserAuthorization();
            CheckSiteStatus();

            if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(id.ToString(), out IncidentTrigger trigger))
            {
                throw new ArgumentException($"Could not find the requested trigger with {id} ID");
            }

            _Logger.Debug($"TestIncidentTriggerDelivery: Trigger with {id} ID was found");

            // A null result from Incidents_TriggerAndNotify is treated as failure and reported as
            // a general Exception rather than ArgumentException.
            var result = AlertsFactory.Current.Incidents_TriggerAndNotify(trigger.ConfigElement);

            if (result == null)
                throw new Exception($"Could not trigger the requested trigger with {id} ID");

            return Task.CompletedTask;
        }

        /// <summary>
        /// Replaces only the action list of an existing trigger model, copying every other field
        /// and refreshing the modification time. It runs no authorization, site or validation
        /// checks of its own.
        /// </summary>
        private async Task UpdateIncidentTriggerImpl(IncidentTriggerModel triggerToUpdate, List<TriggerActionModel> actions)
        {
            var newTriggerModel = new IncidentTriggerModel(
                triggerToUpdate.TriggerId,
                triggerToUpdate.TriggerName,
                triggerToUpdate.TriggerType,
                triggerToUpdate.ComputerDownProperties,
                triggerToUpdate.SessionStateChangedProperties,
                triggerToUpdate.TriggerStressRecordSettings,
                triggerToUpdate.AdvancedTriggerSettings,
                triggerToUpdate.TriggerScheduleSettings,
                triggerToUpdate.TriggerScopeIncludedFolders,
                triggerToUpdate.TriggerScopeExcludedFolders,
                triggerToUpdate.TableName,
                triggerToUpdate.CreationTime,
                DateTime.UtcNow,
                triggerToUpdate.Description,
                triggerToUpdate.Filter,
                triggerToUpdate.Enabled,
                actions,
                triggerToUpdate.MinTimeBetweenIncidents,
                triggerToUpdate.IncidentScheduleId,
                triggerToUpdate.IsCommon);

            // The model as passed in serves as the old state, so the caller must supply the
            // currently stored model.
            await TriggerConfigurationClient.UpdateTrigger(triggerToUpdate, newTriggerModel);
        }

        /// <summary>
        /// Renames a custom schedule, replaces its week days, or both, and returns it in API form.
        /// A request that changes neither is rejected.
        /// </summary>
        public async Task<UpdateTriggerScheduleResponse> UpdateTriggerSchedule(UpdateTriggerScheduleRequest schedule)
        {
            // Unlike the other operations, this one logs at Debug level and includes the whole
            // request serialized as JSON.
            _Logger.Debug($"UpdateTriggerSchedule: Executed with schedule {schedule.ToJson()}");

            CheckUserAuthorization();
            CheckSiteStatus();

            // Built-in schedules are rejected before the custom lookup, so their ids give a
            // specific error message.
            if (SchedulesFactory.Current.IsBuiltinSchedule(schedule.Id, out var builtinSchedule))
            {
                throw new InvalidOperationException($"Built-in schedule '{builtinSchedule.FriendlyName}' could not be updated");
            }

            if (!SchedulesFactory.Current.TryGetCustomSchedule(schedule.Id, out var scheduleToUpdate))
            {
                throw new InvalidOperationException($"Custom schedule with id '{schedule.Id}' does not exist");
            }

            var scheduleChanged = false;

            // A name counts as a change only when it is non-empty and differs from the current
            // one. For example, renaming "Nights" to "Nights" skips both the uniqueness check and
            // the change flag.
            if (!string.IsNullOrEmpty(schedule.Name) && scheduleToUpdate.FriendlyName != schedule.Name)
            {
                EnsurePartnerScheduleUnique(schedule.Name);
                // The schedule object is modified in place and only persisted further down.
                scheduleToUpdate.FriendlyName = schedule.Name;
                scheduleChanged = true;
            }

            // A non-empty WeekDays list replaces the whole day schedule. The schedule is cleared
            // first so the new records are not merged with the old days, while a null or empty
            // list keeps the existing days.
            if (schedule.WeekDays?.Any() == true)
            {
                scheduleToUpdate.ClearSchedule();
                AddDaySchedulesFromRecords(scheduleToUpdate, schedule.WeekDays);
                scheduleChanged = true;
            }

            // Reached when the name was missing or unchanged and no week days were sent.
            if (!scheduleChanged)
            {
                throw new InvalidOperationException($"Either schedule name or week days must be updated");
            }

            // Persistence happens before the response is built, so the response reflects the same
            // object that was saved.
            await TriggerConfigurationClient.UpdateTriggerSchedule(scheduleToUpdate);

            return new UpdateTriggerScheduleResponse { Schedule = scheduleToUpdate.ToApiTriggerSchedule() };
        }
    }

    public partial class GpuConfigurationChangeHelper : IGpuConfigurationService
    {
        /// <summary>
        /// Adds or updates one host's GPU data collection settings on a hypervisor and registers
        /// the change as a folder update. The host must belong to the named hypervisor.
        /// </summary>
        public async Task UpdateHostGpuSettingsForHypervisor(GpuHostSettings item)
        {
            _Logger.Info($"Executed with item {item.ToJson()}");

            CheckUserAuthorization();
            CheckSiteStatus();

            var hypervisor = GetHypervisor(item.Hypervisor);
            // Host membership is checked against the hypervisor's ObjectGuid, and an unknown host
            // ends the call before any update is started.
            if (!DoesHypervisorContainHost(item.Host, hypervisor.ObjectGuid))
            {
                throw new ArgumentException($"Host '{item.Host}' was not found in the monitor. Ensure the action is being performed on the monitor with the hypervisor connection.");
            }

            // The batch update is started before cloning. It is then passed, together with the
            // original and the clone, to RegisterEnvironmentUpdate.
            var batchFolderUpdate = FolderService.InitializeUpdate();
            // All edits go to the clone, which keeps the original hypervisor unchanged as the old
            // state for RegisterEnvironmentUpdate.
            var newHypervisor = CloneHypervisorWithGpuSettings(hypervisor);

            // A host's configuration exists in newHypervisor if the host is configured in the UI
            // Otherwise if a host is auto discovered, a GPU item will not exist in newHypervisor
            if (newHypervisor.GpuSettings.GpuDataCollectionHosts.TryGetValue(item.Host, out var currentHost))
            {
                // Every field is overwritten with the request's value as given, and nothing is
                // merged with the existing host values.
                currentHost.HostName = item.Host;
                currentHost.SshCredentials = item.SSHCredentials;
                currentHost.SshPort = item.Port;
                currentHost.Enable = item.Enable;
                currentHost.IP = item.IP;
            }
            else
            {
                var hostSettings = new CalnoRix.ZalriVio.Client.Folders.Gpu.GpuHostSettings
                {
                    HostName = item.Host,
                    SshCredentials = item.SSHCredentials,
                    SshPort = item.Port,
                    Enable = item.Enable,
                    IP = item.IP
                };
                // A host not yet in the collection is added with all five fields taken from the
                // request.
                newHypervisor.GpuSettings.GpuDataCollectionHosts.Add(hostSettings);
            }

            await RegisterEnvironmentUpdate(batchFolderUpdate, hypervisor, newHypervisor);
        }

        /// <summary>
        /// Switches GPU data collection on or off for the whole hypervisor. Unlike the host update,
        /// it checks no host membership and changes only the EnableGpuDataCollection flag on the
        /// clone.
        /// </summary>
        public async Task UpdateHypervisorGpuDataCollection(GpuHypervisorSettings item)
        {
            _Logger.Info($"Executed with item {item.ToJson()}");

            CheckUserAuthorization();
            CheckSiteStatus();

            var hypervisor = GetHypervisor(item.Hypervisor);
            var batchFolderUpdate = FolderService.InitializeUpdate();
            var newHypervisor = CloneHypervisorWithGpuSettings(hypervisor);

            newHypervisor.GpuSettings.EnableGpuDataCollection = item.Enable;

            await RegisterEnvironmentUpdate(batchFolderUpdate, hypervisor, newHypervisor);
        }
    }
}
