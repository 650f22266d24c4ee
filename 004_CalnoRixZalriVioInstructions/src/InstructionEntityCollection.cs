/*
 * A list of entity configurations, serialized as a WCF collection contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Instructions
{
    [CollectionDataContract]
    public class InstructionEntityCollection : List<InstructionEntityConfiguration>
    {
    }
}
