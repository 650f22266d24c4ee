/*
 * Authentication schemes with fixed values 0 to 3, serialized by data contract.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{
    [DataContract]
    public enum AuthenticationScheme
    {
        [EnumMember]
        IntegratedWindowsAuthentication = 0,
        [EnumMember]
        NTLM = 1,
        [EnumMember]
        Negotiate = 2,
        [EnumMember]
        Basic = 3
    }
}
