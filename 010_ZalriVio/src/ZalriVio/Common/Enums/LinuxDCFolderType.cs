/*
 * Linux DC folder kinds by data contract: None 0, Container 1, Connection 2.
 */
using System.Runtime.Serialization;


namespace ZalriVio.Common.Enums
{
    [DataContract]
    public enum LinuxDCFolderType
    {
        [EnumMember]
        None,
        [EnumMember]
        Container,
        [EnumMember]
        Connection
    }
}
