/*
 * Payload of GetMonitorInfoResponse, holding the monitor's version string and root folder path as
 * read from the version and rootFolderPath keys.
 */
using System;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class GetMonitorInfo
    {
        public GetMonitorInfo()
        {
        }

        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }
        
        [JsonProperty(PropertyName = "rootFolderPath")]
        public string RootFolderPath { get; set; }
    }
}
