/*
 * Describes when a scheduled trigger runs: a scheduler type, a start time, end time and interval,
 * lists of weekly days, monthly days, weeks and months, plus a record type, time units and a
 * TriggerStressMdt span.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Helpers;
using CalnoRix.ZalriVio;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class ScheduleTriggerSettings
    {
        [DataMember(IsRequired = true)] public SchedulerType ScheduleType { get; set; }

        [DataMember(IsRequired = true)] public TimeUnits TimeUnits { get; set; }

        [DataMember(IsRequired = true)] public TimeSpan TriggerStressMdt { get; set; }

        [DataMember(IsRequired = true)] public eEntityType TriggerRecordType { get; set; }

        [DataMember(IsRequired = true)] public DateTime StartTime { get; set; }

        [DataMember(IsRequired = true)] public DateTime EndTime { get; set; }

        [DataMember(IsRequired = true)] public TimeSpan Interval { get; set; }

        /// <summary>
        /// Every list member is required, so each must appear in the data, even if empty, for
        /// deserialization to succeed.
        /// </summary>
        [DataMember(IsRequired = true)] public List<ScheduledDay> WeeklyDays { get; set; }

        [DataMember(IsRequired = true)] public MonthlyBy MonthlyBy { get; set; }

        [DataMember(IsRequired = true)] public List<DayOfMonth> MonthlyDays { get; set; }

        [DataMember(IsRequired = true)] public List<WeekOfMonth> Weeks { get; set; }

        [DataMember(IsRequired = true)] public List<Month> Months { get; set; }

        /// <summary>
        /// Renders the settings as JSON.
        /// </summary>
        public override string ToString()
        {
            return JsonConvertHelper.SerializeObject(this);
        }
    }
}
