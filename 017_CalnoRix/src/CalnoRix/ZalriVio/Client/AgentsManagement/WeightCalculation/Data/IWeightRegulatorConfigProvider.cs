/*
 * Contract supplying a WeightRegulatorConfig, with a separate call to refresh the data.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation.Data
{
    public interface IWeightRegulatorConfigProvider
    {
        WeightRegulatorConfig ProvideData();
        void RefreshData();
    }
}
