/*
 * Handles events for Linux machines with the shared machine event handler. It passes the base
 * class two stub Citrix providers in place of real ones and reports its computer type as
 * LinuxMachine.
 */
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    using global::ZalriVio.Common.Enums;
    using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs;
    using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixLicensing;
    using CalnoRix.ZalriVio.Client.InformationSources;
    using CalnoRix.ZalriVio.Client.Records.Abstractions;
    using CalnoRix.ZalriVio.CoreComponents;

    public class LinuxSourceEventHandler : MachineSourceEventHandler
    {
        /// <summary>
        /// All injected dependencies are forwarded unchanged, and each handler instance creates its
        /// own stub cluster-query provider and stub license-usage service.
        /// </summary>
        public LinuxSourceEventHandler(IRecordsDB recordsDB, IInformationSourceEngine engine, IEventLogController eventLogController, bool includeSystemIdleProcess, BaseWeightCalculator weightCalculator, AgentsManagement.WeightCalculation.IMonitorWeightServiceManager monitorWeightServiceManager, ITreeItemUpdateDispatcher treeItemUpdateDispatcher, IAgentEventLogSettingsComponent agentEventLogSettingsComponent)
            : base(recordsDB, engine, 
                eventLogController, includeSystemIdleProcess, weightCalculator, monitorWeightServiceManager,
                treeItemUpdateDispatcher, agentEventLogSettingsComponent,
                new StubCitrixClusterQueryDataProvider(),
                new StubLicenseUsageService())
        {
        }

        /// <summary>
        /// Marks the records this handler deals with as Linux machines.
        /// </summary>
        public override ComputerType ComputerType => ComputerType.LinuxMachine;
    }
}
