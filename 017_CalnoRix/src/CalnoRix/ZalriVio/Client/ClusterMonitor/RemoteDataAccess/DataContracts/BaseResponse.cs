/*
 * Shared envelope for JSON replies, holding a success flag and error details; subclasses extend it
 * with a payload under the "data" key.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class BaseResponse
    {
        public BaseResponse()
        {
        }

        [JsonProperty(PropertyName = "success")]
        public bool Success { get; set; }

        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }

        /// <summary>
        /// Numeric here, unlike the string errorCode on node records.
        /// </summary>
        [JsonProperty(PropertyName = "errorCode")]
        public int ErrorCode { get; set; }
    }
}
