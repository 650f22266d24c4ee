/*
 * Azure folder kinds by data contract with explicit values: None 0, Connection 1, ResourceGroup 2,
 * and the three AVD kinds 3 to 5.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{

    [DataContract]
    public enum AzureFolderType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Connection = 1,
        [EnumMember]
        ResourceGroup = 2,
        [EnumMember]
        AvdHostPool = 3,
        [EnumMember]
        AvdWorkspace = 4,
        [EnumMember]
        AvdApplicationGroup = 5,
    }
}
