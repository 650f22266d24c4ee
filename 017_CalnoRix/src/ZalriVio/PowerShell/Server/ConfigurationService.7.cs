/*
 * Checks trigger input before it is stored: schedule settings are tested against the rules of
 * their schedule type, incident triggers against their actions and related trigger, and action
 * requests are turned into action models. ValidateScheduleSettings is static and throws an
 * ArgumentException at the first rule broken. SaveIncidentTrigger's body only performs checks. It
 * expects the action list that ConvertTriggerActions builds, which is never null. The
 * related-trigger check reads a full export through the _exportData delegate, so it is the only
 * asynchronous step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading.Tasks;
using AppLoadTimeTracing;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.Exports;
using ZalriVio.ConfigurationModels.Models.Incidents;
using ZalriVio.ConfigurationModels.Models.Organization;
using ZalriVio.ConfigurationModels.Models.Sites;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.ConfigurationModels.Models.Triggers.Records;
using ZalriVio.ConfigurationModels.Models.Triggers.Records.RecordTypes;
using ZalriVio.Core.Trace;
using ZalriVio.Common;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common;
using ZalriVio.PowerShell.Common.Contract;
using ZalriVio.PowerShell.Common.Contract.Configuration;
using ZalriVio.PowerShell.Common.Contract.Configuration.Exports;
using ZalriVio.PowerShell.Common.Contract.Configuration.Incidents;
using ZalriVio.PowerShell.Common.Contract.GPU;
using ZalriVio.PowerShell.Common.Contract.Sites;
using ZalriVio.PowerShell.Common.Contract.Triggers;
using ZalriVio.PowerShell.Common.Contract.TriggersAddOn;
using ZalriVio.PowerShell.Common.Contract.Triggers.Records;
using ZalriVio.PowerShell.Common.Contract.Triggers.Records.RecordTypesData;
using ZalriVio.PowerShell.Common.Exceptions;
using ZalriVio.PowerShell.Common.Helpers;
using ZalriVio.PowerShell.Common.Interfaces;
using ZalriVio.PowerShell.Common.Requests.Configuration;
using ZalriVio.PowerShell.Configuration;
using ZalriVio.PowerShell.Server.Constants;
using ZalriVio.PowerShell.Server.Elements;
using ZalriVio.PowerShell.Server.Extenstions;
using ZalriVio.Tools.WebSocket.Client;
using ZalriVio.WebSocket.Client;
using ZalriVio.WebSocket.Client.Common;
using ZalriVio.WebSocket.Client.Contract.Configuration;
using ZalriVio.WebSocket.Client.Messaging;
using ZalriVio.WebSocket.Client.Util;
using HorizonCommon;
using LibUserManagement;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Account_Management;
using empty = ZalriVio.WebSocket.Client.Util.empty;

namespace ZalriVio.PowerShell.Server
{
    /// <summary>
    /// Provides configuration related data and operations.
    /// </summary>
    public partial class ConfigurationService : SecuredBasePowerShellService<ZalriVio.PowerShell.Configuration.IConfigurationService>
        , ICloudConnectionService
        , IPowershellService
        , IEucConnectionService
        , IOrganizationSettingsService
        , ISitesService
        , ITriggerSchedulesService
        , ITriggerTemplatesService
        , IIncidentTriggerService
        , ISharedCredentialaService
        , IExportRuleService
        , ZalriVio.PowerShell.Configuration.IConfigurationService
        , IPermissionsService
        , IBuiltInSyncService
        , IAgentSettingsService
        , IGpuMonitoringService
    {
        /// <summary>
        /// Cross-field rules run first and the per-type range checks after them, so when several
        /// fields are wrong, the message the caller sees comes from the earliest failing check in
        /// this order.
        /// </summary>
        private static void ValidateScheduleSettings(ScheduleTriggerSettingsModel value) 
        {
            // The time-between-incidents check runs before any schedule-type rule, so an invalid
            // value there is reported even when other fields are also wrong.
            VerifyValidTimeBetweenIncidents(value.TriggerStressMdt, value.TimeUnits);
            // An EndTime left at default(DateTime) counts as unset; any later value counts as set
            // and is accepted only for DailyRecurringEvent.
            if (value.EndTime > default(DateTime))
            {
                if (value.ScheduleType != SchedulerType.DailyRecurringEvent)
                {
                    throw new ArgumentException($"EndTime is not supported for {value.ScheduleType} schedule type");
                }
            }
            // Applies to every schedule type, whatever its other fields hold.
            if (value.StartTime < MinScheduleTime)
            {
                throw new ArgumentException($"Start time min value is {MinScheduleTime}");
            }
            // Choosing weeks as the monthly mode only makes sense for a Monthly schedule.
            if (value.MonthlyBy == MonthlyBy.Weeks)
            {
                if (value.ScheduleType != SchedulerType.Monthly)
                {
                    throw new ArgumentException($"{value.MonthlyBy} monthly by type is not supported for {value.ScheduleType} schedule type");
                }
            }
            // WeeklyDays is accepted for Weekly and for Monthly by weeks, and rejected for every
            // other combination.
            if (value.WeeklyDays.Any())
            {
                if (!(value.ScheduleType == SchedulerType.Weekly
                    || value.ScheduleType == SchedulerType.Monthly))
                {
                    throw new ArgumentException($"WeeklyDays is not supported for {value.ScheduleType} schedule type");
                }
                if (value.ScheduleType == SchedulerType.Monthly
                    && value.MonthlyBy != MonthlyBy.Weeks)
                {
                    throw new ArgumentException($"WeeklyDays is not supported for {value.ScheduleType} schedule type when MonthlyBy is {value.MonthlyBy}");
                }
            }
            // Non-Monthly types must leave all three monthly flag sets at None; for Monthly, Weeks
            // is allowed only with MonthlyBy.Weeks and MonthlyDays only with MonthlyBy.Days.
            if (value.ScheduleType != SchedulerType.Monthly)
            {
                if (value.Months != eMonthsFlags.None) { throw new ArgumentException($"{value.Months} months are not supported for {value.ScheduleType} schedule type"); }
                if (value.Weeks != eWeeksFlags.None) { throw new ArgumentException($"{value.Weeks} weeks are not supported for {value.ScheduleType} schedule type"); }
                if (value.MonthlyDays != eDateInternalFlags.None) { throw new ArgumentException($"{value.MonthlyDays} monthly days are not supported for {value.ScheduleType} schedule type"); }
            }
            else
            {
                if (value.Weeks != eWeeksFlags.None && value.MonthlyBy != MonthlyBy.Weeks)
                {
                    throw new ArgumentException($"{value.Weeks} weeks are not supported for {value.ScheduleType} schedule type when MonthlyBy is {value.MonthlyBy}");
                }
                if (value.MonthlyDays != eDateInternalFlags.None && value.MonthlyBy != MonthlyBy.Days)
                {
                    throw new ArgumentException($"{value.MonthlyDays} monthly days are not supported for {value.ScheduleType} schedule type when MonthlyBy is {value.MonthlyBy}");
                }
            }

            // Interval is a TimeSpan, and each type reads it in its own unit through the
            // fractional Total* properties.
            switch (value.ScheduleType)
            {
                case SchedulerType.Daily:
                    // TotalDays is fractional, so 36 hours (1.5 days) passes while 12 hours (0.5
                    // days) fails.
                    if (value.Interval.TotalDays < 1 || value.Interval.TotalDays > DaysPerYear)
                    {
                        throw new ArgumentException($"The interval must be between {1} and {DaysPerYear} days");
                    }
                    break;

                case SchedulerType.DailyRecurringEvent:
                    // A recurring event within the day cannot be combined with the SecondsToken
                    // record type.
                    if (value.TriggerRecordType == TriggerRecordType.SecondsToken)
                    {
                        throw new ArgumentException($"{value.ScheduleType} schedule type is not supported for {value.TriggerRecordType} record type");
                    }
                    // Minutes are compared fractionally as well, so an interval of 4 minutes 30
                    // seconds (4.5) fails the lower bound of 5.
                    if (value.Interval.TotalMinutes < 5 || value.Interval.TotalMinutes > MaxMinuteInterval)
                    {
                        throw new ArgumentException($"The interval must be between {5} and {MaxMinuteInterval} minutes");
                    }
                    // This type needs a real end time; an EndTime left at default fails here
                    // unless MinScheduleTime is itself the default.
                    if (value.EndTime < MinScheduleTime)
                    {
                        throw new ArgumentException($"End time min value is {MinScheduleTime}");
                    }
                    // A start equal to the end passes; only an end strictly before the start is
                    // rejected.
                    if (value.StartTime > value.EndTime)
                    {
                        throw new ArgumentException("End time cannot be earlier than start time");
                    }
                    break;

                case SchedulerType.Weekly:

                    const int maxIntervalWeeks = 52;
                    // The limit is checked in days, 7 to 364, and whole weeks are not required, so
                    // a 10-day interval passes even though the message speaks of 1 to 52 weeks.
                    if (value.Interval.TotalDays < 7 || value.Interval.TotalDays > maxIntervalWeeks * 7)
                    {
                        throw new ArgumentException($"The interval must be between {1} and {maxIntervalWeeks} weeks");
                    }
                    // A weekly schedule with no weekday would never fire, so at least one day is
                    // required.
                    if (!value.WeeklyDays.Any())
                    {
                        throw new ArgumentException("At least one day of the week must be selected");
                    }
                    break;

                case SchedulerType.Monthly:
                    // Every monthly schedule needs at least one month, and then needs the day or
                    // week selection that matches its MonthlyBy mode.
                    if (value.Months == eMonthsFlags.None)
                    {
                        throw new ArgumentException("At least one month must be selected");
                    }
                    // Any MonthlyBy value other than Days or Weeks gets no further check here.
                    switch (value.MonthlyBy)
                    {
                        case MonthlyBy.Days:
                            if (value.MonthlyDays == eDateInternalFlags.None)
                            {
                                throw new ArgumentException("At least one day of the month must be selected");
                            }
                            break;
                        // Monthly by weeks needs both parts of a date such as the second Tuesday:
                        // a week of the month and a day of the week.
                        case MonthlyBy.Weeks:
                            if (value.Weeks == eWeeksFlags.None)
                            {
                                throw new ArgumentException("At least one week of the month must be selected");
                            }
                            if (!value.WeeklyDays.Any())
                            {
                                throw new ArgumentException("At least one day of the week must be selected");
                            }
                            break;
                    }
                    break;
                    
            }
        }

        /// <summary>
        /// Enforces the consistency rules for an incident trigger and throws an ArgumentException
        /// at the first rule broken. An active trigger needs at least one action, a machine
        /// computer type allows only test actions, RefPointExceed needs a related trigger, and any
        /// related trigger set must exist.
        /// </summary>
        private async Task SaveIncidentTrigger(IncidentTriggerModel incidentTrigger, List<TriggerActionModel> triggerActions)
        {
            // An inactive trigger may have a null or empty action list; only an active one is
            // rejected for having no actions.
            if (incidentTrigger.IsActive && (triggerActions == null || !triggerActions.Any()))
            {
                throw new ArgumentException("Active incident trigger must be with ZalriVio action");
            }
            // A single action of any type other than AgentTestAction rejects a machine computer
            // type; an empty list has no such action and passes.
            if(ZalriVioActionHelper.GetZalriVioActionTypes(triggerActions).Any(t => t != ZalriVioActionType.AgentTestAction)
                && incidentTrigger.ComputerType.IsMachine())
            {
                throw new ArgumentException("Incident of type Machine is suppported only with ZalriVio action of type Test");
            }
            // This rule only checks that an id is set; whether that trigger exists is tested
            // separately below.
            if (incidentTrigger.IncidentType == eIncidentType.RefPointExceed
                && incidentTrigger.RelatedTriggerId == Guid.Empty)
            {
                throw new ArgumentException($"Related session trigger must be set with incident of type {eIncidentType.RefPointExceed}");
            }

            // The lookup reads a full export that leaves out deleted items, flattens every site's
            // triggers into one sequence and matches only on Id. A deleted trigger is therefore
            // reported as not found, and the cost grows with the number of sites and triggers.
            if (incidentTrigger.RelatedTriggerId != Guid.Empty)
            {
                var all = await this._exportData(new ExportRequest() { WithDeleted = false });
                var related = all.SitesTriggers
                    .SelectMany(x => x.SiteTriggers)
                    .FirstOrDefault(x => x.Id == incidentTrigger.RelatedTriggerId);
                if (related == null)
                {
                    throw new ArgumentException($"Related trigger is not found");
                }
            }
        }

        /// <summary>
        /// A null actions sequence yields an empty list rather than null, so callers can enumerate
        /// the result without a null check.
        /// </summary>
        private List<TriggerActionModel> ConvertTriggerActions(IEnumerable<AddTriggerActionRequest> actions, eIncidentType incidentType, eEntityType? incidentScope)
        {
            var result = actions?.Select(item =>
            {
                if (_isActionIdAutoGenerated(item.ActionId))
                {
                   return ZalriVioActionHelper.BuildEmptyAction<TriggerActionModel>(item.ZalriVioActionType);
                }

                // Any other id refers to an existing action. It is fetched, given the name from
                // the request and wrapped in TriggerActionModelWithAction.
                var action = GetActionById(item.ActionId);
                action.Name = item.ActionName;
                return new TriggerActionModelWithAction(action);
            })?.ToList() ?? new List<TriggerActionModel>();
            return result;
        }
    }
}
