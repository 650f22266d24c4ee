using Newtonsoft.Json;

namespace NutanixDomain
{
    /// <summary>
    /// Common base of the v2 list replies: the paging metadata, the HTTP status that the caller
    /// stamps on after the request, and the entities as BaseEntity.
    /// </summary>
    public abstract class BaseNutanixResponse
    {
        [JsonProperty("metadata")]
        public Metadata Metadata { get; set; }

        [JsonIgnore]
        public NutanixEnums.StatusCode StatusCode { get; set; }

        /// <summary>
        /// A reply that lists nothing (such as the HA state) returns an empty array.
        /// </summary>
        public virtual BaseEntity[] getEntities()
        {
            return new BaseEntity[0];
        }
    }
}
