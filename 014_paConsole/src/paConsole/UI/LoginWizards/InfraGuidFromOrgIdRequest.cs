/*
 * Request for an InfraGuid from an organization id, host name and user name; its keys mix
 * camelCase with snake_case.
 */
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class InfraGuidFromOrgIdRequest : BaseRequest
    {
        [JsonProperty("orgId")]
        public string OrgId { get; set; }
        [JsonProperty("hostname")]
        public string Hostname { get; set; }
        [JsonProperty("user_name")]
        public string UserName { get; set; }
    }
}
