/*
 * Payload of GetJsonManageSettingsPermissionsResponse, holding a single flag read from the
 * isAllowed key; the flag stays false when the key is absent.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class ManageSettingsPermissionsInfo
    {
        public ManageSettingsPermissionsInfo()
        {
        }

        [JsonProperty(PropertyName = "isAllowed")]
        public bool IsAllowed { get; set; }
    }
}
