using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    /// <summary>
    /// The area of the monitor an error belongs to, so that a new error of an area replaces or
    /// clears the earlier ones of the same area.
    /// </summary>
    [DataContract]
    public enum eErrorStatus
    {
        [EnumMember]
        General,
        [EnumMember]
        Login,
        [EnumMember]
        MakAuthFailure,
        [EnumMember]
        AdvancedMode,
        [EnumMember]
        Configuration,
        [EnumMember]
        MonitorStatus,
        [EnumMember]
        Master,
        [EnumMember]
        JoinToCluster,
        [EnumMember]
        ADConnection,
        [EnumMember]
        PrimaryDomain,
        [EnumMember]
        TrustError,
        [EnumMember]
        Certificates,
        [EnumMember]
        Proxy,
        [EnumMember]
        SMTP,
        [EnumMember]
        ExportSchedule,
        [EnumMember]
        SharedCredentials,
        [EnumMember]
        MonitorSharedCredentials
    }
}
