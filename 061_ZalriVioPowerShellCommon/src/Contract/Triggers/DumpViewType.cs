/*
 * Views that can be dumped, with explicit values 0 to 19, serialized by name. The values differ
 * from PsExportRuleView, so casting between the two picks the wrong view: DumpViewType.Machines
 * (1) cast to PsExportRuleView yields Hosts.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum DumpViewType
    {
        [EnumMember]
        Folders = 0,
        [EnumMember]
        Machines = 1,
        [EnumMember]
        Sessions = 2,
        [EnumMember]
        Processes = 3,
        [EnumMember]
        Accounts = 4,
        [EnumMember]
        Applications = 5,
        [EnumMember]
        Hosts = 6,
        [EnumMember]
        Datastores = 7,
        [EnumMember]
        DatastoresOnHosts = 8,
        [EnumMember]
        VirtualDisks = 9,
        [EnumMember]
        LogicalDisks = 10,
        [EnumMember]
        FsLogixDisks = 11,
        [EnumMember]
        NetScalers = 12,
        [EnumMember]
        LoadBalancers = 13,
        [EnumMember]
        LbServiceGroups = 14,
        [EnumMember]
        LbServices = 15,
        [EnumMember]
        HdxSessions = 16,
        [EnumMember]
        Gateways = 17,
        [EnumMember]
        Nics = 18,
        [EnumMember]
        Stas = 19,
    }
}
