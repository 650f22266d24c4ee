/*
 * Serializable organization size ranges, from up to 100 to more than 1000.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public enum OrganizationSize
    {
        [EnumMember]
        Up_to_100,

        [EnumMember]
        Between_100_to_500,

        [EnumMember]
        Between_500_to_1000,

        [EnumMember]
        More_than_1000
    }
}
