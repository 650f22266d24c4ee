/*
 * Credential modes 0 to 6 for data contracts; after None, odd values are the without-network
 * variants and even values the with-network ones.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{
    [DataContract]
    public enum AlternativeCredentialsType
    {
        [EnumMember]
        None = 0x0,
        [EnumMember]
        DefaultCurrentUserWithoutNetwork = 1,
        [EnumMember]
        DefaultCurrentUserWithNetwork = 2,
        [EnumMember]
        AlternativeCredentialsWithoutNetwork = 3,
        [EnumMember]
        AlternativeCredentialsWithNetwork = 4,
        [EnumMember]
        SharedWithoutNetWork = 5,
        [EnumMember]
        SharedWithNetWork = 6
    }
}
