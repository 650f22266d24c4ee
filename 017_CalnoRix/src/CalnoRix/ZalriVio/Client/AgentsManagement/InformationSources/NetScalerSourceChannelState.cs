/*
 * Provides the channel state for one extension connection; its handler factory builds a
 * NetScalerSourceEventHandler from the engine's records, dispatcher and connection plus a weight
 * calculator.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public class NetScalerSourceChannelState : ExtensionSourceChannelState
    {
        public NetScalerSourceChannelState(IExtensionConnectionRecord record, IInformationSourceEngine engine) : base(record, engine)
        { }

        protected override IExtensionSourceEventHandler CreateSourceHandler()
        {
            // Each call creates a new handler and calculator, keyed on the entity names
            // LoadBalancers and HDXSessions, and resolves the weight service manager from
            // ServiceDirector.
            return new NetScalerSourceEventHandler(InformationSourceEngine.RecordsDB,
                InformationSourceEngine,
                InformationSourceEngine.LocationDispatcher,
                ExtensionConnection,
                new MaxWeightCalculator(new string[] { "LoadBalancers", "HDXSessions" }),
                ServiceDirector.GetService<IMonitorWeightServiceManager>());
        }
    }
}
