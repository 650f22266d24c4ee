/*
 * Links one instruction, by its Guid, to a numeric entity type and that instruction's properties.
 * Properties starts as null until it is set.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    [DataContract]
    public class InstructionEntityConfiguration
    {
        [DataMember]
        public long EntityType { get; set; }

        [DataMember]
        public Guid InstructionId { get; set; }

        [DataMember]
        public InstructionPropertyCollection Properties { get; set; }
    }
}
