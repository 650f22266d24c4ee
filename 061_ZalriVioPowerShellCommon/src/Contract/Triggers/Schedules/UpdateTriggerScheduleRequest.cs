using System.Collections.Generic;
using System.Runtime.Serialization;
using ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Schedules
{
    /// <summary>
    /// Request to change a schedule. All three fields are required, so name and weekdays are sent
    /// in full, not as a partial patch.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class UpdateTriggerScheduleRequest
    {
        /// <summary>
        ///     The id of the schedule to update
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(1)]
        public string Id { get; set; }

        /// <summary>
        ///     Schedule name.
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(2)]
        public string Name { get; set; }

        /// <summary>
        ///     The weekdays on which to trigger.
        /// </summary>
        [DataMember(IsRequired = true)]
        [ProtoMember(3)]
        public ICollection<DayHours> WeekDays { get; set; }
    }
}
