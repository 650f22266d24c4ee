/*
 * Enables or disables a desktop pool and its provisioning, each call taking a PoolActions object
 * and returning a Response asynchronously.
 */
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IPoolActionService
    {
        Task<Response> Enable(PoolActions action);

        Task<Response> Disable(PoolActions action);

        Task<Response> EnableProvisioning(PoolActions desktopId);

        Task<Response> DisableProvisioning(PoolActions desktopId);
    }
}
