using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Uag;

namespace HorizonDataServices
{
    /// <summary>
    /// Monitoring data of the gateways as the broker reports it.
    /// </summary>
    internal interface IStatsDataService : IDataService<MonitorGatewayData>
    {
    }
}
