using ProtoBuf;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ZalriVio.ValvaRex.Contracts;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The TypeMapping DataContract represents a TypeMapping object.
    /// </summary>
    [ProtoInclude(501, typeof(TypeMappingInputDataContract))]
    [ProtoInclude(500, typeof(TypeMappingOutputDataContract))]
    [DataContract]
    public class TypeMappingDataContract : IValvaRexDataContract
    {
        /// <summary>
        /// Represents a type of an instance
        /// </summary>
        [DataMember(Order = 1)]
        [Required]
        [MaxLength(256)]
        public string Type { get; set; }

        /// <summary>
        /// Number of vCPUs of an instance
        /// </summary>
        [DataMember(Order = 2)]
        [Required]
        [System.ComponentModel.DataAnnotations.Range(0, Int32.MaxValue)]
        public int? Cpu { get; set; }

        /// <summary>
        /// Memory in GBs (for example - 15.5 GB).
        /// </summary>
        [DataMember(Order = 3)]
        [Required]
        [Range(typeof(double), "0", "10000000")]
        public double? Memory { get; set; }
        /// <summary>
        /// Boolean value that indicates if this catalog record is a current version.
        /// </summary>
        [DataMember(Order = 4)]
        [Required]
        public bool? IsActive { get; set; }

        /// <summary>
        /// All properties start null, so [Required] validation fails until Type, Cpu, Memory and
        /// IsActive are set.
        /// </summary>
        public TypeMappingDataContract() { }

        /// <summary>
        /// Memory is fractional GB, for example 15.5. Neither cpu nor memory is range-checked here,
        /// so negative values pass until validation runs.
        /// </summary>
        public TypeMappingDataContract(string type, int cpu, double memory)
        {
            Type = type;
            Memory = memory;
            Cpu = cpu;
            // New mappings always start as the current version.
            IsActive = true;
        }
    }

}
