/*
 * Adds an optional decrypt list to RunActionRequest, and the list is omitted when null.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class WhatIfRunActionRequest : RunActionRequest
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string[] decrypt { get; set; }
    }
}
