/*
 * Holds two groups of string constants used as moniker keys: SwitchTo links and MyOrganization
 * links.
 */
namespace paConsole.UI.MonikerService
{
    /// <summary>
    /// Being const, each value is compiled into any assembly that references it, so changing one
    /// means rebuilding those callers.
    /// </summary>
    public static class MonikerLinks
    {
        public const string SwitchToMyOrganization = "myorganization";
        public const string SwitchToRDP = "remotedesktop";
        public const string SwitchToControllers = "controllers";
        public const string SwitchToEvents = "events";
        public const string SwitchToSecurityPolicy = "securitypolicy";
        public const string SwitchToIncidents = "incidents";
        public const string SwitchToSBA = "sba";


        public const string MyOrganizationFolders = "folders";

        public const string MyOrganizationComputers = "machines";
       
        public const string MyOrganizationSessions = "sessions";

        public const string MyOrganizationProcesses = "processes";

        public const string MyOrganizationExecutables = "executables";

        public const string MyOrganizationAccounts = "accounts";

        public const string MyOrganizationHosts = "hosts";

        public const string MyOrganizationDatastores = "datastores";

        public const string MyOrganizationDSHAs = "dshas";

        /// <summary>
        /// Unlike the rest, this value contains a space, and the GPU values below keep capital
        /// letters, so any exact comparison must use them as written.
        /// </summary>
        public const string MyOrganizationVDisks = "virtual disks";

        public const string MyOrganizationLogicalDisks = "logicaldisks";

        public const string MyOrganizationNetScalers = "netscalers";

        public const string MyOrganizationLoadBalancers = "loadbalancers";

        public const string MyOrganizationGateways = "gateways";

        public const string MyOrganizationHDXSessions = "hdxsessions";

        public const string MyOrganizationGPUs = "GPUs";

        public const string MyOrganizationVGPUs = "vGPUs";
    }
}
