/*
 * NetScaler folder kinds by data contract with explicit values 0 to 2.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{

    [DataContract]
    public enum NetScalerFolderType
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Container = 1,
        [EnumMember]
        Connection = 2,
    }
}
