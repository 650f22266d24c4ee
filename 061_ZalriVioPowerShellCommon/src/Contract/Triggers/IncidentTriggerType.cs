/*
 * Names what sets off an incident trigger: a stress level, a Windows event, a machine going down,
 * a process starting or ending, a logon or logoff, a session state change, an advanced condition
 * or a schedule. StressLevel is 0, the default.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum IncidentTriggerType
    {
        [EnumMember]
        StressLevel,

        [EnumMember]
        WindowsEvent,

        [EnumMember]
        MachineDown,

        [EnumMember]
        ProcessStarted,

        [EnumMember]
        ProcessEnded,

        [EnumMember]
        UserLoggedOn,

        [EnumMember]
        UserLoggedOff,

        [EnumMember]
        SessionStateChanged,

        [EnumMember]
        Advanced,

        [EnumMember]
        Scheduled
    }
}
