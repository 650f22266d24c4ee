/*
 * Response carrying an InfraGuid under the camelCase infraGuid key, plus failure fields.
 */
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class InfraGuidResponse : ErrorBase
    {
        [JsonProperty("infraGuid")]
        public string InfraGuid { get; set; }
    }
}
