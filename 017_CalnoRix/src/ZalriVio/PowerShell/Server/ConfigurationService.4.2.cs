/*
 * Checks an incident-trigger configuration and throws an ArgumentException at the first rule it
 * breaks, and also builds trigger action models from add requests. VerifyTrigger is the main
 * check. It confirms the schedule exists, then passes actions to VerifyTriggerActions, scope lists
 * to VerifyScopeFolders and schedule settings to VerifyTriggerSchedule. Each optional settings
 * block is checked only when it is present. Every duration goes through
 * VerifyValidTimeBetweenIncidents, which caps it at 100 in its unit. The checks read shared state
 * from AlertsFactory.Current and the console engine's folder tree and email templates.
 * ResolveTriggerScopeFolderPath turns a folder path into the scope model that these checks later
 * compare by GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using TimeUnits = ZalriVio.Common.Enums.TimeUnits;
using eDateInternalFlags = ZalriVio.Common.Enums.eDateInternalFlags;
using ZalriVio.ConfigurationModels.Models.Email;
using ZalriVio.ConfigurationModels.Models.Templates;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Configuration;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.IcidentsTriggers;
using static CalnoRix.ZalriVio.Client.TriggerScope;
using CalnoRix.ZalriVio.Incidents;

namespace ZalriVio.PowerShell.Server
{
    public partial class ConfigurationService : SecuredBasePowerShellService<IConfigurationService>
    {
        /// <summary>
        /// Looks up the path in the console engine's folder tree and returns a scope model. It
        /// rejects blank paths, unknown paths and folders whose entity type is not in
        /// TriggerScopeFolderEntities.
        /// </summary>
        private TriggerScopeFolderModel ResolveTriggerScopeFolderPath(string folderPath)
        {
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                throw new ArgumentException("Scope folder path cannot be null or empty");
            }

            var folder = consoleEngine.FolderTree.FindRecordByPath(folderPath);
            if (folder == null)
            {
                throw new ArgumentException($"Scope folder '{folderPath}' was not found");
            }

            // This test has to come after the null check because it reads folder.EntityType.
            if (!TriggerScopeFolderEntities.Contains(folder.EntityType))
            {
                throw new ArgumentException($"Trigger scope folder cannot be {folder.EntityType}");
            }

            var triggerScopeFolder = folder.ToTriggerScopeFolder();

            // The model holds the folder GUID plus the parent GUID and relative path that the
            // converted scope folder reports for volatile folders.
            return new TriggerScopeFolderModel(triggerScopeFolder.FolderGuid, triggerScopeFolder.ParentGuidForVolatileFolder,
                triggerScopeFolder.RelativePathForVolatileFolder);
        }

        /// <summary>
        /// Runs every rule in a fixed order and returns nothing when all pass, so the first rule
        /// that fails decides which error the caller sees.
        /// </summary>
        private void VerifyTrigger(IncidentTriggerModel incidentTrigger)
        {
            // The schedule is looked up only to prove it exists, so the found schedule itself is
            // discarded.
            if (!AlertsFactory.Current.TryGetSchedule(incidentTrigger.IncidentScheduleId, out _))
            {
                throw new ArgumentException($"Incident schedule {incidentTrigger.IncidentScheduleId} was not found");
            }

            // The unit is derived from the same TimeSpan by TriggerMapper.ToTimeUnits, so the
            // limit of 100 applies in whichever unit the mapper picks for that value.
            VerifyValidTimeBetweenIncidents(incidentTrigger.MinTimeBetweenIncidents, FolderTreeSync.TriggerMapper.ToTimeUnits(incidentTrigger.MinTimeBetweenIncidents));
            VerifyTriggerActions(incidentTrigger.Actions, incidentTrigger.TriggerType, consoleEngine);

            // Only triggers on the "Events" table get the information-event filter check, and the
            // table name is compared exactly, including case.
            if (incidentTrigger.TableName == "Events")
            {
                var informationValidationResult = EventTriggerValidator.ValidateInformationEventFilter(incidentTrigger.Filter);
                if (!informationValidationResult.IsValid)
                {
                    throw new ArgumentException(informationValidationResult.Message);
                }
            }

            VerifyScopeFolders(incidentTrigger.TriggerScopeIncludedFolders);
            VerifyScopeFolders(incidentTrigger.TriggerScopeExcludedFolders);

            // Each list has already been checked for duplicates, so this only looks across the two
            // lists: any GUID that is both included and excluded fails, comparing every included
            // folder with every excluded one.
            if (incidentTrigger.TriggerScopeIncludedFolders.Any(f => incidentTrigger.TriggerScopeExcludedFolders.Any(e => f.FolderGuid == e.FolderGuid)))
            {
                throw new ArgumentException("Scope folder cannot be included and excluded at the same time");
            }

            // Advanced settings need a non-blank filter, and their stress time is limited in their
            // own TimeUnits rather than in a mapped unit.
            if (incidentTrigger.AdvancedTriggerSettings != null)
            {
                if (string.IsNullOrWhiteSpace(incidentTrigger.Filter))
                {
                    throw new ArgumentException("For advanced triggers at least one item must be added to the filter condition");
                }

                VerifyValidTimeBetweenIncidents(incidentTrigger.AdvancedTriggerSettings.TriggerStressMdt,
                    incidentTrigger.AdvancedTriggerSettings.TimeUnits);
            }

            if (incidentTrigger.TriggerStressRecordSettings != null)
            {
                VerifyValidTimeBetweenIncidents(incidentTrigger.TriggerStressRecordSettings.TriggerStressMdt,
                    FolderTreeSync.TriggerMapper.ToTimeUnits(incidentTrigger.TriggerStressRecordSettings.TriggerStressMdt));
            }

            if (incidentTrigger.TriggerScheduleSettings != null)
            {
                VerifyTriggerSchedule(incidentTrigger.TriggerScheduleSettings);
            }

            if (incidentTrigger.ComputerDownProperties != null)
            {
                // Reason must have at least one flag set, because None means no computer-down
                // reason was chosen.
                if (incidentTrigger.ComputerDownProperties.Reason == eComputerDownFlags.None)
                {
                    throw new ArgumentException("At least one computer down reason should be added");
                }

                VerifyValidTimeBetweenIncidents(incidentTrigger.ComputerDownProperties.TriggerMdt, FolderTreeSync.TriggerMapper.ToTimeUnits(incidentTrigger.ComputerDownProperties.TriggerMdt));
            }

            if (incidentTrigger.SessionStateChangedProperties != null)
            {
                VerifyValidTimeBetweenIncidents(incidentTrigger.SessionStateChangedProperties.TriggerMdt, FolderTreeSync.TriggerMapper.ToTimeUnits(incidentTrigger.SessionStateChangedProperties.TriggerMdt));
            }
        }

        /// <summary>
        /// Compares triggerName against every existing trigger, ignoring case, so "CPU" clashes
        /// with "cpu". Passing excludedTriggerId skips that trigger, which lets an existing trigger
        /// keep its own name; with null, every trigger is compared.
        /// </summary>
        private static void VerifyValidTriggerName(string triggerName, Guid? excludedTriggerId = null)
        {
            // ToList takes a snapshot of the collection before it is scanned.
            if (AlertsFactory.Current.triggersCollection.ToList().Any(item => (excludedTriggerId == null || item.Id != excludedTriggerId) && item.TriggerName.Equals(triggerName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ArgumentException($"Trigger with {triggerName} name already exists");
            }

            // Reached only when no trigger has the name.
            log.Debug($"Trigger with {triggerName} name wasn't found");
        }

        /// <summary>
        /// Checks each action in turn: whether its type is supported, whether it needs or may have
        /// a template, whether the template format fits, and whether its resend settings are
        /// allowed. The first action that fails stops the loop.
        /// </summary>
        private static void VerifyTriggerActions(IEnumerable<TriggerActionModel> actions, eIncidentType incidentType, paConsoleEngine nP)
        {
            // Templates are fetched once before the loop and looked up by template ID for each
            // action.
            Dictionary<string, TemplateModel> emailTemplates = nP.EmailTemplateManager.GetTemplatesDictionary();

            foreach (var action in actions)
            {
                // Active incident task types are rejected outright, whatever the support check
                // would say.
                if (ActiveIncidentTaskTypes.Contains(action.TriggerActionType) ||
                    !TriggerAction.TaskTypeIsSupported(action.TriggerActionType, incidentType, nP))
                {
                    throw new ArgumentException($"{action.TriggerActionType} action type is not supported for {incidentType} trigger type");
                }

                // Passive task types must name a template; other types may leave it blank.
                if (string.IsNullOrWhiteSpace(action.TemplateId) && PassiveIncidentTaskTypes.Contains(action.TriggerActionType))
                {
                    throw new ArgumentException($"Template is required for {action.TriggerActionType} action type");
                }

                if (!string.IsNullOrWhiteSpace(action.TemplateId))
                {
                    if (!AllIncidentTaskTypes.Contains(action.TriggerActionType))
                    {
                        throw new ArgumentException($"Template is not supported for {action.TriggerActionType} action type");
                    }

                    if (!emailTemplates.TryGetValue(action.TemplateId, out var template))
                    {
                        throw new ArgumentException($"Action template with {action.TemplateId} ID was not found");
                    }

                    // The template format must match the action: TaskLaunchPowerShellScript needs
                    // a Text template, and every other action needs a non-Text one. For example,
                    // TaskSendEmail with a Text template fails here.
                    if ((action.TriggerActionType == eIncidentTaskType.TaskLaunchPowerShellScript && template.FormatType != TemplateFormatType.Text) ||
                        (action.TriggerActionType != eIncidentTaskType.TaskLaunchPowerShellScript && template.FormatType == TemplateFormatType.Text))
                    {
                        throw new ArgumentException($"Action template with {action.TemplateId} ID has incorrect type");
                    }
                }

                // Resend settings are accepted only on TaskSendEmail. Their interval gets the same
                // limit of 100 units, and MaxRepetitions must be from 0 to 100 inclusive.
                if (action.ResendBehavior != null)
                {
                    if (action.TriggerActionType != eIncidentTaskType.TaskSendEmail)
                    {
                        throw new ArgumentException($"Resend behavior is not supported for {action.TriggerActionType} action type");
                    }

                    VerifyValidTimeBetweenIncidents(action.ResendBehavior.Interval, FolderTreeSync.TriggerMapper.ToTimeUnits(action.ResendBehavior.Interval));
                    if (action.ResendBehavior.MaxRepetitions > 100 ||
                        action.ResendBehavior.MaxRepetitions < 0)
                    {
                        throw new ArgumentException($"Resend behavior MaxRepetitions should be in interval from 0 to {100}]");
                    }
                }
            }
        }

        /// <summary>
        /// Converts the TimeSpan into the given unit and rejects it when the integer part is above
        /// 100. For example, 100.9 hours truncates to 100 and passes, while 101 hours fails. A unit
        /// the switch does not list leaves the value at 0, so it passes.
        /// </summary>
        private static void VerifyValidTimeBetweenIncidents(TimeSpan timeBetweenIncidents, TimeUnits timeUnits)
        {
            double timeSpan = 0.0;
            switch (timeUnits)
            {
                case TimeUnits.Seconds:
                    timeSpan = timeBetweenIncidents.TotalSeconds; break;
                case TimeUnits.Minutes:
                    timeSpan = timeBetweenIncidents.TotalMinutes; break;
                case TimeUnits.Hours:
                    timeSpan = timeBetweenIncidents.TotalHours; break;
                case TimeUnits.Days:
                    timeSpan = timeBetweenIncidents.TotalDays; break;
            }

            // The cast truncates toward zero, so any fraction above 100 is ignored.
            if ((int)timeSpan > 100)
            {
                throw new ArgumentException($"Time interval should be less than or equal to {100} {timeUnits}");
            }
        }

        /// <summary>
        /// Groups the folders by GUID and fails if any group has more than one member; an empty
        /// list passes. It is called for both the included and the excluded lists.
        /// </summary>
        private static void VerifyScopeFolders(IEnumerable<TriggerScopeFolderModel> includedFolders)
        {
            if (includedFolders.GroupBy(f => f.FolderGuid).Any(g => g.Count() > 1))
            {
                throw new ArgumentException("Duplicate scopes found. Ensure that each scope has unique values.");
            }
        }

        /// <summary>
        /// Checks the stress time first, then which fields may be set for the ScheduleType, then
        /// the ranges for each schedule type.
        /// </summary>
        private static void VerifyTriggerSchedule(ScheduleTriggerSettingsModel scheduleTriggerSettings)
        {
            VerifyValidTimeBetweenIncidents(scheduleTriggerSettings.TriggerStressMdt, scheduleTriggerSettings.TimeUnits);

            // EndTime counts as set when it is later than DateTime.MinValue, and only Periodic
            // schedules accept it.
            if (scheduleTriggerSettings.EndTime > DateTime.MinValue && scheduleTriggerSettings.ScheduleType != SchedulerType.Periodic)
            {
                throw new ArgumentException($"EndTime is not supported for {scheduleTriggerSettings.ScheduleType} schedule type");
            }

            if (scheduleTriggerSettings.StartTime < MinScheduleTime)
            {
                throw new ArgumentException($"Start time min value is {MinScheduleTime}");
            }

            // MonthlyBy.Weeks is valid only together with a Monthly schedule.
            if (scheduleTriggerSettings.MonthlyBy == MonthlyBy.Weeks && scheduleTriggerSettings.ScheduleType != SchedulerType.Monthly)
            {
                throw new ArgumentException($"{scheduleTriggerSettings.MonthlyBy} monthly by type is not supported for {scheduleTriggerSettings.ScheduleType} schedule type");
            }

            // WeeklyDays may be filled only for Weekly schedules, or for Monthly schedules whose
            // MonthlyBy is Weeks.
            if (scheduleTriggerSettings.WeeklyDays.Any())
            {
                if (scheduleTriggerSettings.ScheduleType != SchedulerType.Weekly &&
                    scheduleTriggerSettings.ScheduleType != SchedulerType.Monthly)
                {
                    throw new ArgumentException($"WeeklyDays is not supported for {scheduleTriggerSettings.ScheduleType} schedule type");
                }

                if (scheduleTriggerSettings.ScheduleType == SchedulerType.Monthly && scheduleTriggerSettings.MonthlyBy != MonthlyBy.Weeks)
                {
                    throw new ArgumentException($"WeeklyDays is not supported for {scheduleTriggerSettings.ScheduleType} schedule type when MonthlyBy is {scheduleTriggerSettings.MonthlyBy}");
                }
            }

            // For schedules that are not monthly, the month, week and monthly-day flags must all
            // be None. For Monthly, only the flags that match MonthlyBy may be set.
            if (scheduleTriggerSettings.ScheduleType != SchedulerType.Monthly)
            {
                if (scheduleTriggerSettings.Months != eMonthsFlags.None)
                {
                    throw new ArgumentException($"{scheduleTriggerSettings.Months} months are not supported for {scheduleTriggerSettings.ScheduleType} schedule type");
                }

                if (scheduleTriggerSettings.Weeks != eWeeksFlags.None)
                {
                    throw new ArgumentException($"{scheduleTriggerSettings.Weeks} weeks are not supported for {scheduleTriggerSettings.ScheduleType} schedule type");
                }

                if (scheduleTriggerSettings.MonthlyDays != eDateInternalFlags.None)
                {
                    throw new ArgumentException($"{scheduleTriggerSettings.MonthlyDays} monthly days are not supported for {scheduleTriggerSettings.ScheduleType} schedule type");
                }
            }
            else
            {
                if (scheduleTriggerSettings.Weeks != eWeeksFlags.None && scheduleTriggerSettings.MonthlyBy != MonthlyBy.Weeks)
                {
                    throw new ArgumentException($"{scheduleTriggerSettings.Weeks} weeks are not supported for {scheduleTriggerSettings.ScheduleType} schedule type when MonthlyBy is {scheduleTriggerSettings.MonthlyBy}");
                }

                if (scheduleTriggerSettings.MonthlyDays != eDateInternalFlags.None && scheduleTriggerSettings.MonthlyBy != MonthlyBy.Days)
                {
                    throw new ArgumentException($"{scheduleTriggerSettings.MonthlyDays} monthly days are not supported for {scheduleTriggerSettings.ScheduleType} schedule type when MonthlyBy is {scheduleTriggerSettings.MonthlyBy}");
                }
            }

            // Ranges for each type; a ScheduleType that is not listed here gets no further check.
            switch (scheduleTriggerSettings.ScheduleType)
            {
                case SchedulerType.Daily:
                    // Daily intervals are measured in TotalDays and must be from 1 to 365
                    // inclusive, so 36 hours (1.5 days) passes and 12 hours fails.
                    if (scheduleTriggerSettings.Interval.TotalDays < 1 || scheduleTriggerSettings.Interval.TotalDays > 365)
                    {
                        throw new ArgumentException($"The interval must be between {1} and {DaysPerYear} days");
                    }

                    break;
                case SchedulerType.Periodic:
                    if ((long)scheduleTriggerSettings.TriggerRecordType == 65536L)
                    {
                        throw new ArgumentException($"{scheduleTriggerSettings.ScheduleType} schedule type is not supported for {scheduleTriggerSettings.TriggerRecordType} record type");
                    }

                    // Periodic intervals must be from 5 to 1440 minutes inclusive, so 4.5 minutes
                    // fails and exactly 1440 passes.
                    if (scheduleTriggerSettings.Interval.TotalMinutes < 5 || scheduleTriggerSettings.Interval.TotalMinutes > 1440)
                    {
                        throw new ArgumentException($"The interval must be between {5} and {MaxMinuteInterval} minutes");
                    }

                    // A Periodic schedule needs an end time no earlier than MinScheduleTime and no
                    // earlier than its start; a start equal to the end passes.
                    if (scheduleTriggerSettings.EndTime < MinScheduleTime)
                    {
                        throw new ArgumentException($"End time min value is {MinScheduleTime}");
                    }

                    if (scheduleTriggerSettings.StartTime > scheduleTriggerSettings.EndTime)
                    {
                        throw new ArgumentException("End time cannot be earlier than start time");
                    }

                    break;
                case SchedulerType.Weekly:
                    // Weekly intervals are checked in days, from 7 to 364, which is 1 to 52 weeks
                    // when the interval is whole weeks. At least one weekday must also be chosen.
                    if (scheduleTriggerSettings.Interval.TotalDays < 7 || scheduleTriggerSettings.Interval.TotalDays > 364)
                    {
                        throw new ArgumentException($"The interval must be between {1} and {52} weeks");
                    }

                    if (!scheduleTriggerSettings.WeeklyDays.Any())
                    {
                        throw new ArgumentException("At least one day of the week must be selected");
                    }

                    break;
                case SchedulerType.Monthly:
                    if (scheduleTriggerSettings.Months == eMonthsFlags.None)
                    {
                        throw new ArgumentException("At least one month must be selected");
                    }

                    // MonthlyBy.Days needs at least one day flag, and MonthlyBy.Weeks needs a week
                    // flag and a weekday. Other MonthlyBy values get no check here.
                    switch (scheduleTriggerSettings.MonthlyBy)
                    {
                        case MonthlyBy.Days when scheduleTriggerSettings.MonthlyDays == eDateInternalFlags.None:
                            throw new ArgumentException("At least one day of the month must be selected");
                        case MonthlyBy.Weeks:
                            if (scheduleTriggerSettings.Weeks == eWeeksFlags.None)
                            {
                                throw new ArgumentException("At least one week of the month must be selected");
                            }

                            if (!scheduleTriggerSettings.WeeklyDays.Any())
                            {
                                throw new ArgumentException("At least one day of the week must be selected");
                            }

                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// For each action on the model, passes 0, the action's ID and its resend behavior to
        /// SetResendingBehaviorSettingsForActions along with the target list.
        /// </summary>
        private async Task SetTaskResendBehaviorSettings(IncidentTriggerModel triggerModel, List<TriggerActionModel> actions)
        {
            foreach (var action in triggerModel.Actions)
            {
                SetResendingBehaviorSettingsForActions(0, action.Id, action.ResendBehavior, actions);
            }
        }

        /// <summary>
        /// Turns each request into a TriggerActionModel through SupportedTask.Create. Resend
        /// settings are attached only when the request has them and is TaskSendEmail, so resend
        /// settings on other types are left off. A null request list gives an empty list.
        /// </summary>
        private List<TriggerActionModel> GenerateTriggerActionModels(IEnumerable<AddTriggerActionRequest> actionModels,
            eIncidentType incidentType, eEntityType? entityType)
        {
            return actionModels?.Select(action =>
            {
                var supportedActionModel = action.ResendBehavior != null && action.TriggerActionType == eIncidentTaskType.TaskSendEmail
                    ? new TriggerActionModel(SupportedTask.Create(action, incidentType, entityType),
                        new SendEmailResendBehaviorSettings(action.ResendBehavior))
                    : new TriggerActionModel(SupportedTask.Create(action, incidentType, entityType));
                return supportedActionModel;
            }).ToList() ?? new List<TriggerActionModel>();
        }
    }
}
