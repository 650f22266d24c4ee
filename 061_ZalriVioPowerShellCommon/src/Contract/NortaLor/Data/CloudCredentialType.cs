/*
 * Cloud credential kinds that match the first two members of AzureIdentityType by name and value
 * (0 and 1), but without SystemAssignedMI.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.NortaLor.Data;

[DataContract]
[ProtoContract]
public enum CloudCredentialType
{
    [EnumMember]
    [ProtoEnum(Name = "ServicePrincipal")]
    ServicePrincipal,

    [EnumMember]
    [ProtoEnum(Name = "UserAssignedMI")]
    UserAssignedMI
}
