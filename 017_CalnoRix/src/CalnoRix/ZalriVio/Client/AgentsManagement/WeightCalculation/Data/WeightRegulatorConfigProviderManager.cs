/*
 * Fronts the registry provider so callers always get a config: when the registry yields null, a
 * new default WeightRegulatorConfig is returned.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.Data
{
    public class WeightRegulatorConfigProviderManager : IWeightRegulatorConfigProvider
    {
        private readonly RegistryWeightRegulatorConfigProvider _registryWeightRegulatorConfigProvider;

        public WeightRegulatorConfigProviderManager()
        {
            _registryWeightRegulatorConfigProvider = new RegistryWeightRegulatorConfigProvider();
        }

        public WeightRegulatorConfig ProvideData()
        {
            // The default instance is new on each such call, so edits to it do not carry over to
            // the next call.
            return _registryWeightRegulatorConfigProvider.ProvideData() ?? new WeightRegulatorConfig();
        }

        public void RefreshData()
        {
            _registryWeightRegulatorConfigProvider.RefreshData();
        }
    }
}
