using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ZalriVio.Common.Enums;
    using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
    using ProtoBuf;
    using CalnoRix.ZalriVio;
    /// <summary>
    /// Non-nullable StartTime, MonthlyBy and record type are always sent, and default to
    /// DateTime.MinValue and enum zero when left unset.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class AddScheduleTriggerSettingsRequest
    {

        /// <summary>
        /// [Required]
        /// Trigger schedule type.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public IncidentTriggerScheduleType ScheduleType { get; set; }
        /// <summary>
        /// The minimal stress duration as a time span to trigger the incident.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public TimeSpan? TriggerStressMdt { get; set; }
        /// <summary>
        /// Trigger stress record type.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public IncidentTriggerRecordType TriggerRecordType { get; set; }

        /// <summary>
        /// Trigger schedule start time.
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Trigger schedule end time.
        /// </summary>
        [DataMember]
        [ProtoMember(5)]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Trigger schedule interval in case it's a recurring schedule.
        /// </summary>
        [DataMember]
        [ProtoMember(6)]
        public TimeSpan? Interval { get; set; }

        /// <summary>
        /// Trigger days in a week of the trigger schedule. Optional in weekly type, required in monthly type by week option.
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public List<ScheduledDay> WeeklyDays { get; set; }

        /// <summary>
        /// Trigger monthly schedule by day or week.
        /// </summary>
        [DataMember]
        [ProtoMember(8)]
        public MonthlyBy MonthlyBy { get; set; }

        /// <summary>
        /// Days in a month of the trigger schedule. Optional in weekly type, required in monthly type by day option.
        /// </summary>
        [DataMember]
        [ProtoMember(9)]
        public List<DayOfMonth> MonthlyDays { get; set; }

        /// <summary>
        /// Weeks in a month of the trigger schedule. Required in monthly type by week option.
        /// </summary>
        [DataMember]
        [ProtoMember(10)]
        public List<WeekOfMonth> Weeks { get; set; }

        /// <summary>
        /// Months of the trigger schedule.
        /// </summary>
        [DataMember]
        [ProtoMember(11)]
        public List<Month> Months { get; set; }
    }
}
