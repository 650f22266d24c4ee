using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Rest
{

    /// <summary>
    /// Information about site in Cloud Pod Architecture
    /// </summary>
    public class Site : RestObject
    {

        /// <summary>
        /// Description of a site
        /// </summary>
        [JsonProperty("description")]
        public String Description { get; set; }

        /// <summary>
        /// The name for a site
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Pods contained in this site
        /// </summary>
        [JsonProperty("pods")]
        public List<String> Pods { get; set; }

    }
}
