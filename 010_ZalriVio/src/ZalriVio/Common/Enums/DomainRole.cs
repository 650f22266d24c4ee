using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{
    /// <summary>
    /// Values 0 to 5 follow the numbering of the domain role reported by the system, so they can be
    /// cast directly.
    /// </summary>
    [DataContract]
    public enum DomainRole
    {
        [EnumMember]
        StandAloneWorkstation = 0,
        [EnumMember]
        MemberWorkstation = 1,
        [EnumMember]
        StandAloneServer = 2,
        [EnumMember]
        MemberServer = 3,
        [EnumMember]
        BackupDomainController = 4,
        [EnumMember]
        PrimaryDomainController = 5,

        //not a server returned value, but added here to make things simpler on the agent
        [EnumMember]
        Unknown = 6,
        
    }
}
