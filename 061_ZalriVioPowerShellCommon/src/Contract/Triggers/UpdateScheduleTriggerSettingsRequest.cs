using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    using ZalriVio.Common.Enums;
    using ProtoBuf;
    using ZalriVio.PowerShell.Common.Contract.Triggers.Data;
    /// <summary>
    /// Nullable counterpart of AddScheduleTriggerSettingsRequest without ScheduleType and record
    /// type, so its tags 1 to 9 do not line up with that class's tags.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class UpdateScheduleTriggerSettingsRequest
    {
        /// <summary>
        /// The minimal stress duration as a time span to trigger the incident.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public TimeSpan? TriggerStressMdt { get; set; }

        /// <summary>
        /// Trigger schedule start time.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public DateTime? StartTime { get; set; }

        /// <summary>
        /// Trigger schedule end time.
        /// </summary>
        [DataMember]
        [ProtoMember(3)]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Trigger schedule interval in case it's a recurring schedule.
        /// </summary>
        [DataMember]
        [ProtoMember(4)]
        public TimeSpan? Interval { get; set; }

        /// <summary>
        /// Trigger days in a week of the trigger schedule. Optional in weekly type, required in monthly type by week option.
        /// </summary>
        [DataMember]
        [ProtoMember(5)]
        public List<ScheduledDay> WeeklyDays { get; set; }

        /// <summary>
        /// Trigger monthly schedule by day or week.
        /// </summary>
        [DataMember]
        [ProtoMember(6)]
        public MonthlyBy? MonthlyBy { get; set; }

        /// <summary>
        /// Days in a month of the trigger schedule. Optional in weekly type, required in monthly type by day option.
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public List<DayOfMonth> MonthlyDays { get; set; }

        /// <summary>
        /// Weeks in a month of the trigger schedule. Required in monthly type by week option.
        /// </summary>
        [DataMember]
        [ProtoMember(8)]
        public List<WeekOfMonth> Weeks { get; set; }

        /// <summary>
        /// Months of the trigger schedule.
        /// </summary>
        [DataMember]
        [ProtoMember(9)]
        public List<Month> Months { get; set; }
    }
}
