using System;
using System.Runtime.Serialization;

namespace UserManagement.DataContracts
{
    /// <summary>
    ///	This enum represents the enviornemnt Trust, as it relates to the org, for returned environemnts.
    /// </summary>
    [DataContract]
    [Flags]
    public enum EnvironmentTrustType
    {
        /// <summary>
        /// Both equals Inbound | Outbound, so test bits with HasFlag rather than comparing with
        /// Inbound alone.
        /// </summary>
        [EnumMember]
        None = 0,

        [EnumMember]
        Inbound = 0x01,

        [EnumMember]
        Outbound = 0x02,

        /// <summary>
        /// 0x03 must stay the union of the two bits above.
        /// </summary>
        [EnumMember]
        Both = 0x03
    }

}
