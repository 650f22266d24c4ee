/*
 * Defines data-contract sync modes for SBA data, where None is the zero default.
 */
using System.Runtime.Serialization;

namespace ZalriVio.SBA.Store.Contracts
{
    [DataContract]
    public enum SbaSyncMethod
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        ReplaceAll,
        [EnumMember]
        Append
    }
}
