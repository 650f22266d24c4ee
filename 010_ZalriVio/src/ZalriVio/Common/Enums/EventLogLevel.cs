/*
 * Event log levels whose EnumMember values fix the serialized text to each name; 0 to 5 run in
 * order, then SuccessAudit 8 and FailureAudit 16 follow as single bits.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{
    [DataContract]
    public enum EventLogLevel
    {
        [EnumMember(Value = "LogAlways")]
        LogAlways = 0,
        [EnumMember(Value = "Critical")]
        Critical = 1,
        [EnumMember(Value = "Error")]
        Error = 2,
        [EnumMember(Value = "Warning")]
        Warning = 3,
        [EnumMember(Value = "Information")]
        Information = 4,
        [EnumMember(Value = "Verbose")]
        Verbose = 5,
        [EnumMember(Value = "SuccessAudit")]
        SuccessAudit = 8,
        [EnumMember(Value = "FailureAudit")]
        FailureAudit = 16
    }
}
