using System.Runtime.Serialization;

namespace UserManagement.DataContracts.Organization
{
	/// <summary>
    ///  Represets the various permission types an organization can define.
    /// </summary>
    [DataContract]
    public enum OrgPermissionType
    {
        /// <summary>
        /// Bit values combine; All is 0x7, the OR of the three permissions, and must grow with any
        /// new bit.
        /// </summary>
        [EnumMember]
        RealTimeDX = 0x1,

        [EnumMember]
        LoginAccessManager = 0x2,

        [EnumMember]
        HR = 0x4,

        [EnumMember]
        All = 0x7
    }
}
