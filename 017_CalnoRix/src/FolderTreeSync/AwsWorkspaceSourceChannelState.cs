/*
 * Supplies the channel state for AWS workspace sources. Its only task is to build the event
 * handler that is wired to the engine's records database, the location dispatcher and this
 * connection.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Services;

namespace FolderTreeSync
{
    internal class AwsWorkspaceSourceChannelState : ExtensionSourceChannelState
    {
        public AwsWorkspaceSourceChannelState(IExtensionConnectionRecord record, IInformationSourceEngine engine) : base(record, engine)
        {
        }

        protected override IExtensionSourceEventHandler CreateSourceHandler()
        {
            // Weights are summed under "AwsWorkspace", which matches the handler's table name, and
            // the weight service manager is fetched from the service directory each time.
            return new AwsWorkspaceEventHandler(base.InformationSourceEngine.RecordsDB, base.InformationSourceEngine.LocationDispatcher, base.ExtensionConnection, new SumWeightCalculator("AwsWorkspace"), ServiceDirector.GetService<IMonitorWeightServiceManager>());
        }
    }
}
