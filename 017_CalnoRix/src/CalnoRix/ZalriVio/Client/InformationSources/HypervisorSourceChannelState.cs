/*
 * Builds the hypervisor event handler for an extension source channel, giving it the engine's
 * records database, repository tree and location dispatcher, the extension connection, a
 * SumWeightCalculator keyed on "vDisks" and "VMs", and the monitor weight service manager.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.Services;
namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public class HypervisorSourceChannelState : ExtensionSourceChannelState
    {
        public HypervisorSourceChannelState(IExtensionConnectionRecord record, IInformationSourceEngine engine) : base(record, engine) { }

        protected override IExtensionSourceEventHandler CreateSourceHandler()
        {
            // This is resolved from ServiceDirector on every call to CreateSourceHandler, not
            // stored on this class.
            var monitorWeightServiceManager = ServiceDirector.GetService<IMonitorWeightServiceManager>();
            return new HypervisorSourceEventHandler(InformationSourceEngine.RecordsDB, InformationSourceEngine.RepositoryTree,
                InformationSourceEngine.LocationDispatcher, ExtensionConnection, new SumWeightCalculator(new string[] { "vDisks", "VMs" }), monitorWeightServiceManager);
        }
    }
}
