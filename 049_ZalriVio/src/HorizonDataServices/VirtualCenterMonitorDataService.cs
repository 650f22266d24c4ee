/*
 * Declares no members of its own; it hands the client and URL providers plus a
 * VirtualCenterConverter to the generic DataService base, typed with NamedValue and
 * VirtualCenterMonitorInfo.
 */
using ZalriVio.Horizon.API;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Rest;

namespace HorizonDataServices
{
    class VirtualCenterMonitorDataService : DataService<NamedValue, VirtualCenterMonitorInfo>, IGatewayDataService
    {
        public VirtualCenterMonitorDataService(IClientProvider clientProvider,IUrlProvider urlProvider) : base(clientProvider,urlProvider, new VirtualCenterConverter()) { }
    }
}
