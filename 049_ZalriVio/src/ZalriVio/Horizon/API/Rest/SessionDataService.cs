/*
 * Binds the generic DataService base to Session and SessionInfo with a SessionConverter, and
 * declares nothing beyond the constructor.
 */
namespace ZalriVio.Horizon.API.Rest
{
    using ZalriVio.Horizon.API.Interfaces;
    using HorizonRestProvider.HorizonObjectsData;

    public class SessionDataService : DataService<Session, SessionInfo>, ISessionDataService
    {
        public SessionDataService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider, urlProvider, new SessionConverter())
        {
        }
    }
}
