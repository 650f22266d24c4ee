/*
 * Joins trigger conditions with And or Or; And is 0, the default.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum LogicalOperator
    {
        [EnumMember]
        And,

        [EnumMember]
        Or
    }
}
