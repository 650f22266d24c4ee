using AzureCloud.API.Settings;

namespace AzureCloud.API
{
    /// <summary>
    /// Names of the shared HTTP clients, the Azure endpoints they reach and the API versions and
    /// formats the requests use.
    /// </summary>
    public static class AzureConstants
    {
        public const string AuthClientName = "AzureAuth";
        public const string AzureApiClientName = "AzureApi";
        public const string AuthBaseUrl = "https://login.microsoftonline.com";
        public const string AzureApiBaseUrl = "https://management.azure.com";
        public const string UsGovernmentApiBaseUrl = "https://management.usgovcloudapi.net";

        /// <summary>Query of the compute API version used by the machine actions.</summary>
        public const string ApiVersion = "api-version=2023-03-01";

        /// <summary>Query of the desktop virtualization API version used to change a session host.</summary>
        public const string PatchSessionHostApiVersion = "api-version=2022-02-10-preview";

        public const string Iso8601DateTime = "yyyy-MM-dd'T'HH:mm:ss'Z'";

        /// <summary>
        /// The management API address of the connection's cloud, followed by the resource path.
        /// The "ManagementApiUrl" value under the Azure Data Collection key, when set, takes the
        /// place of the cloud's address (as for a management endpoint of one's own).
        /// </summary>
        public static string GetAbsoluteApiUrl(ConnectionType connectionType, string path)
        {
            var managementApiUrl = App.RegistryReader.Instance.ReadRegistryValue(CollectionPath, "ManagementApiUrl", string.Empty);
            if (!string.IsNullOrEmpty(managementApiUrl))
            {
                return managementApiUrl.TrimEnd('/') + path;
            }

            return (connectionType == ConnectionType.UsGovernment ? UsGovernmentApiBaseUrl : AzureApiBaseUrl) + path;
        }

        private const string CollectionPath = "Software\\CalnoRix\\ZalriVio\\Agent\\Azure Data Collection";
    }
}
