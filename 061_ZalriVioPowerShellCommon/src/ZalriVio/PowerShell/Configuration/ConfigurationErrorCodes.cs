using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Configuration
{
    /// <summary>
    /// Values are explicit, so clients can rely on each number. Give new codes the next free number
    /// and never reuse one.
    /// </summary>
    [DataContract]
    public enum ConfigurationErrorCodes
    {
        [EnumMember]
        General = 0, //Unknown
        [EnumMember]
        InvalidCharacter = 1, // The name contains a restricted character
        [EnumMember]
        ReservedName = 2, // The name is reserved and cannot be used
        [EnumMember]
        NameNotFound = 3, // Name was not found
        [EnumMember]
        NameAlreadyExists = 4, // Name or Host name already exists
        [EnumMember]
        InvalidUser = 5, // The user name is invalid
        [EnumMember]
        InsufficientPermissions = 6, // The user does not have permissions to do this operation
        [EnumMember]
        ReservedFolder = 7, //The folder name is reserved and cannot be used
        [EnumMember]
        InvalidDomain = 8, // the domain is invalid
        [EnumMember]
        InvalidDNSHostName = 9, // the DNSHostName is invalid
    }
}
