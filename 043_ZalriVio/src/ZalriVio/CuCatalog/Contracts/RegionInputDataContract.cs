using ProtoBuf;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// The Region DataContract represents a Region object.
    /// </summary>
    [DataContract]
    public class RegionInputDataContract : RegionDataContract
    {
        /// <summary>
        /// Adds no members. ProtoInclude tag 501 on the base marks this type on the wire.
        /// </summary>
        public RegionInputDataContract()
            : base() { }
    }
}
