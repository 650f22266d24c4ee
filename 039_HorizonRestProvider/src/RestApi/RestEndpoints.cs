/*
 * Holds the relative REST paths of the Horizon server API as string constants, which callers
 * combine with the HTTP client's base address when sending requests. Each path carries its API
 * area and a version segment, so moving a call to another API version means editing only the
 * string here. Two paths hold a {0} placeholder and must be formatted with a value before use.
 */
namespace HorizonRestProvider.RestApi
{
    /// <summary>
    /// No access modifier is given, so the class is internal and its constants are visible only
    /// inside this assembly.
    /// </summary>
    class RestEndpoints
    {
        // API Endpoints
        public const string LOGIN_ENDPOINT = "/rest/login";
        public const string POOLS_ENDPOINT = "/rest/inventory/v7/desktop-pools";
        public const string POOLESSION_ENDPOINT = "/rest/monitor/v1/desktops/";
        public const string LOCALACCESSGROUP_ENDPOINT = "/rest/config/v1/local-access-groups";
        public const string PODS_ENDPOINT = "/rest/monitor/v2/pods";
        public const string FEDERATION_PODS_ENDPOINT = "/rest/federation/v1/pods";
        public const string SITES_ENDPOINT = "/rest/federation/v1/sites";
        public const string HEALTH_METRICS_ENDPOINT = "/rest/monitor/v1/health-metrics";
        public const string MACHINES_ENDPOINT = "/rest/inventory/v5/machines";
        public const string VIRTUAL_CENTERS_ENDPOINT = "/rest/monitor/v3/virtual-centers";
        public const string APPLICATION_POOLS_ENDPOINT = "/rest/inventory/v6/application-pools";
        public const string BASE_SNAPSHOT_ENDPOINT = "/rest/external/v2/base-snapshots";
        public const string BASE_VM_ENDPOINT = "/rest/external/v2/base-vms";
        /// <summary>
        /// The {0} is replaced with a single value, for example string.Format(BASE_VM_ENDPOINT_WID,
        /// id) gives /rest/external/v2/base-vms/ followed by that id; sending the unformatted
        /// constant would request a path containing literal braces.
        /// </summary>
        public const string BASE_VM_ENDPOINT_WID = "/rest/external/v2/base-vms/{0}";
        /// <summary>
        /// Same pattern as above, but the placeholder sits in the middle, so the value lands
        /// between /pods/ and /endpoints and the result names the endpoints of one pod.
        /// </summary>
        public const string FEDERATION_PODS_ENDPOINT_ENDPOINTS = "/rest/federation/v1/pods/{0}/endpoints";
        public const string RDS_SERVERS_ENDPOINT = "/rest/inventory/v2/rds-servers";
        public const string CONNECTION_SERVERS_ENDPOINT = "/rest/config/v2/connection-servers";
        public const string CERTIFICATES_ENDPOINT = "/rest/config/v2/connection-servers/certificates"; // Endpoint for certificates
        public const string PER_CONNECTION_SERVERS_ENDPOINT = "/rest/monitor/v3/connection-servers";
        public const string LICENSE_INFO_ENDPOINT = "/rest/config/v1/licenses";
        public const string FARM_INFO_ENDPOINT = "/rest/inventory/v7/farms";
        public const string SESSIONS_ENDPOINT = "/rest/inventory/v2/sessions";
        public const string GLOBAL_SESSION_ENDPOINT = "/rest/inventory/v1/global-sessions";
        public const string CP_PROTOCOL_USAGE_ENDPOINT = "/rest/helpdesk/v1/performance/display-protocol";
        public const string CP_REMOTEAPP_USAGE_ENDPOINT = "/rest/helpdesk/v1/performance/remote-application";
        public const string USERORGROUP_LOCALSUMMARY_ENDPOINT = "/rest/config/v4/users-or-groups-local-summary";
        public const string GATEWAY_ENDPOINT = "rest/config/v1/gateways";
    }

}
