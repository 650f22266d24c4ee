using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// How a script run ended.
    /// </summary>
    [DataContract]
    public enum ExecutionStatus
    {
        [EnumMember]
        Success,
        [EnumMember]
        Error,
        [EnumMember]
        Aborted,
    }
}
