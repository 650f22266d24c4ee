/*
 * Trigger weekday numbered from Sunday = 1 with All = 8, so it is System.DayOfWeek plus one:
 * DayOfWeek.Monday (1) maps to Monday (2).
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum IncidentDayOfWeek
    {
        [EnumMember]
        Sunday = 1,
        [EnumMember]
        Monday = 2,
        [EnumMember]
        Tuesday = 3,
        [EnumMember]
        Wednesday = 4,
        [EnumMember]
        Thursday = 5,
        [EnumMember]
        Friday = 6,
        [EnumMember]
        Saturday = 7,
        [EnumMember]
        All = 8
    }
}
