using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    /// <summary>
    /// One page of a query result as the web client receives it: its record count, its offset
    /// and the smallest and largest sort values on it, localized where they can be.
    /// </summary>
    public class DatasetPageInfoDataContract
    {
        [JsonProperty(PropertyName = "count")]
        public int Count { get; set; }

        [JsonProperty(PropertyName = "offset")]
        public int Offset { get; set; }

        [JsonProperty(PropertyName = "minValue")]
        public object MinValue { get; set; }

        [JsonProperty(PropertyName = "maxValue")]
        public object MaxValue { get; set; }
    }
}
