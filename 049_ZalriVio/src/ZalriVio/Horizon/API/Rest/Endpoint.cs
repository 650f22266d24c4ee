using System.Linq;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Information about a Horizon Connection Server instance in a pod federation.
    /// </summary>
    public class Endpoint : RestObject
    {
        /// <summary>
        /// Plain bool, so an omitted field deserializes as false and the endpoint looks disabled.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// The name for this endpoint.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The service address of this endpoint.This is the original address used from the pod to reach this endpoint, which is not necessarily the address from which data about the endpoint is gathered via monitoring.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("server_address")]
        public string ServerAddress { get; set; }
    }
}
