/*
 * Exposes trigger configuration as a queryable virtual table named "TriggersConfiguration".
 * Discover yields one row per trigger, first the custom triggers from the public configuration,
 * then the common triggers converted to the same legacy model, each tagged with its source label.
 * DefineFields maps each column to a lambda over a row and hands enum, filter, schedule and folder
 * formatting to a lazily created helper or to the static scheduled-trigger UI helper. Columns that
 * read optional sub-settings (advanced, stress, computer down, session state, schedule) check for
 * a missing object first and return an empty string or a default value.
 */
using System;
using System.Collections;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.Triggers;
using ZalriVio.PowerShell.Common.Models;
using CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records.DB.VirtualTables.Helpers;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    /// <summary>
    /// Supplies the table name, the row source and the column definitions that the base class
    /// needs.
    /// </summary>
    public class TriggersConfigurationVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// The helper is only built when DefineFields first reads Value, and every column lambda
        /// then captures that one instance.
        /// </summary>
        private readonly Lazy<TriggersVirtualTableHelper> _lazyTriggersVirtualHelper = new Lazy<TriggersVirtualTableHelper>(() => new TriggersVirtualTableHelper());

        public TriggersConfigurationVirtualTable()
        {
        }

        public override string Name => "TriggersConfiguration";

        /// <summary>
        /// Because this is an iterator, both services are resolved only when enumeration starts,
        /// not when Discover is called. Custom rows always come before common rows.
        /// </summary>
        public override IEnumerable Discover()
        {
            // Only the Values of the trigger dictionary are used, so row order follows the
            // dictionary's enumeration order.
            var customTriggers = ServiceDirector.TryGetService<IPublicConfiguration>().PublicConfig.IncidentsConfiguration.Triggers.Values;
            var commonTriggers = ServiceDirector.TryGetService<ICommonIncidentTriggersComponent>().CommonTriggers.Values;
            foreach (var trigger in customTriggers)
            {
                yield return new TriggerRow
                {
                    SourceCollection = "custom",
                    TriggerConfig = trigger,
                };
            }
            foreach (var trigger in commonTriggers)
            {
                yield return new TriggerRow
                {
                    SourceCollection = "common",
                    TriggerConfig = trigger.CreateLegacyModel()
                };
            }
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            // Read once here so that all the lambdas below close over the same helper.
            var helper = _lazyTriggersVirtualHelper.Value;
            Define(builder, "Id", (TriggerRow x) => x.TriggerConfig.TriggerID, description: "Trigger identifier");
            Define(builder, "Name", (TriggerRow x) => x.TriggerConfig.TriggerName, description: "The name of the trigger");
            // Enabled is numeric and only exactly 1 maps to true, so 0 or 2 both give false.
            Define(builder, "IsEnabled", (TriggerRow x) => x.TriggerConfig.Enabled == 1, description: "Indicates whether this trigger is enabled or disabled");

            Define(builder, "TriggerType", (TriggerRow x) => helper.GetEnumDescription(x.TriggerConfig.TriggerTypeEnum), description: "The type of trigger, i.e. Advanced, Process Started.");
            // IsCommon comes from the config itself, while TriggerSource comes from which
            // collection yielded the row, so the two columns can differ.
            Define(builder, "IsCommon", (TriggerRow x) => x.TriggerConfig.IsCommon, description: "Indicates if the trigger is from the community collection");
            Define(builder, "TriggerSource", (TriggerRow x) => x.SourceCollection, description: "Indicates if the trigger is custom or common");
            // Advanced status is taken from whether AdvancedTriggerSettings is present, not from
            // TriggerTypeEnum.
            Define(builder, "IsAdvancedTrigger", (TriggerRow x) => x.TriggerConfig.AdvancedTriggerSettings != null, description: "Indicates if the trigger is an Advanced Trigger");
            Define(builder, "IsScheduledTrigger", (TriggerRow x) => x.TriggerConfig.IsScheduledTrigger, description: "Indicates if the trigger is an Scheduled Trigger");
            Define(builder, "IsVolatileFolder", (TriggerRow x) => x.TriggerConfig.IsVolatileFolder, description: "Indicates if this trigger is relevant for volatile folders");

            Define(builder, "LastModifiedTime", (TriggerRow x) => x.TriggerConfig.LastModifiedTime, description: "The date and time of the last time the trigger configuration was changed");
            Define(builder, "MinTimeBetweenIncidents", (TriggerRow x) => x.TriggerConfig.MinTimeBetweenIncidents, description: "Minimum time between incidents time amount, i.e. if it's 5 minutes and there's another same incident, it will not be reported to the cloud");
            Define(builder, "TableName", (TriggerRow x) => x.TriggerConfig.TableName, description: "The schema table defined for the trigger i.e. Folders, Computers");
            // The helper receives the whole config along with the filter, and FromFilter uses the
            // same method with a different filter.
            Define(builder, "Filter", (TriggerRow x) => helper.GetFilter(x.TriggerConfig, x.TriggerConfig.Filter), description: "The filter conditions of the trigger");
            Define(builder, "OperationTimesName", (TriggerRow x) => helper.GetSchedule(x.TriggerConfig.IncidentScheduleID), description: "The schedule type of the trigger, i.e. \"All Days\", \"Weekdays\"");
            Define(builder, "ScopeExclusions", (TriggerRow x) => helper.GetScopeFolders(x.TriggerConfig.TriggerScopeExcludedFolders), description: "The folders in the scope that were excluded");
            Define(builder, "ScopeInclusions", (TriggerRow x) => helper.GetScopeFolders(x.TriggerConfig.TriggerScopeIncludedFolders), description: "The folders in the scope that were included");
            // The whole config is passed, so the helper gathers the actions itself rather than
            // this code choosing a field.
            Define(builder, "FollowUpActions", (TriggerRow x) => helper.GetFollowupActions(x.TriggerConfig), description: "The Follow-Up actions of the trigger, i.e. \"Email\", \"Run an action\"");
            Define(builder, "CreationTime", (TriggerRow x) => x.TriggerConfig.CreationTime, description: "The date and time when the trigger was created");
            Define(builder, "MinDurationTime", (TriggerRow x) => helper.GetMinimumDurationTime(x.TriggerConfig), description: "The minimum duration time in format of HH:MM:SS");

            Define(builder, "IsStressLevelTrigger", (TriggerRow x) => x.TriggerConfig.TriggerStressRecordSettings != null, description: "Indicates if this is a stress level trigger");
            // The null check keeps the column a string for triggers without stress settings, where
            // it yields an empty string instead of calling the helper.
            Define(builder, "StressLevel", (TriggerRow x) => x.TriggerConfig.TriggerStressRecordSettings == null ? string.Empty : helper.GetStressLevel(x.TriggerConfig.TriggerStressRecordSettings.TriggerStressLevelEnum), description: "The stress level of the stress level trigger, i.e. \"Low\", \"Medium\", \"High\"");
            Define(builder, "StressLevelTriggerRecordType", (TriggerRow x) => x.TriggerConfig.TriggerStressRecordSettings == null ? string.Empty : helper.GetRecordTypeFromEnum(x.TriggerConfig.TriggerStressRecordSettings.TriggerStressRecordTypeEnum), description: "The record type selected for stress trigger inspection");
            Define(builder, "Reason", (TriggerRow x) => x.TriggerConfig.ComputerDownProperties == null ? string.Empty : helper.GetComputerDownReason(x.TriggerConfig.ComputerDownProperties.ReasonEnum), description: "The reason for which the \"computer down trigger\" should fire");
            // FromState and ToState both return an empty string when SessionStateChangedProperties
            // is absent and otherwise format the state enum through the helper.
            Define(builder, "FromState", (TriggerRow x) => x.TriggerConfig.SessionStateChangedProperties == null ? string.Empty : helper.GetSessionState(x.TriggerConfig.SessionStateChangedProperties?.FromSateEnum), description: "The \"From State\" selected for session trigger inspection");
            Define(builder, "ToState", (TriggerRow x) => x.TriggerConfig.SessionStateChangedProperties == null ? string.Empty : helper.GetSessionState(x.TriggerConfig.SessionStateChangedProperties?.ToStateEnum), description: "The \"To State\" selected for session trigger inspection");

            // A trigger without advanced settings reports false here rather than null.
            Define(builder, "IncludeComputers", (TriggerRow x) => x.TriggerConfig.AdvancedTriggerSettings?.IncludeComputers ?? false, description: "The option for the Advanced trigger to have the trigger firing in case of a new record addition");
            Define(builder, "FromFilter", (TriggerRow x) => x.TriggerConfig.AdvancedTriggerSettings == null ? string.Empty : helper.GetFilter(x.TriggerConfig, x.TriggerConfig.AdvancedTriggerSettings?.FromFilter), description: "The \"From Filter\" defined in advanced trigger");
            Define(builder, "AdvancedTriggerRecordType", (TriggerRow x) => x.TriggerConfig.AdvancedTriggerSettings == null ? string.Empty : helper.GetRecordTypeFromEnum(x.TriggerConfig.AdvancedTriggerSettings.TriggerStressRecordTypeEnum), description: "The record type selected for stress trigger inspection, i.e Machine, Process");

            // TriggerScheduleSettings is dereferenced without a null check, so any trigger with
            // IsScheduledTrigger true is expected to carry schedule settings.
            Define(builder, "ScheduleType", (TriggerRow x) => x.TriggerConfig.IsScheduledTrigger == false
                ? string.Empty
                : helper.GetEnumDescription(x.TriggerConfig.TriggerScheduleSettings.ScheduleTypeEnum), description: "The schedule type of the \"scheduled trigger\" description");
            // Non-scheduled rows get TimeSpan.Zero here and DateTime.MinValue for StartTime and
            // EndTime, not null, so the column types stay value types.
            Define(builder, "Interval", (TriggerRow x) => x.TriggerConfig.TriggerScheduleSettings?.Interval ?? default(TimeSpan), description: "The interval of the scheduled trigger, i.e. 5 minutes in \"Per Minute\", 2 days in \"Daily\" ");
            Define(builder, "StartTime", (TriggerRow x) => x.TriggerConfig.TriggerScheduleSettings?.StartTime ?? default(DateTime), description: "The date and time of a scheduled trigger, the initial scheduled time to start running");
            Define(builder, "EndTime", (TriggerRow x) => x.TriggerConfig.TriggerScheduleSettings?.EndTime ?? default(DateTime), description: "The date and time that \"Per Minute\" scheduled trigger should stop running");
            // The Day of each WeeklyDays entry is collected into a list before formatting, and a
            // missing WeeklyDays gives an empty string just as a non-scheduled trigger does.
            Define(builder, "WeekDays", (TriggerRow x) => x.TriggerConfig.IsScheduledTrigger == false || x.TriggerConfig.TriggerScheduleSettings.WeeklyDays == null
                ? string.Empty 
                : UIScheduledTriggersTriggerHelper.InitWeeklyDays(x.TriggerConfig.TriggerScheduleSettings.WeeklyDays.Values.Select(d => d.Day).ToList(), true), description: "The days of the week of the weekly/monthly scheduled trigger, i.e. Sunday, Monday");
            // MonthlyWeeksNumbers, MonthlyDays and MonthsNumbers turn flag enums into strings and
            // rely on the same rule that scheduled triggers carry settings.
            Define(builder, "MonthlyWeeksNumbers", (TriggerRow x) => x.TriggerConfig.IsScheduledTrigger == false ? string.Empty : UIScheduledTriggersTriggerHelper.WeeksFlagsToString(x.TriggerConfig.TriggerScheduleSettings.WeeksEnum), description: "The week numbers selected for monthly scheduled monthly, i.e week 1,2 of the month");
            Define(builder, "MonthlyDays", (TriggerRow x) => x.TriggerConfig.IsScheduledTrigger == false ? string.Empty : UIScheduledTriggersTriggerHelper.MonthlyDaysFlagsToString(x.TriggerConfig.TriggerScheduleSettings.MonthlyDaysEnum), description: "The days in a month for monthly scheduled trigger, i.e. 25, 31 day in a month");
            Define(builder, "MonthsNumbers", (TriggerRow x) => x.TriggerConfig.IsScheduledTrigger == false ? string.Empty : UIScheduledTriggersTriggerHelper.MonthsFlagsToString(x.TriggerConfig.TriggerScheduleSettings.MonthsEnum), description: "The numbers representing the months in a year of the monthly scheduled trigger");
            // The conditional groups as IsScheduledTrigger false gives "" and otherwise monthlyBy
            // == Weeks gives "Weeks", else "Days". So a scheduled trigger whose settings are null
            // compares null with Weeks, gets false, and shows "Days", and so does any scheduled
            // trigger not set to Weeks.
            Define(builder, "MonthlyMode", (TriggerRow x) => x.TriggerConfig.IsScheduledTrigger == false ? string.Empty : x.TriggerConfig.TriggerScheduleSettings?.monthlyBy == global::ZalriVio.Common.Enums.MonthlyBy.Weeks ? "Weeks" : "Days", description: "The mode of the monthly scheduled trigger - by weeks or by days");
        }

        /// <summary>
        /// Row type that pairs one trigger config with the label of the collection it came from.
        /// Being private, only this table creates these rows.
        /// </summary>
        private class TriggerRow
        {
            public string SourceCollection { get; set; }

            public IncidentTriggerConfig TriggerConfig { get; set; }
        }
    }
}
