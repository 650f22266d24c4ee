/*
 * Wraps one IncidentDayOfWeek value for a scheduled trigger's WeeklyDays list.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    [DataContract]
    public class ScheduledDay
    {
        [DataMember(IsRequired = true)] public IncidentDayOfWeek Day { get; set; }
    }
}
