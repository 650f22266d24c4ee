/*
 * Applies a partial update request to an existing incident trigger, and saves a trigger with a new
 * list of actions. UpdateIncidentTriggerBase finds the trigger by id and turns its config element
 * into a core model. It then builds each settings group from the request where values are given,
 * and from the current model where they are not. A group for a trigger type the trigger does not
 * have is rejected. The merged model is validated, then either stored as a new custom
 * configuration for a common trigger that lacks one, or passed to the repository as an update.
 * SaveIncidentTrigger copies a model with the given actions and a fresh UTC modification time,
 * then passes both models to the same repository update.
 */
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using CalnoRix.Common;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Incidents;
using FolderTreeSync;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService
    {
        private async Task<(string, string)> UpdateIncidentTriggerBase(Guid triggerId, UpdateIncidentTriggerRequest request)
        {
            // The config-loading and permission calls both run before the trigger lookup, so they
            // apply even when the id is unknown.
            EnsurePublicConfigLoaded();
            CheckConfigureIncidentTriggersPermission();

            // The lookup uses the string form of the Guid. An unknown id throws ArgumentException
            // and nothing else runs.
            if (!AlertsFactory.Current.triggersCollection.TryGetIncidentById(triggerId.ToString(), out var trigger))
            {
                throw new ArgumentException($"Could not find the requested trigger with {triggerId} ID");
            }

            log.Debug($"UpdateIncidentTrigger: Trigger with {triggerId} ID was found");

            // Runs on the stored config element before it is turned into the core model that all
            // later merging reads from.
            EnsureTriggerActionsInstalled(trigger.ConfigElement, consoleEngine);

            IncidentTriggerModel currentTrigger = trigger.ConfigElement.ToCoreModel();

            // A null, empty or whitespace-only name keeps the current name. Only a non-blank new
            // name is checked for uniqueness, and the trigger's own id is passed to that check.
            string triggerName = currentTrigger.TriggerName;
            if (!string.IsNullOrWhiteSpace(request.TriggerName))
            {
                ValidateTriggerNameUnique(request.TriggerName, triggerId);
                triggerName = request.TriggerName;
            }

            // A null Scope or a null folder list keeps the current folders. An empty list is not
            // null, so it replaces them: IncludedFolders = [] leaves no included folders. Each
            // requested folder goes through ResolveScopeFolder.
            IReadOnlyCollection<TriggerScopeFolderModel> includedFolders =
                request.Scope?.IncludedFolders?.Select(ResolveScopeFolder).ToList() ?? currentTrigger.TriggerScopeIncludedFolders;
            IReadOnlyCollection<TriggerScopeFolderModel> excludedFolders =
                request.Scope?.ExcludedFolders?.Select(ResolveScopeFolder).ToList() ?? currentTrigger.TriggerScopeExcludedFolders;

            // Null FilterNodes keeps the stored filter XML. Otherwise new XML is built against the
            // trigger's table name, which an update never changes.
            string filter = request.FilterNodes == null
                ? currentTrigger.Filter
                : TriggerFilterConverter2.BuildFilterXml(currentTrigger.TableName, request.FilterNodes);

            StressRecordTriggerSettingsModel stressSettings = currentTrigger.TriggerStressRecordSettings;
            // Stress settings can only be changed when the trigger already has them. The stress
            // record type always comes from the current settings.
            if (request.TriggerStressRecordSettings != null)
            {
                if (currentTrigger.TriggerStressRecordSettings == null)
                {
                    throw new ArgumentException($"{nameof(request.TriggerStressRecordSettings)} available only for {IncidentTriggerType.Stress} trigger type");
                }

                IncidentTriggerStressLevel? stressLevel = request.TriggerStressRecordSettings.TriggerStressLevel;
                // A missing stress level keeps the current severity. A given level is mapped to a
                // severity level by TriggerMapper.
                eRecordSeverityLevel severityLevel = stressLevel.HasValue
                    ? TriggerMapper.ToSeverityLevel(stressLevel.Value)
                    : currentTrigger.TriggerStressRecordSettings.TriggerStressLevel;
                // A given MDT goes through ToBoundedTimeSpan. A missing MDT keeps the stored
                // TimeSpan as it is.
                TimeSpan stressMdt = request.TriggerStressRecordSettings.TriggerStressMdt.HasValue
                    ? TriggerMapper.ToBoundedTimeSpan(request.TriggerStressRecordSettings.TriggerStressMdt)
                    : currentTrigger.TriggerStressRecordSettings.TriggerStressMdt;

                stressSettings = new StressRecordTriggerSettingsModel(severityLevel, stressMdt, currentTrigger.TriggerStressRecordSettings.TriggerStressRecordType);
            }

            AdvancedTriggerSettingsModel advancedSettings = currentTrigger.AdvancedTriggerSettings;
            if (request.AdvancedTriggerSettings != null)
            {
                // Advanced settings follow the same rule as stress settings: the trigger must
                // already have them.
                if (currentTrigger.AdvancedTriggerSettings == null)
                {
                    throw new ArgumentException($"{nameof(request.AdvancedTriggerSettings)} available only for {IncidentTriggerType.Advanced} trigger type");
                }

                bool includeComputers;
                // If the request gives no value, the current flag is kept. If the record type is
                // not Computer, the requested value is used. If it is Computer, the flag is forced
                // to true: a request of false for a Computer record type still gives true.
                if (!request.AdvancedTriggerSettings.IncludeComputers.HasValue)
                {
                    includeComputers = currentTrigger.AdvancedTriggerSettings.IncludeComputers;
                }
                else if (currentTrigger.AdvancedTriggerSettings.TriggerStressRecordType != eEntityType.Computer)
                {
                    includeComputers = request.AdvancedTriggerSettings.IncludeComputers.Value;
                }
                else
                {
                    includeComputers = true;
                }

                TimeSpan advancedMdt = request.AdvancedTriggerSettings.TriggerStressMdt.HasValue
                    ? TriggerMapper.ToBoundedTimeSpan(request.AdvancedTriggerSettings.TriggerStressMdt.Value)
                    : currentTrigger.AdvancedTriggerSettings.TriggerStressMdt;

                // A null FromFilter keeps the stored XML. Otherwise new XML is built against the
                // trigger's current table name.
                string fromFilter = request.AdvancedTriggerSettings.FromFilter == null
                    ? currentTrigger.AdvancedTriggerSettings.FromFilter
                    : TriggerFilterConverter2.BuildFilterXml(currentTrigger.TableName, request.AdvancedTriggerSettings.FromFilter);

                // Time units are derived from advancedMdt after merging, so they match the MDT
                // whether it was newly given or kept.
                advancedSettings = new AdvancedTriggerSettingsModel(currentTrigger.AdvancedTriggerSettings.TriggerStressRecordType,
                                                                    advancedMdt,
                                                                    fromFilter,
                                                                    includeComputers,
                                                                    TriggerMapper.ToTimeUnits(advancedMdt));
            }

            ScheduleTriggerSettingsModel scheduleSettings = currentTrigger.TriggerScheduleSettings;
            if (request.TriggerScheduleSettings != null)
            {
                // Schedule settings can only be changed on a trigger that already has them.
                if (currentTrigger.TriggerScheduleSettings == null)
                {
                    throw new ArgumentException($"{nameof(request.TriggerScheduleSettings)} available only for {IncidentTriggerType.Scheduled} trigger type");
                }

                var requestedSchedule = request.TriggerScheduleSettings;
                var currentSchedule = currentTrigger.TriggerScheduleSettings;

                TimeSpan scheduleMdt = requestedSchedule.TriggerStressMdt.HasValue
                    ? TriggerMapper.ToBoundedTimeSpan(requestedSchedule.TriggerStressMdt)
                    : currentSchedule.TriggerStressMdt;

                // Left null when the request gives no weekly days, so the coalesce below falls
                // back to the current days.
                IReadOnlyCollection<ScheduledDayModel> weeklyDays = requestedSchedule.WeeklyDays == null
                    ? null
                    : TriggerMapper.ToScheduledDayModels(requestedSchedule.WeeklyDays);

                // Schedule type and record type always come from the current schedule. Every other
                // field is replaced only when the request supplies it. Monthly days, weeks and
                // months are converted to flags only when given. Time units are derived from the
                // merged MDT.
                scheduleSettings = new ScheduleTriggerSettingsModel(
                    currentSchedule.ScheduleType,
                    TriggerMapper.ToTimeUnits(scheduleMdt),
                    scheduleMdt,
                    currentSchedule.TriggerRecordType,
                    requestedSchedule.StartTime ?? currentSchedule.StartTime,
                    requestedSchedule.EndTime ?? currentSchedule.EndTime,
                    requestedSchedule.Interval ?? currentSchedule.Interval,
                    weeklyDays ?? currentSchedule.WeeklyDays,
                    requestedSchedule.MonthlyBy ?? currentSchedule.MonthlyBy,
                    requestedSchedule.MonthlyDays == null ? currentSchedule.MonthlyDays : TriggerMapper.ToDateFlags(requestedSchedule.MonthlyDays),
                    requestedSchedule.Weeks == null ? currentSchedule.Weeks : TriggerMapper.ToWeeksFlags(requestedSchedule.Weeks),
                    requestedSchedule.Months == null ? currentSchedule.Months : TriggerMapper.ToMonthsFlags(requestedSchedule.Months));
            }

            ComputerDownSettingsModel computerDownSettings = currentTrigger.ComputerDownProperties;
            if (request.ComputerDownProperties != null)
            {
                // Unlike the groups above, this check compares the trigger type rather than
                // testing whether current properties exist.
                if (currentTrigger.TriggerType != eIncidentType.ComputerDown)
                {
                    throw new ArgumentException($"{nameof(request.ComputerDownProperties)} available only for {IncidentTriggerType.ComputerDown} trigger type");
                }

                // The current MDT is kept only when the request has none and current properties
                // exist. In every other case the request value, which may be null, goes through
                // ToBoundedTimeSpan.
                TimeSpan computerDownMdt = !request.ComputerDownProperties.TriggerMdt.HasValue && currentTrigger.ComputerDownProperties != null
                    ? currentTrigger.ComputerDownProperties.TriggerMdt
                    : TriggerMapper.ToBoundedTimeSpan(request.ComputerDownProperties.TriggerMdt);

                // Is false for both a null and an empty list. So Reasons = [] keeps the current
                // reason flags rather than clearing them.
                bool hasReasons = request.ComputerDownProperties.Reasons?.Any() ?? false;

                computerDownSettings = new ComputerDownSettingsModel(
                    hasReasons ? TriggerMapper.ToComputerDownFlags(request.ComputerDownProperties.Reasons) : currentTrigger.ComputerDownProperties.Reason,
                    computerDownMdt);
            }

            SessionStateChangedSettingsModel sessionStateSettings = currentTrigger.SessionStateChangedProperties;
            if (request.SessionStateChangedProperties != null)
            {
                // Session-state properties are accepted only for a SessionStateChanged trigger.
                if (currentTrigger.TriggerType != eIncidentType.SessionStateChanged)
                {
                    throw new ArgumentException($"{nameof(request.SessionStateChangedProperties)} available only for {IncidentTriggerType.SessionStateChanged} trigger type");
                }

                TimeSpan sessionStateMdt = request.SessionStateChangedProperties.TriggerMdt.HasValue
                    ? TriggerMapper.ToBoundedTimeSpan(request.SessionStateChangedProperties.TriggerMdt)
                    : currentTrigger.SessionStateChangedProperties.TriggerMdt;

                // From and to states are merged one at a time, so a request can change one state
                // and keep the other.
                sessionStateSettings = new SessionStateChangedSettingsModel(
                    request.SessionStateChangedProperties.FromState ?? currentTrigger.SessionStateChangedProperties.FromState,
                    request.SessionStateChangedProperties.ToState ?? currentTrigger.SessionStateChangedProperties.ToState,
                    sessionStateMdt);
            }

            // Id, type, table name, creation time, actions and IsCommon always come from the
            // current model, and the modification time is set to UtcNow. Description is kept only
            // when null, so "" clears it. IncidentScheduleId is kept when null, empty or
            // whitespace, so "" leaves it unchanged.
            var updatedTrigger = new IncidentTriggerModel(currentTrigger.TriggerId,
                                                          triggerName,
                                                          currentTrigger.TriggerType,
                                                          computerDownSettings,
                                                          sessionStateSettings,
                                                          stressSettings,
                                                          advancedSettings,
                                                          scheduleSettings,
                                                          includedFolders,
                                                          excludedFolders,
                                                          currentTrigger.TableName,
                                                          currentTrigger.CreationTime,
                                                          DateTime.UtcNow,
                                                          request.Description ?? currentTrigger.Description,
                                                          filter,
                                                          request.Enabled ?? currentTrigger.Enabled,
                                                          currentTrigger.Actions,
                                                          request.MinTimeBetweenIncidents ?? currentTrigger.MinTimeBetweenIncidents,
                                                          string.IsNullOrWhiteSpace(request.IncidentScheduleId) ? currentTrigger.IncidentScheduleId : request.IncidentScheduleId,
                                                          currentTrigger.IsCommon);

            // Runs before any repository write. If validation throws, nothing is stored.
            ValidateIncidentTrigger(updatedTrigger);

            // A common trigger with no custom configuration for its key gets one created from the
            // merged model. Any other trigger is updated, with both the old and new models passed
            // to the repository.
            if (updatedTrigger.IsCommon && !triggerRepository.HasCustomTriggerConfiguration(updatedTrigger.GetKey()))
            {
                await triggerRepository.CreateCustomTriggerConfiguration(updatedTrigger);
            }
            else
            {
                await triggerRepository.UpdateTrigger(currentTrigger, updatedTrigger);
            }

            // Returns the unchanged id and the name after merging, which may be the new one.
            return (updatedTrigger.TriggerId, updatedTrigger.TriggerName);
        }

        /// <summary>
        /// Copies every field of triggerModel except the actions, which are replaced, and the
        /// modification time, which is set to UtcNow.
        /// </summary>
        private async Task SaveIncidentTrigger(IncidentTriggerModel triggerModel, List<TriggerActionModel> actions)
        {
            var updatedTrigger = new IncidentTriggerModel(triggerModel.TriggerId,
                                                          triggerModel.TriggerName,
                                                          triggerModel.TriggerType,
                                                          triggerModel.ComputerDownProperties,
                                                          triggerModel.SessionStateChangedProperties,
                                                          triggerModel.TriggerStressRecordSettings,
                                                          triggerModel.AdvancedTriggerSettings,
                                                          triggerModel.TriggerScheduleSettings,
                                                          triggerModel.TriggerScopeIncludedFolders,
                                                          triggerModel.TriggerScopeExcludedFolders,
                                                          triggerModel.TableName,
                                                          triggerModel.CreationTime,
                                                          DateTime.UtcNow,
                                                          triggerModel.Description,
                                                          triggerModel.Filter,
                                                          triggerModel.Enabled,
                                                          actions,
                                                          triggerModel.MinTimeBetweenIncidents,
                                                          triggerModel.IncidentScheduleId,
                                                          triggerModel.IsCommon);

            // The passed-in model is given as the current state and the copy as the new state, the
            // same argument order the update path above uses.
            await triggerRepository.UpdateTrigger(triggerModel, updatedTrigger);
        }
    }
}
