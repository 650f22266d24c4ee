/*
 * Ties the shared action runner to connection server actions, so enable, disable and provisioning
 * calls use that type's URL.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models.Actions;

namespace ZalriVio.Horizon.API.ActionServices
{
    public class ConnectionServerActionService : BaseActionService<ConnectionServerActions>, IConnectionServerActionService
    {
        public ConnectionServerActionService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider, urlProvider)
        {
        }
    }
}
