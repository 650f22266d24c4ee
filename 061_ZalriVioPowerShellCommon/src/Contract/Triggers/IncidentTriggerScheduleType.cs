/*
 * Names how often a scheduled trigger repeats: once, hourly, daily, weekly or monthly; Daily is 0,
 * the default.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum IncidentTriggerScheduleType
    {
        [EnumMember]
        Daily,

        [EnumMember]
        OneTime,

        [EnumMember]
        Hourly,

        [EnumMember]
        Weekly,

        [EnumMember]
        Monthly
    }
}
