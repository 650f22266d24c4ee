using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    /// <summary>
    /// The pages of a cached query result, each with its size, offset and the first and last
    /// values of the sort field.
    /// </summary>
    public class GetQueryPagesResponse : BaseResponse
    {
        [JsonProperty(PropertyName = "pages")]
        public DatasetPageInfoDataContract[] Pages { get; set; }
    }
}
