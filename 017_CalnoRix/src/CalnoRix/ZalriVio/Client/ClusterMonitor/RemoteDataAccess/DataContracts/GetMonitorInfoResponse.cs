/*
 * Monitor info reply made of the BaseResponse status fields plus the payload under "data".
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class GetMonitorInfoResponse: BaseResponse
    {
        public GetMonitorInfoResponse()
        {
        }
        
        [JsonProperty(PropertyName = "data")]
        public GetMonitorInfo MonitorInfo { get; set; }
        
        /// <summary>
        /// Has no JsonProperty attribute, so it binds to its key by its property name.
        /// </summary>
        public string RequestId { get; set; }
    }
}
