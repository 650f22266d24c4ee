/*
 * Enums for license class, the reason a license is free, and license type; only eLicenseType
 * carries data-contract attributes, with every member marked so it serializes by name.
 */
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Runtime.Serialization;

namespace License.WS.Shared.DataContracts
{
    public enum eLicenseClass
    {
        A,
        B,
        C,
        D,
        E,
        F
    }

    public enum eFreeLicenseReason
    {
        NotFreeLicense,
        OverUsersInEnv,
        NoLicense
    }

    [DataContract]
    public enum eLicenseType
    {
        [EnumMember]
        SessionsOnly,
        [EnumMember]
        SessionsAndGPSeparated,
        [EnumMember]
        NamedUsers
    }
}
