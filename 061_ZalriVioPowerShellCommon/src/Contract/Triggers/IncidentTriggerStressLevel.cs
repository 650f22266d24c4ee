/*
 * Stress levels run from Low, 0, to Critical, 3, so their numbers rise in the same order as the
 * names.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum IncidentTriggerStressLevel
    {
        [EnumMember]
        Low,

        [EnumMember]
        Medium,

        [EnumMember]
        High,

        [EnumMember]
        Critical,
    }
}
