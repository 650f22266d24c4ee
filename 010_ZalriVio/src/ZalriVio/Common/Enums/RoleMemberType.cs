using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{
    /// <summary>
    /// Names must equal enum member names because the Console reads these with XML serialization.
    /// </summary>
    [DataContract]
    public enum RoleMemberType
    {
        //NOTE! The names as above are since the Console is using Xml serialization, and passing the enum values to it
        //...requires that the DataMember values being the same as the enum values
        [EnumMember]
        None,
        [EnumMember]
        User,
        [EnumMember]
        Group
    }
}
