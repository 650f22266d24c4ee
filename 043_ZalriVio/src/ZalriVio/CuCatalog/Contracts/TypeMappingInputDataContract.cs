using ProtoBuf;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The TypeMapping DataContract represents a TypeMapping object.
    /// </summary>
    [DataContract]
    public class TypeMappingInputDataContract : TypeMappingDataContract
    {
        /// <summary>
        /// Adds no members. ProtoInclude tag 501 on the base marks the payload as input.
        /// </summary>
        public TypeMappingInputDataContract()
            : base() { }

        /// <summary>
        /// Forwards the arguments unchanged, so the base sets IsActive to true.
        /// </summary>
        public TypeMappingInputDataContract(string type, int cpu, double memory)
            : base(type, cpu, memory) { }
    }
}
