/*
 * Three serializable security action levels, None, Read and Write, numbered 0 to 2.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    [DataContract]
    public enum SecurityActionType
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        Read = 1,

        [EnumMember]
        Write = 2,
    }
}
