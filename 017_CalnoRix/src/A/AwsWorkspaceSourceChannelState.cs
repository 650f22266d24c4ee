/*
 * Supplies the source event handler for AwsWorkspace extension connections, building it from the
 * connection and information source engine that the base class holds.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.Services;

namespace A
{
    internal class AwsWorkspaceSourceChannelState : ExtensionSourceChannelState
    {
        public AwsWorkspaceSourceChannelState(IExtensionConnectionRecord extensionConnection, IInformationSourceEngine informationSourceEngine) : base(extensionConnection, informationSourceEngine)
        {
        }

        protected override IExtensionSourceEventHandler CreateSourceHandler()
        {
            // Each call returns a new handler. Its weight calculator covers only the AwsWorkspace
            // table, which matches the table name the handler reports.
            return new AwsWorkspaceSourceEventHandler(base.InformationSourceEngine.RecordsDB, base.InformationSourceEngine.LocationDispatcher, base.ExtensionConnection, new SumWeightCalculator(new string[] { "AwsWorkspace" }), ServiceDirector.GetService<IMonitorWeightServiceManager>());
        }
    }
}
