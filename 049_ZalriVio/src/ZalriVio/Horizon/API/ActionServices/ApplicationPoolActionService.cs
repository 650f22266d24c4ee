/*
 * Ties the shared action runner to application pool actions, so enable, disable and provisioning
 * calls use that type's URL.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models.Actions;

namespace ZalriVio.Horizon.API.ActionServices
{
    public class ApplicationPoolActionService : BaseActionService<ApplicationPoolActions>, IApplicationPoolActionService
    {
        public ApplicationPoolActionService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider, urlProvider)
        {
        }
    }
}
