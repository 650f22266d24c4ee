/*
 * Reply carrying license and solve configuration. The envelope fields come from BaseResponse, and
 * the payload sits under "data" as a nested object with its own status fields.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class GetCOPSolveConfigInfoResponse: BaseResponse
    {
        public GetCOPSolveConfigInfoResponse()
        {
        }

        [JsonProperty(PropertyName = "data")]
        public GetCOPSolveConfigInfo COPSolveConfigInfo { get; set; }
    }

    public class GetCOPSolveConfigInfo
    {
        /// <summary>
        /// The payload repeats a success flag and error code under capitalized keys, separate from
        /// the envelope's lowercase success and errorCode.
        /// </summary>
        [JsonProperty(PropertyName = "Success")]
        public bool Success { get; set; }
        
        [JsonProperty(PropertyName = "ErrCode")]
        public int ErrCode { get; set; }
        
        [JsonProperty(PropertyName = "HasLicense")]
        public bool HasLicense { get; set; }
        
        [JsonProperty(PropertyName = "IsSolveEnabled")]
        public bool IsSolveEnabled { get; set; }
        
        /// <summary>
        /// Expiry values stay as raw strings, and no date parsing happens during deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "SolveExpiredAt")]
        public string SolveExpiredAt { get; set; }
        
        [JsonProperty(PropertyName = "IsSolveTrialEnabled")]
        public bool IsSolveTrialEnabled { get; set; }
        
        [JsonProperty(PropertyName = "TrialExpiredAt")]
        public string TrialExpiredAt { get; set; }
    }

}
