/*
 * Marks a trigger as Community or Local; Community is 0, the default.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum IncidentTriggerSourceType
    {
        [EnumMember]
        Community,

        [EnumMember]
        Local
    }
}
