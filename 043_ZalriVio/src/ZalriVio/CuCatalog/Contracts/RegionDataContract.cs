using ProtoBuf;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using ZalriVio.ValvaRex.Contracts;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The Region DataContract represents a Region object.
    /// </summary>
    [DataContract]
    [ProtoInclude(501, typeof(RegionInputDataContract))]
    [ProtoInclude(500, typeof(RegionOutputDataContract))]
    public class RegionDataContract : IValvaRexDataContract
    {
        /// <summary>
        /// Display name of the region.
        /// </summary>
        [DataMember(Order = 1)]
        [Required]
        [MaxLength(250)]
        public string DisplayName { get; set; }

        /// <summary>
        /// Service URL of the region.
        /// </summary>
        [DataMember(Order = 2)]
        [Required]
        [MaxLength(255)]
        public string ServiceUrl { get; set; }

        /// <summary>
        /// Boolean value that indicates if this catalog record is a current version.
        /// </summary>
        [DataMember(Order = 3)]
        [Required]
        public bool? IsActive { get; set; }
    }
}
