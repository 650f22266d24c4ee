/*
 * Comparison operators for triggers. EnumMember makes DataContract serialize them by name, and the
 * implicit values run from 0 (Equal) to 4 (LessThan).
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum ComparisonOperator
    {
        [EnumMember]
        Equal,
        [EnumMember]
        GreaterThanOrEqual,
        [EnumMember]
        LessThanOrEqual,

        [EnumMember]
        GreaterThan,
        [EnumMember]
        LessThan
    }
}
