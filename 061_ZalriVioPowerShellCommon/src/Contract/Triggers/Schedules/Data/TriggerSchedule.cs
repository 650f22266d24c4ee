/*
 * A stored trigger schedule: its id, its name and the DayHours entries for its weekdays, all
 * required when deserialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Schedules.Data
{
    [DataContract]
    public class TriggerSchedule
    {
        [DataMember(IsRequired = true)]
        public string Id { get; set; }

        [DataMember(IsRequired = true)]
        public string Name { get; set; }

        [DataMember(IsRequired = true)]
        public ICollection<DayHours> WeekDays { get; set; }
    }
}
