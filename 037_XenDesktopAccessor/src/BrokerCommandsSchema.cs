/*
 * Gathers string constants used as broker command keys: three short retrieval command names, a
 * controller key, and longer XD-prefixed labels for each service, database and
 * hypervisor-connection check.
 */
namespace XenDesktopAccessor
{
    /// <summary>
    /// This class defines the name of broker's commands that are carried over PwoerShell
    /// </summary>
    public class BrokerCommandsSchema
    {
        /// <summary>
        /// These are const, so their values are compiled into every caller, and changing one means
        /// rebuilding the assemblies that use it.
        /// </summary>
        public const string RetrieveSites="RetrieveSites";

        public const string RetrieveGroups = "RetrieveGroups";

        public const string RetrieveControllers = "RetrieveControllers";

        /// <summary>
        /// Each constant from here down has a matching timing property in BrokerHealthInfoPrivate,
        /// twelve in all.
        /// </summary>
        public const string ConfigurationLoggingDatabase = "XD Configuration Logging Database";

        public const string MonitorDatabase = "XD Monitor Database";

        public const string MonitorService = "XD Monitor Service";

        public const string MachineCreationServices = "XD Machine Creation Services Service";

        public const string ConfigurationLoggingService = "XD Configuration Logging Service";

        public const string HostingUnitService = "XD Hosting Unit Service";

        public const string DelegatedAdminService = "XD Delegated Admin Service";

        public const string ADIdentityService = "XD AD Identity Service";

        public const string CentralConfigService = "XD Central Configuration Service";

        public const string BrokerService = "XD Broker Service";

        public const string BrokerController = "BrokerController";
        public const string HypervisoursStatus = "XD % Available Hypervisor Connections";
    }
}
