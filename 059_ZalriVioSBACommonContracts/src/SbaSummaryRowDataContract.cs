using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ZalriVio.Common.Enums;

namespace ZalriVio.SBA.Common.Contracts
{
    /// <summary>
    /// Unlike the execution descriptor, these members are non-nullable and carry no Required, so
    /// absent values deserialize as zero or the enum default.
    /// </summary>
    [DataContract]
    public class SbaSummaryRowDataContract
    {
        /// A bitmask value specifying which computers and layers this Sba can execute against.

        [DataMember(Order = 1)]
        public Int64 AllowedEntitiesEx { get; set; }
        
        /// <summary>
        /// Same field as AtomicEntityEx in the execution descriptor, but a plain long here, so it
        /// is zero when omitted.
        /// </summary>
        [DataMember(Order = 2)]
        public Int64 AtomicEntityEx { get; set; }

        /// Indicates in which context the Sba will be executed.

        [DataMember(Order = 3)]
        [EnumDataType(typeof(SBAExecutionContext))]
        public SBAExecutionContext ExecutionContext { get; set; }
        
        /// Maximum amount of time the Sba may run.

        [DataMember(Order = 4)]
        public int Timeout { get; set; }

        /// A list of entity types on which this Sba can be executed.

        [DataMember(Order = 5)]
        public global::System.Collections.Generic.IReadOnlyCollection<UInt64> AllowedEntityTypes { get; set; }
    }
}
