/*
 * Handles machine information source events for Linux computers by passing every constructor
 * dependency unchanged to the base handler, adding stub Citrix cluster-query and license-usage
 * providers, and reporting the Linux computer type.
 */
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public class LinuxSourceEventHandler :
        MachineSourceEventHandler
    {
        /// <summary>
        /// The base constructor takes a Citrix cluster-query provider and a license-usage service
        /// as its last two arguments, so each instance creates its own new stub objects for them.
        /// </summary>
        public LinuxSourceEventHandler(
            Client.Records.DB.IRecordsDB recordsDB,
            Client.InformationSources.IInformationSourceEngine engine,
            IEventLogController eventLogController,
            bool includeSystemIdleProcess,
            BaseWeightCalculator weightCalculator,
            Client.AgentsManagement.WeightCalculation.IMonitorWeightServiceManager monitorWeightServiceManager,
            ITreeItemUpdateDispatcher treeItemUpdateDispatcher,
            IAgentEventLogSettingsComponent agentEventLogSettingsComponent)
            : base(
                  recordsDB,
                  engine,
                  eventLogController,
                  includeSystemIdleProcess,
                  weightCalculator,
                  monitorWeightServiceManager,
                  treeItemUpdateDispatcher,
                  agentEventLogSettingsComponent,
                  new Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs.StubCitrixClusterQueryDataProvider(),
                  new AgentsManagement.InformationSources.CitrixLicensing.StubLicenseUsageService())
        {

        }

        /// <summary>
        /// Overrides the base property with a fixed value that needs no state, so it returns Linux
        /// on every call.
        /// </summary>
        public override ComputerType ComputerType
        {
            get
            {
                return ComputerType.Linux;
            }
        }
    }
}
