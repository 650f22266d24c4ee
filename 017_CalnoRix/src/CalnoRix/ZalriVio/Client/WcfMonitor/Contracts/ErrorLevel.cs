/*
 * Defines a serializable three-level severity, each value marked EnumMember so WCF data contracts
 * carry it.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    #region ErrorLevel

    [DataContract]
    public enum ErrorLevel
    {
        [EnumMember]
        Error,
        [EnumMember]
        Warning,
        [EnumMember]
        Info
    }

    #endregion // ErrorLevel
}
