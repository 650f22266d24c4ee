/*
 * Extends the weight service contract with one call that updates all data.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation
{
    public interface IMonitorWeightServiceDataProvider : IMonitorWeightServiceBase
    {
        void UpdateAll();
    }
}
