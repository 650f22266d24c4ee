/*
 * Holds settings for Windows Firewall rules as plain structs, converting the caller's sx-prefixed
 * enums into NetFwTypeLib enum types in each constructor. Each switch maps values by matching name
 * and sends anything unlisted to a broad default: ANY for IP version and protocol, ALL for scope.
 * Strings and the port are stored as given, without checks. OpenPortProperties keeps its converted
 * enums internal, while AuthorizeApplicationProperties exposes them publicly.
 */
using NetFwTypeLib;

namespace CalnoRix.Windows.FirewallManager
{
    /// <summary>
    /// Settings for opening a single port.
    /// </summary>
    public struct OpenPortProperties
    {
        public bool bEnabled;
        internal NET_FW_IP_VERSION_ eIPVersion;
        public string sName;
        /// <summary>
        /// Stored without range checking.
        /// </summary>
        public int iPort;
        internal NET_FW_IP_PROTOCOL_ eProtocol;
        /// <summary>
        /// Kept as given; it is not parsed or checked against eScope.
        /// </summary>
        public string sRemoteAddresses;
        internal NET_FW_SCOPE_ eScope;

        public OpenPortProperties(bool enabled, sxNET_FW_IP_VERSION ipVersion, string name, int port, sxNET_FW_IP_PROTOCOL protocol, 
                                        string remoteAddresses, sxNET_FW_SCOPE scope)
        {
            bEnabled = enabled;
            // Only V4, V6 and MAX have matching cases; any other value lands in default and
            // becomes ANY.
            switch (ipVersion)
            {
                case sxNET_FW_IP_VERSION.NET_FW_IP_VERSION_V4:
                    eIPVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_V4;
                break;
                case sxNET_FW_IP_VERSION.NET_FW_IP_VERSION_V6:
                    eIPVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_V6;
                break;
                case sxNET_FW_IP_VERSION.NET_FW_IP_VERSION_MAX:
                    eIPVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_MAX;
                break;
                default:
                    eIPVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY;
                break;
            }
            sName = name;
            iPort = port;
            // Only TCP and UDP are mapped, so any other protocol value becomes ANY.
            switch (protocol)
            {
                case sxNET_FW_IP_PROTOCOL.NET_FW_IP_PROTOCOL_TCP:
                    eProtocol = NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP;
                break;
                case sxNET_FW_IP_PROTOCOL.NET_FW_IP_PROTOCOL_UDP:
                    eProtocol = NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP;
                break;
                default:
                    eProtocol = NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY;
                break;
            }
            sRemoteAddresses = remoteAddresses;
            // LOCAL_SUBNET, CUSTOM and MAX map by name; anything else becomes ALL.
            switch (scope)
            {
                case sxNET_FW_SCOPE.NET_FW_SCOPE_LOCAL_SUBNET:
                    eScope = NET_FW_SCOPE_.NET_FW_SCOPE_LOCAL_SUBNET;
                break;
                case sxNET_FW_SCOPE.NET_FW_SCOPE_CUSTOM:
                    eScope = NET_FW_SCOPE_.NET_FW_SCOPE_CUSTOM;
                break;
                case sxNET_FW_SCOPE.NET_FW_SCOPE_MAX:
                    eScope = NET_FW_SCOPE_.NET_FW_SCOPE_MAX;
                break;
                default:
                    eScope = NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
                break;
            }
        }
    }

    /// <summary>
    /// This structure takes all the parameters required by Windows Firewall in order to authorize an application
    /// </summary>
    public struct AuthorizeApplicationProperties
    {
        public bool bEnabled;
        /// <summary>
        /// Public here, unlike the internal enum fields of OpenPortProperties, so callers can read
        /// or set the NetFwTypeLib value directly.
        /// </summary>
        public NET_FW_IP_VERSION_ eIpVersion;
        public string sName;
        /// <summary>
        /// Stored as given, without a check that the path exists.
        /// </summary>
        public string sProcessImageFileName;
        public string sRemoteAddresses;
        public NET_FW_SCOPE_ eScope;

        public AuthorizeApplicationProperties(bool enabled, sxNET_FW_IP_VERSION ipVersion, string name, string processImageFileName,
                                            string remoteAddresses, sxNET_FW_SCOPE scope)
        {
            bEnabled = enabled;
            // Same mapping as in OpenPortProperties: unmatched values become ANY.
            switch (ipVersion)
            {
                case sxNET_FW_IP_VERSION.NET_FW_IP_VERSION_V4:
                    eIpVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_V4;
                break;
                case sxNET_FW_IP_VERSION.NET_FW_IP_VERSION_V6:
                    eIpVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_V6;
                break;
                case sxNET_FW_IP_VERSION.NET_FW_IP_VERSION_MAX:
                    eIpVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_MAX;
                break;
                default:
                    eIpVersion = NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY;
                break;
            }
            sName = name;
            sProcessImageFileName = processImageFileName;
            sRemoteAddresses = remoteAddresses;
            // Same scope mapping as in OpenPortProperties: unmatched values become ALL.
            switch (scope)
            {
                case sxNET_FW_SCOPE.NET_FW_SCOPE_LOCAL_SUBNET:
                    eScope = NET_FW_SCOPE_.NET_FW_SCOPE_LOCAL_SUBNET;
                break;
                case sxNET_FW_SCOPE.NET_FW_SCOPE_CUSTOM:
                    eScope = NET_FW_SCOPE_.NET_FW_SCOPE_CUSTOM;
                break;
                case sxNET_FW_SCOPE.NET_FW_SCOPE_MAX:
                    eScope = NET_FW_SCOPE_.NET_FW_SCOPE_MAX;
                break;
                default:
                    eScope = NET_FW_SCOPE_.NET_FW_SCOPE_ALL;
                break;
            }
        }
    }
}
