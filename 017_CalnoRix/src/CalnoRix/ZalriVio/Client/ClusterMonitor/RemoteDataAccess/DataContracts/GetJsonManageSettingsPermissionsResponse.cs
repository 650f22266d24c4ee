/*
 * Permission reply whose lowercase property names match the JSON keys directly, so it needs no
 * JsonProperty attributes and does not derive from BaseResponse.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class GetJsonManageSettingsPermissionsResponse
    {
        public GetJsonManageSettingsPermissionsResponse()
        {
        }

        public bool success { get; set; }
        public string error { get; set; }
        public int errorCode { get; set; }
        public ManageSettingsPermissionsInfo data { get; set; }
    }
}
