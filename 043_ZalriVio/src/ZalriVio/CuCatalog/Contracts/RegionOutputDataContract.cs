using ProtoBuf;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The Region DataContract represents a Region object.
    /// </summary>
    [DataContract]
    public class RegionOutputDataContract : RegionDataContract
    {
        /// <summary>
        /// The last update (UTC).
        /// </summary>
        [DataMember(Order = 1)]
        public DateTime? Updated { get; set; }

        /// <summary>
        /// Updated stays null. Its Order 1 sits in the subtype message under tag 500, apart from
        /// the base DisplayName.
        /// </summary>
        public RegionOutputDataContract()
            : base() { }
    }
}
