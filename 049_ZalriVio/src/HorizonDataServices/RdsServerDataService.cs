/*
 * Binds the generic DataService base to RDSComputer and RDSServer, supplying an
 * RdsServerConverter. It is exposed as IRdsServerDataService and declares nothing beyond its
 * constructor.
 */
namespace HorizonDataServices
{
    using ZalriVio.Horizon.API;
    using ZalriVio.Horizon.API.Interfaces;
    using ZalriVio.Horizon.API.Rest;
    using HorizonRestProvider.HorizonObjectsData;

    internal class RdsServerDataService : DataService<RDSComputer, RDSServer>, IRdsServerDataService
    {
        public RdsServerDataService(IClientProvider clientProvider, IUrlProvider urlProvider)
            : base(clientProvider, urlProvider, new RdsServerConverter())
        {
        }
    }
}
