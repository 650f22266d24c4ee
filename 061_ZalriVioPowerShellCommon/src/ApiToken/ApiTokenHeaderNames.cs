/*
 * Header name and namespace under which outgoing requests carry the API token.
 */
namespace ZalriVio.PowerShell.Common.ApiToken
{
    public class ApiTokenHeaderNames
    {
        public const string ApiTokenHeaderName = "ApiToken";
        public const string MonitorTokenHeaderNamespace = "http://schemas.vendor.example/sessions";
    }
}
