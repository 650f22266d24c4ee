using ProtoBuf;
using System;
using System.Runtime.Serialization;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The PriceCatalog DataContract represents a PriceCatalog object.
    /// </summary>
    [DataContract]
    public class PriceCatalogOutputDataContract : PriceCatalogDataContract
    {
        /// <summary>
        /// The last update (UTC).
        /// </summary>
        [DataMember(Order = 1)]
        public DateTime? Updated { get; set; }


        /// <summary>
        /// Updated stays null until the caller sets it.
        /// </summary>
        public PriceCatalogOutputDataContract()
            : base()
        {
        }

        /// <summary>
        /// Updated is not set here. Its Order 1 does not clash with the base Type, because
        /// protobuf-net writes subtype members in their own message under tag 500.
        /// </summary>
        public PriceCatalogOutputDataContract(string os, decimal price, string region, string tenancy, string type)
            : base(os, price, region, tenancy, type)
        {
        }
    }

}
