/*
 * User session states serialized by data contract; Active is 0 and Other is 3.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio
{
    [DataContract]
    public enum UserSessionStateEnum
    {
        [EnumMember]
        Active,
        [EnumMember]
        Idle,
        [EnumMember]
        Disconnected,
        [EnumMember]
        Other
    }
}
