/*
 * Azure collection modes by data contract; None is the zero default.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{
    [DataContract]
    public enum AzureCollectingRulesMode
    {
        [EnumMember]
        None,
        [EnumMember]
        AllFilters,
        [EnumMember]
        RegionsFilterOnly
    }
}
