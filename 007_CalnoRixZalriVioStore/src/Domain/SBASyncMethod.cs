/*
 * Serializable enum of two sync modes; it starts at one, so the default value 0 has no name.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Domain
{
    [DataContract]
    public enum SBASyncMethod
    {
        [EnumMember]
        ReplaceAll = 1,
        [EnumMember]
        Append     = 2        
    }
}
