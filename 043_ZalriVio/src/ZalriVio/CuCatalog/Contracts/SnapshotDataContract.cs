using ProtoBuf;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ZalriVio.ValvaRex.Contracts;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The Snapshot DataContract represents a Snapshot object.
    /// </summary>
    [DataContract]
    [ProtoInclude(501, typeof(SnapshotInputDataContract))]
    [ProtoInclude(500, typeof(SnapshotOutputDataContract))]
    public class SnapshotDataContract : IValvaRexPricingDataContract, IValvaRexDataContract
    {
        /// <summary>
        /// Name of the Region in which the snapshot is held.
        /// </summary>
        [DataMember(Order = 1)]
        [Required]
        [MaxLength(150)]
        public string Region { get; set; }

        /// <summary>
        /// Boolean value that indicates if this catalog record is a current version.
        /// </summary>
        [DataMember(Order = 2)]
        [Required]
        public bool? IsActive { get; set; }

        /// <summary>
        /// Price of the snapshot.
        /// </summary>
        [DataMember(Order = 3)]
        [Required]
        [Range(typeof(decimal), "0", "10000000")]
        public decimal? Price { get; set; }
    }
}
