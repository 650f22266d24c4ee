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
        [EnumMember]
        SYSTEM_ERROR = 10, // the service failed or could not be reached
        [EnumMember]
        USER_NOT_AUTHENTICATED = 11,
        [EnumMember]
        USER_NOT_AUTHORIZED = 12,
        [EnumMember]
        INVALID_INPUT = 13,
        [EnumMember]
        RESOURCE_EXISTS = 14,
        [EnumMember]
        RESOURCE_IN_USE = 15,
        [EnumMember]
        AD_OBJECT_ALREADY_IMPORTED = 16,
        [EnumMember]
        None = 17, // no service code: the cmdlet itself refused the input
        [EnumMember]
        InvalidFormat = 18,
        [EnumMember]
        InvalidParameters = 19,
        [EnumMember]
        ObjectNotFound = 20,
        [EnumMember]
        ObjectAlreadyExists = 21,
        [EnumMember]
        PathAlreadyInUse = 22,
        [EnumMember]
        InvalidParentFolderId = 23,
        [EnumMember]
        BatchChangeConfigurationError = 24,
    }
}
