using ProtoBuf;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ZalriVio.ValvaRex.Contracts;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The PriceCatalog DataContract represents a PriceCatalog object.
    /// </summary>
    [ProtoInclude(500, typeof(PriceCatalogOutputDataContract))]
    [DataContract]
    [ProtoInclude(501, typeof(PriceCatalogInputDataContract))]
    public class PriceCatalogDataContract : IValvaRexPricingDataContract, IValvaRexDataContract
    {
        /// <summary>
        /// Type of the instance.
        /// </summary>
        [DataMember(Order = 1)]
        [Required]
        [MaxLength(150)]
        public string Type { get; set; }

        /// <summary>
        /// OS Property - whether the instance is a Linux or is a Windows OS
        /// </summary>
        [DataMember(Order = 2)]
        [Required]
        [MaxLength(150)]
        public string OS { get; set; }

        /// <summary>
        /// Name of the Region in which the instance type is held.
        /// </summary>
        [DataMember(Order = 3)]
        [Required]
        [MaxLength(150)]
        public string Region { get; set; }

        /// <summary>
        /// Tenancy of the instance.
        /// </summary>
        [MaxLength(150)]
        [Required]
        [DataMember(Order = 4)]
        public string Tenancy { get; set; }

        /// <summary>
        /// Boolean value that indicates if this catalog record is a current version.
        /// </summary>
        [DataMember(Order = 5)]
        [Required]
        public bool? IsActive { get; set; }

        /// <summary>
        /// Price of the instance machine.
        /// </summary>
        [DataMember(Order = 6)]
        [Required]
        [Range(typeof (decimal), "0", "10000000")]
        public decimal? Price { get; set; }

        /// <summary>
        /// Leaves every property null, so [Required] validation fails until each field is set.
        /// protobuf-net creates instances through this constructor.
        /// </summary>
        public PriceCatalogDataContract()
        {
        }

        /// <summary>
        /// The parameters come in a different order from the properties, with os first and type
        /// last. The four string arguments can be swapped without a compile error. Price is not
        /// range-checked here.
        /// </summary>
        public PriceCatalogDataContract(string os, decimal price, string region, string tenancy, string type)
        {
            Type = type;
            OS = os;
            Region = region;
            Tenancy = tenancy;
            Price = price;
            // New records always start as the current version.
            IsActive = true;
        }
    }
}
