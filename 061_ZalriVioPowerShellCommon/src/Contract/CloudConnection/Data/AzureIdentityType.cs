/*
 * Azure identity kinds for both serializers. Members take implicit values 0, 1 and 2, so inserting
 * or reordering members changes the numbers protobuf sends.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace ZalriVio.PowerShell.Common.Contract.CloudConnection.Data;

[DataContract]
[ProtoContract]
public enum AzureIdentityType
{
    [EnumMember]
    [ProtoEnum(Name = "ServicePrincipal")]
    ServicePrincipal,

    [EnumMember]
    [ProtoEnum(Name = "UserAssignedMI")]
    UserAssignedMI,
    
    [EnumMember]
    [ProtoEnum(Name = "SystemAssignedMI")]
    SystemAssignedMI
}
