/*
 * Wraps a fresh DataUnits.BrokerHealthInfo, created in the constructor, with one double per health
 * check for holding a timing value for that check.
 */
namespace XenDesktopAccessor
{
    /// <summary>
    /// This class extends the BrokerHealtInfo with Responsiveness attributes
    /// </summary>
    public class BrokerHealthInfoPrivate
    {
        private DataUnits.BrokerHealthInfo _brokerHealthInfo;

        public BrokerHealthInfoPrivate()
        {
            this.Info = new DataUnits.BrokerHealthInfo();
        }
        /// <summary>
        /// The setter is private, so only the constructor assigns Info, and code outside the class
        /// can never replace it.
        /// </summary>
        public DataUnits.BrokerHealthInfo Info { get => _brokerHealthInfo; private set => _brokerHealthInfo = value; }
        /// <summary>
        /// The twelve timing properties line up with the twelve check labels from BrokerController
        /// down in BrokerCommandsSchema, and each starts at zero.
        /// </summary>
        public double BrokerControllerTime { get; set; }
        public double BrokerServiceStatusTime { get; set; }
        public double CentralConfigServiceStatusTime { get; set; }
        public double ADIdentityServiceStatusTime { get; set; }
        public double DelegatedAdminServiceStatusTime { get; set; }
        public double HostingUnitServiceStatusTime { get; set; }
        public double ConfigurationLoggingServiceStatusTime { get; set; }
        public double MachineCreationServicesStatusTime { get; set; }
        public double MonitorServiceStatusTime { get; set; }
        public double MonitorDatabaseStateTime { get; set; }
        public double ConfigurationLoggingDatabaseStateTime { get; set; }
        public double BrokerHypervisorConnectionStatusTime { get; set; }
    }
}
