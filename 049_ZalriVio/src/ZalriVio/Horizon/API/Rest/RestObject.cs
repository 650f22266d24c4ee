using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Base of every object that the REST API lists: each carries the id that records are keyed by.
    /// </summary>
    public class RestObject
    {
        /// <summary>
        /// Unique id of the object
        /// </summary>
        [JsonProperty("id")]
        public virtual string Id { get; set; }
    }
}
