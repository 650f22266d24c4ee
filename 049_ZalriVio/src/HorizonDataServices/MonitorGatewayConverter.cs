/*
 * Adapts a MonitorGatewayInfo contract into a new MonitorGatewayData wrapper on each call; a null
 * input gives a wrapper whose Address is null.
 */
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Uag;
using ZalriVio.Horizon.API.Uag.Contracts;

namespace HorizonDataServices
{
    internal class MonitorGatewayConverter : IConverter<MonitorGatewayData, MonitorGatewayInfo>
    {
        public MonitorGatewayData Convert(MonitorGatewayInfo obj)
        {
            return new MonitorGatewayData(obj);
        }
    }
}
