/*
 * Binds the generic DataService base to RdsMonitorDataInfo and RDSMonitorData, supplying an
 * RdsMonitorDataConverter. It is exposed as IRdsMonitorDataService and declares nothing beyond its
 * constructor.
 */
namespace HorizonDataServices
{
    using ZalriVio.Horizon.API;
    using ZalriVio.Horizon.API.Interfaces;
    using ZalriVio.Horizon.API.Rest;

    internal class RdsMonitorDataService : DataService<RdsMonitorDataInfo, RDSMonitorData>, IRdsMonitorDataService
    {
        public RdsMonitorDataService(IClientProvider clientProvider, IUrlProvider urlProvider)
            : base(clientProvider, urlProvider, new RdsMonitorDataConverter())
        {
        }
    }
}
