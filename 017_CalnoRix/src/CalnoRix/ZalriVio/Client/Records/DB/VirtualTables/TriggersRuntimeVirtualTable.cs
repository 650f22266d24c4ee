/*
 * Exposes the incident triggers held by the alerts factory as a virtual table named
 * TriggersRuntime, with one row per trigger. Discover takes a snapshot of the current trigger
 * collection, and DefineFields registers each column as a name, a getter over an IncidentTrigger,
 * and a description. Columns come in two families. Unprefixed columns read the live trigger object
 * and its counters, mostly through one lazily created TriggersVirtualTableHelper. Config-prefixed
 * columns read the trigger's ConfigElement instead. Most getters turn an absent optional setting
 * into an empty string, false, a zero TimeSpan or default(DateTime) rather than null.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers;
using CalnoRix.ZalriVio.Client.Records.DB.VirtualTables.Helpers;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
	/// <summary>
	/// Table over IncidentTrigger rows; both the row source and the column list are supplied
	/// through the VirtualTableBase overrides below.
	/// </summary>
	public class TriggersRuntimeVirtualTable : VirtualTableBase
	{
		/// <summary>
		/// One helper per table instance, shared by every column getter. Lazy&lt;T&gt; builds it
		/// with its parameterless constructor on the first .Value access, which happens only when a
		/// getter that uses it runs, not when the table is constructed.
		/// </summary>
		private readonly Lazy<TriggersVirtualTableHelper> _triggersVirtualTableHelper = new Lazy<TriggersVirtualTableHelper>();

		/// <summary>
		/// Fixed table name that identifies this virtual table.
		/// </summary>
		public override string Name
		{
			get { return "TriggersRuntime"; }
		}

		/// <summary>
		/// ToList copies the collection's current contents into a new list, so triggers added or
		/// removed after discovery do not change the returned rows.
		/// </summary>
		public override IEnumerable Discover()
		{
			return AlertsFactory.Current.triggersCollection.ToList();
		}

		/// <summary>
		/// Each Define call pairs a column name with a getter lambda and a description.
		/// ConfigElement is dereferenced without a null check in many getters, so every row is
		/// expected to carry a config element.
		/// </summary>
		protected override void DefineFields(ZalriVioTableBuilder builder)
		{
			// These first columns read plain trigger properties directly, with no helper and no
			// null handling.
			Define<IncidentTrigger, string>(builder, "Id", x => x.TriggerID, null, "Trigger identifier");
			Define<IncidentTrigger, string>(builder, "Name", x => x.TriggerName, null, "The name of the trigger");
			Define<IncidentTrigger, bool>(builder, "Enabled", x => x.Enabled, null, "Indicates whether this trigger is enabled or disabled");
			// The trigger type text is produced by the helper from the whole trigger, not from a
			// single property.
			Define<IncidentTrigger, string>(builder, "TriggerType", x => _triggersVirtualTableHelper.Value.GetTriggerTypeDescription(x), null, "The type of trigger, i.e. Advanced, Process Started.");
			Define<IncidentTrigger, string>(builder, "TableName", x => x.TableName, null, "The schema table defined for the trigger i.e. Folders, Computers");
			// Reads from ConfigElement, so a trigger without a config element cannot produce this
			// column.
			Define<IncidentTrigger, bool>(builder, "IsCommon", x => x.ConfigElement.IsCommon, null, "Indicates if the trigger is from the community collection");
			Define<IncidentTrigger, DateTime>(builder, "LastModifiedTime", x => x.LastModifiedTime, null, "The date and time of the last time the trigger configuration was changed");
			// The two counters and their timestamps here and below come from the helper, which is
			// given the whole trigger.
			Define<IncidentTrigger, long>(builder, "TotalIncidents", x => _triggersVirtualTableHelper.Value.GetInvokedIncidents(x), null, "The number of total incidents created for this trigger");
			Define<IncidentTrigger, DateTime>(builder, "LastIncidentCreation", x => _triggersVirtualTableHelper.Value.GetInvokedIncidentsLastUpdate(x), null, "The date and time of the last incident creation");
			Define<IncidentTrigger, long>(builder, "TotalInspections", x => _triggersVirtualTableHelper.Value.GetInspectedIncidents(x), null, "The number of total times the trigger was checked for potential firing");
			Define<IncidentTrigger, DateTime>(builder, "LastInspection", x => _triggersVirtualTableHelper.Value.GetLastInspection(x), null, "The date and time of the last time the trigger was checked for potential firing");
			// The null-conditional operator makes this column null, not empty, when the trigger
			// has no LDAP filter. The same holds for FromFilter.
			Define<IncidentTrigger, string>(builder, "Filter", x => x.LDAPFilter?.LDAPString, null, "The filter conditions of the trigger");
			Define<IncidentTrigger, string>(builder, "FromFilter", x => x.LDAPFromFilter?.LDAPString, null, "The \"From filter\" defined in advanced trigger");
			// Inclusions and exclusions are flattened by ToCsv. Folders "A" and "B" give "A, B",
			// and an empty sequence gives "".
			Define<IncidentTrigger, string>(builder, "ScopeIncludedFolders", x => ToCsv(x.Scope.OrderedInclusions), "The folders in the scope that were included");
			Define<IncidentTrigger, string>(builder, "ScopeExcludedFolders", x => ToCsv(x.Scope.OrderedExclusions), "The folders in the scope that were excluded");
			Define<IncidentTrigger, TimeSpan>(builder, "MinDurationTime", x => _triggersVirtualTableHelper.Value.GetRuntimeMinimumDurationTime(x), null, "The minimum duration time in a format of HH:MM:SS");
			// A trigger without runtime stress settings yields an empty string instead of reaching
			// the helper.
			Define<IncidentTrigger, string>(builder, "StressLevel", x => x.StressRecordSettings == null ? String.Empty : _triggersVirtualTableHelper.Value.GetStressLevel(x.StressRecordSettings.TriggerStressLevelEnum), null, "The stress level of the stress level trigger, i.e. \"Low\", \"Medium\", \"High\"\r\n");
			// The runtime value is read only when both the runtime settings and the config
			// element's settings exist. If either is null, the column is empty. The Reason,
			// FromState and ToState columns use the same two-sided check.
			Define<IncidentTrigger, string>(builder, "RecordType", x => x.StressRecordSettings == null || x.ConfigElement.TriggerStressRecordSettings == null ? string.Empty : _triggersVirtualTableHelper.Value.GetRecordTypeFromEnum(x.StressRecordSettings.TriggerStressRecordTypeEnum), null, "The record type selected for stress trigger inspection, i.e Machine, Process");
			Define<IncidentTrigger, string>(builder, "Reason", x => x.ComputerDownProperties == null || x.ConfigElement.ComputerDownProperties == null ? String.Empty : _triggersVirtualTableHelper.Value.GetComputerDownReason(x.ComputerDownProperties.ReasonEnum), null, "The reason for which the \"Computer Down\" trigger should fire");
			// After the null check, the ?. on SessionStateChangedProperties never changes the
			// result, so the helper always receives the runtime enum value.
			Define<IncidentTrigger, string>(builder, "FromState", x => x.SessionStateChangedProperties == null || x.ConfigElement.SessionStateChangedProperties == null ? String.Empty : _triggersVirtualTableHelper.Value.GetSessionState(x.SessionStateChangedProperties?.FromSateEnum), null, "The \"From State\" selected for session trigger inspection, i.e. \"Active\", \"Disconnected\"");
			Define<IncidentTrigger, string>(builder, "ToState", x => x.SessionStateChangedProperties == null || x.ConfigElement.SessionStateChangedProperties == null ? String.Empty : _triggersVirtualTableHelper.Value.GetSessionState(x.SessionStateChangedProperties?.ToStateEnum), null, "The \"To State\" selected for session trigger inspection, i.e. \"Active\", \"Disconnected\"");
			// Looked up by TriggerID rather than by the trigger object. Triggers with no schedule
			// settings report default(DateTime), which is DateTime.MinValue.
			Define<IncidentTrigger, DateTime>(builder, "NextInvocationTime", x => x.TriggerScheduleSettings == null ? default(DateTime) : _triggersVirtualTableHelper.Value.GetInvocationTime(x.TriggerID), null, "The date and time of the next time the Scheduled trigger will fire");
			// The schedule type is the runtime class name of the settings object, taken by
			// reflection, not an enum description. Compare ConfigScheduleType below.
			Define<IncidentTrigger, string>(builder, "ScheduleType", x => x.TriggerScheduleSettings == null ? string.Empty : x.TriggerScheduleSettings.GetType().Name, null, "The schedule type of the \"Scheduled trigger\", i.e. Daily, One time");
			// Unlike its neighbours, this getter passes TriggerScheduleSettings to the helper even
			// when it is null.
			Define<IncidentTrigger, TimeSpan>(builder, "Interval", x => _triggersVirtualTableHelper.Value.GetInterval(x.TriggerScheduleSettings), null, "The interval of the scheduled trigger, i.e. 5 minutes in \"Per Minute\", 2 days in \"Daily\" ");
			Define<IncidentTrigger, DateTime>(builder, "StartTime", x => x.TriggerScheduleSettings?.StartTime ?? default(DateTime), null, "The date and time of a scheduled trigger, the initial scheduled time to start running");
			// GetEndTime returns a nullable value. A null result is reported as default(DateTime).
			Define<IncidentTrigger, DateTime>(builder, "EndTime", x => _triggersVirtualTableHelper.Value.GetEndTime(x.TriggerScheduleSettings) ?? default(DateTime), null, "The date and time that \"Per Minute\" scheduled trigger should stop running");
			Define<IncidentTrigger, string>(builder, "WeekDays", x => x.TriggerScheduleSettings == null ? string.Empty : _triggersVirtualTableHelper.Value.GetWeekDays(x.TriggerScheduleSettings), null, "The days of the week of the weekly/monthly scheduled trigger, i.e. Sunday, Monday");
			Define<IncidentTrigger, string>(builder, "MonthlyWeeksNumbers", x => x.TriggerScheduleSettings == null ? string.Empty : _triggersVirtualTableHelper.Value.GetWeeksNumbers(x.TriggerScheduleSettings), null, "The week numbers selected for monthly scheduled monthly, i.e week 1,2 of the month");
			Define<IncidentTrigger, string>(builder, "MonthlyDays", x => x.TriggerScheduleSettings == null ? string.Empty : _triggersVirtualTableHelper.Value.GetMonthlyDays(x.TriggerScheduleSettings), null, "The days in a month for monthly scheduled trigger, i.e. 25, 31 day in a month");
			Define<IncidentTrigger, string>(builder, "MonthsNumbers", x => x.TriggerScheduleSettings == null ? string.Empty : _triggersVirtualTableHelper.Value.GetMonths(x.TriggerScheduleSettings), null, "The numbers representing the months in a year of the monthly scheduled trigger");
			Define<IncidentTrigger, string>(builder, "MonthlyMode", x => x.TriggerScheduleSettings == null ? string.Empty : _triggersVirtualTableHelper.Value.GetMonthlyMode(x.TriggerScheduleSettings), null, "The mode of the monthly scheduled trigger - by weeks or by days");
			// ConfigFilter passes both the config element and its Filter. ConfigFromFilter passes
			// the element with the advanced from-filter, so the helper formats either filter in
			// the context of the same element.
			Define<IncidentTrigger, string>(builder, "ConfigFilter", x => _triggersVirtualTableHelper.Value.GetFilter(x.ConfigElement, x.ConfigElement.Filter), null, "The filter conditions of the trigger, this is the configuration inside the \"Runtime\" trigger");
			Define<IncidentTrigger, string>(builder, "ConfigScopeExclusions", x => _triggersVirtualTableHelper.Value.GetScopeFolders(x.ConfigElement.TriggerScopeExcludedFolders), null, "The folders in the scope that were excluded, this is the configuration inside the \"Runtime\" trigger");
			Define<IncidentTrigger, string>(builder, "ConfigScopeInclusions", x => _triggersVirtualTableHelper.Value.GetScopeFolders(x.ConfigElement.TriggerScopeIncludedFolders), null, "The folders in the scope that were included, this is the configuration inside the \"Runtime\" trigger");
			// Resolves the config's IncidentScheduleID through the helper to a schedule name,
			// rather than showing the raw ID.
			Define<IncidentTrigger, string>(builder, "ConfigOperationTimesName", x => _triggersVirtualTableHelper.Value.GetSchedule(x.ConfigElement.IncidentScheduleID), null, "The schedule type of the trigger, i.e. \"All Days\", \"Weekdays\"");
			Define<IncidentTrigger, string>(builder, "ConfigFollowUpActions", x => _triggersVirtualTableHelper.Value.GetFollowupActions(x.ConfigElement), null, "The Follow-Up actions of the trigger, i.e. \"Email\", \"Run an action\"");
			Define<IncidentTrigger, TimeSpan>(builder, "ConfigMinDurationTime", x => _triggersVirtualTableHelper.Value.GetMinimumDurationTime(x.ConfigElement), null, "The minimum duration time in format of HH:MM:SS, this is the configuration inside the \"Runtime\" trigger");
			// True exactly when the config element carries stress record settings. The two Config
			// stress columns that follow are empty in the opposite case.
			Define<IncidentTrigger, bool>(builder, "ConfigIsStressLevelTrigger", x => x.ConfigElement.TriggerStressRecordSettings != null, null, "Indicates if this is a stress level trigger");
			Define<IncidentTrigger, string>(builder, "ConfigStressLevel", x => x.ConfigElement.TriggerStressRecordSettings == null ? String.Empty : _triggersVirtualTableHelper.Value.GetStressLevel(x.ConfigElement.TriggerStressRecordSettings.TriggerStressLevelEnum), null, "The stress level of the stress level trigger, i.e. \"Low\", \"Medium\", \"High\", this is the configuration inside the \"Runtime\" trigger");
			Define<IncidentTrigger, string>(builder, "ConfigRecordType", x => x.ConfigElement.TriggerStressRecordSettings == null ? string.Empty : _triggersVirtualTableHelper.Value.GetRecordTypeFromEnum(x.ConfigElement.TriggerStressRecordSettings.TriggerStressRecordTypeEnum), null, "The record type selected for stress trigger inspection, this is the configuration inside the \"Runtime\" trigger");
			Define<IncidentTrigger, string>(builder, "ConfigReason", x => x.ConfigElement.ComputerDownProperties == null ? String.Empty : _triggersVirtualTableHelper.Value.GetComputerDownReason(x.ConfigElement.ComputerDownProperties.ReasonEnum), null, "The reason for which the \"computer down trigger\" should fire, this is the configuration inside the \"Runtime\" trigger");
			Define<IncidentTrigger, string>(builder, "ConfigFromState", x => x.ConfigElement.SessionStateChangedProperties == null ? String.Empty : _triggersVirtualTableHelper.Value.GetSessionState(x.ConfigElement.SessionStateChangedProperties?.FromSateEnum), null, "The \"From State\" selected for session trigger inspection, this is the configuration inside the \"Runtime\" trigger");
			Define<IncidentTrigger, string>(builder, "ConfigToState", x => x.ConfigElement.SessionStateChangedProperties == null ? String.Empty : _triggersVirtualTableHelper.Value.GetSessionState(x.ConfigElement.SessionStateChangedProperties?.ToStateEnum), null, "The \"To State\" selected for session trigger inspection, this is the configuration inside the \"Runtime\" trigger");
			// A missing AdvancedTriggerSettings reads as false, not null, so the column stays a
			// plain bool.
			Define<IncidentTrigger, bool>(builder, "ConfigIncludeComputers", x => x.ConfigElement.AdvancedTriggerSettings?.IncludeComputers ?? false, null, "The option for the Advanced trigger to have the trigger firing in case of a new record addition");
			Define<IncidentTrigger, string>(builder, "ConfigFromFilter", x => x.ConfigElement.AdvancedTriggerSettings == null ? string.Empty : _triggersVirtualTableHelper.Value.GetFilter(x.ConfigElement, x.ConfigElement.AdvancedTriggerSettings?.FromFilter), null, "The \"From Filter\" defined in advanced trigger, this is the configuration inside the \"Runtime\" trigger");
			Define<IncidentTrigger, string>(builder, "ConfigRecordType", x => x.ConfigElement.AdvancedTriggerSettings == null ? string.Empty : _triggersVirtualTableHelper.Value.GetRecordTypeFromEnum(x.ConfigElement.AdvancedTriggerSettings.TriggerStressRecordTypeEnum), null, "The record type selected for stress trigger inspection, i.e Machine, Process, this is the configuration inside the \"Runtime\" trigger");
			// Guarded only by IsScheduledTrigger, after which TriggerScheduleSettings is
			// dereferenced directly. The getter therefore relies on a scheduled trigger always
			// having schedule settings. The schedule enum is shown through its description.
			Define<IncidentTrigger, string>(builder, "ConfigScheduleType", x => x.ConfigElement.IsScheduledTrigger ? _triggersVirtualTableHelper.Value.GetEnumDescription<SchedulerType>(x.ConfigElement.TriggerScheduleSettings.ScheduleTypeEnum) : string.Empty, null, "The schedule type of the \"scheduled trigger\" description, this is the configuration inside the \"Runtime\" trigger");
			// Interval, start time and end time use ?. with a default fallback instead of the
			// IsScheduledTrigger guard. A config without schedule settings yields TimeSpan.Zero or
			// DateTime.MinValue.
			Define<IncidentTrigger, TimeSpan>(builder, "ConfigInterval", x => x.ConfigElement.TriggerScheduleSettings?.Interval ?? default(TimeSpan), null, "The interval of the scheduled trigger, i.e. 5 minutes in \"Per Minute\", 2 days in \"Daily\" , this is the configuration inside the \"Runtime\" trigger");
			Define<IncidentTrigger, DateTime>(builder, "ConfigStartTime", x => x.ConfigElement.TriggerScheduleSettings?.StartTime ?? default(DateTime), null, "The date and time of a scheduled trigger, the initial scheduled time to start running, this is the configuration inside the \"Runtime\" trigger");
			Define<IncidentTrigger, DateTime>(builder, "ConfigEndTime", x => x.ConfigElement.TriggerScheduleSettings?.EndTime ?? default(DateTime), null, "The date and time that \"Per Minute\" scheduled trigger should stop running, this is the configuration inside the \"Runtime\" trigger");
			// Needs both a scheduled trigger and a non-null WeeklyDays map. Only the Day of each
			// map value is kept, and that list goes to InitWeeklyDays with true. The flag-based
			// monthly columns below pass their enum flags straight to the matching ToString
			// helpers.
			Define<IncidentTrigger, string>(builder, "ConfigWeekDays", x => x.ConfigElement.IsScheduledTrigger && x.ConfigElement.TriggerScheduleSettings.WeeklyDays != null ? UIScheduledTriggersTriggerHelper.InitWeeklyDays(x.ConfigElement.TriggerScheduleSettings.WeeklyDays.Values.Select(p => p.Day).ToList(), true) : string.Empty, null, "The days of the week of the weekly/monthly scheduled trigger, i.e. Sunday, Monday, this is the configuration inside the \"Runtime\" trigger");
			Define<IncidentTrigger, string>(builder, "ConfigMonthlyWeeksNumbers", x => x.ConfigElement.IsScheduledTrigger ? UIScheduledTriggersTriggerHelper.WeeksFlagsToString(x.ConfigElement.TriggerScheduleSettings.WeeksEnum) : string.Empty, null, "The week numbers selected for monthly scheduled monthly, i.e week 1,2 of the month, this is the configuration inside the \"runtime\" trigger");
			Define<IncidentTrigger, string>(builder, "ConfigMonthlyDays", x => x.ConfigElement.IsScheduledTrigger ? UIScheduledTriggersTriggerHelper.MonthlyDaysFlagsToString(x.ConfigElement.TriggerScheduleSettings.MonthlyDaysEnum) : string.Empty, null, "The days in a month for monthly scheduled trigger, i.e. 25, 31 day in a month, this is the configuration inside the \"Runtime\" trigger");
			Define<IncidentTrigger, string>(builder, "ConfigMonthsNumbers", x => x.ConfigElement.IsScheduledTrigger ? UIScheduledTriggersTriggerHelper.MonthsFlagsToString(x.ConfigElement.TriggerScheduleSettings.MonthsEnum) : string.Empty, null, "The numbers representing the months in a year of the monthly scheduled trigger, this is the configuration inside the \"runtime\" trigger");
			// A nested conditional. Non-scheduled triggers give "". Scheduled ones give "Weeks"
			// only when monthlyBy equals MonthlyBy.Weeks, and any other value gives "Days". If the
			// settings were null, the lifted comparison would be false, which also gives "Days".
			Define<IncidentTrigger, string>(builder, "ConfigMonthlyMode", x => x.ConfigElement.IsScheduledTrigger ? x.ConfigElement.TriggerScheduleSettings?.monthlyBy == MonthlyBy.Weeks ? "Weeks" : "Days" : string.Empty, null, "The mode of the monthly scheduled trigger - by weeks or by days, this is the configuration inside the \"runtime\" trigger");
			// Creation time is read straight from the trigger and has no Config counterpart.
			Define<IncidentTrigger, DateTime>(builder, "CreationTime", x => x.CreationTime, null, "The date and time when the trigger was created");
		}

		/// <summary>
		/// Joins with comma plus space and no quoting, so a folder name that itself contains ", "
		/// cannot be told apart in the output.
		/// </summary>
		private static string ToCsv(IEnumerable<string> strings)
		{
			return string.Join(", ", strings);
		}
	}
}
