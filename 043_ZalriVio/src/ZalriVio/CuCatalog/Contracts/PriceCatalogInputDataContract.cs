using ProtoBuf;
using System.Runtime.Serialization;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The PriceCatalog DataContract represents a PriceCatalog object.
    /// </summary>
    [DataContract]
    public class PriceCatalogInputDataContract : PriceCatalogDataContract
    {
        /// <summary>
        /// Adds no members. This type matters only because ProtoInclude tag 501 on the base marks a
        /// payload as input.
        /// </summary>
        public PriceCatalogInputDataContract()
            : base()
        {}

        /// <summary>
        /// Passes the arguments through unchanged, so the base parameter order applies.
        /// </summary>
        public PriceCatalogInputDataContract(string os, decimal price, string region, string tenancy, string type) 
            : base(os, price, region, tenancy, type)
        {}
    }
}
