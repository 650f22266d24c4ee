using System;
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Rest
{

    /// <summary>
    /// Monitor data for an RDS Host
    /// </summary>
    public class RDSMonitorData : RestObject
    {
        /// <summary>
        /// Overall status of session host
        /// </summary>
        [JsonProperty("status")]
        public String Status { get; set; }
    }
}
