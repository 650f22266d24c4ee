using ProtoBuf;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ZalriVio.ValvaRex.Contracts;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The Storage DataContract represents a Storage object.
    /// </summary>
    [ProtoInclude(501, typeof(StorageInputDataContract))]
    [DataContract]
    [ProtoInclude(500, typeof(StorageOutputDataContract))]
    public class StorageDataContract : IValvaRexPricingDataContract, IValvaRexDataContract
    {
        /// <summary>
        /// Name of the Region in which the instance type is held.
        /// </summary>
        [DataMember(Order = 1)]
        [Required]
        [MaxLength(150)]
        public string Region { get; set; }

        /// <summary>
        /// Storage type - gp2, standard, etc..
        /// </summary>
        [DataMember(Order = 2)]
        [Required]
        [MaxLength(150)]
        public string StorageType { get; set; }

        /// <summary>
        /// Boolean value that indicates if this catalog record is a current version.
        /// </summary>
        [DataMember(Order = 3)]
        [Required]
        public bool? IsActive { get; set; }

        /// <summary>
        /// Price of storage.
        /// </summary>
        [DataMember(Order = 4)]
        [Required]
        [Range(typeof(decimal), "0", "10000000")]
        public decimal? Price { get; set; }
    }
}
