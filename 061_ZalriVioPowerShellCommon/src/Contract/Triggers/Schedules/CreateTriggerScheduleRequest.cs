/*
 * Request to create a trigger schedule from a name and the hours chosen for each weekday, given as
 * DayHours entries; both fields are required and use the fixed protobuf numbers 1 and 2.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Schedules
{
    [DataContract]
    [ProtoContract]
    public class CreateTriggerScheduleRequest
    {
        /// <summary>
        ///     Schedule name.
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(1)]
        public string Name { get; set; }

        /// <summary>
        ///     The weekdays on which to trigger.
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(2)]
        public ICollection<DayHours> WeekDays { get; set; }
    }
}
