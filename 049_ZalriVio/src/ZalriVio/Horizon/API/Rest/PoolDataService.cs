/*
 * Binds the generic DataService base to Pool and DesktopPool with a PoolConverter, and adds no
 * members of its own.
 */
namespace ZalriVio.Horizon.API.Rest
{
    using ZalriVio.Horizon.API.Interfaces;
    using HorizonRestProvider.HorizonObjectsData;

    public class PoolDataService : DataService<Pool, DesktopPool>, IPoolDataService
    {
        public PoolDataService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider, urlProvider, new PoolConverter())
        {
        }
    }
}
