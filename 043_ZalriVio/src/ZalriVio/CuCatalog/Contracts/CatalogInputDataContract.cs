using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace ZalriVio.CuCatalog.Contracts
{
    /// <summary>
    /// CatalogInputDataContract is used to set an input schema for catalog queries.
    /// </summary>
    [DataContract]
    public class CatalogInputDataContract
    {
        /// <summary>
        /// A Timestamp from the local machine time the query was initiated (utc must be provided).
        /// </summary>
        [DataMember(Order = 1)]
        [Range(typeof(long), "552877920000000000", "3155378975990000000")]
        public long? Timestamp { get; set; }
    }
}
