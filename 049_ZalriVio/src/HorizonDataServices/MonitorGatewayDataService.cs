/*
 * Specialises the generic DataService for gateway monitoring. It passes its client and URL
 * providers straight to the base class and always supplies a new MonitorGatewayConverter, so the
 * base turns MonitorGatewayInfo items into MonitorGatewayData.
 */
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Rest;
using ZalriVio.Horizon.API.Uag;
using ZalriVio.Horizon.API.Uag.Contracts;

namespace HorizonDataServices
{
    internal class MonitorGatewayDataService:DataService<MonitorGatewayData, MonitorGatewayInfo>, IStatsDataService, IDataService<MonitorGatewayData>
    {
        public MonitorGatewayDataService(IClientProvider clientProvider, IUrlProvider urlProvider) 
            : base(clientProvider, urlProvider, new MonitorGatewayConverter())
        {
        }
    }
}
