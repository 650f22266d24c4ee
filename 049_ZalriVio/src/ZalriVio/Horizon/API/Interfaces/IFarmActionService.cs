/*
 * Enables or disables a farm and its provisioning, each call taking a FarmsActions object and
 * returning a Response asynchronously.
 */
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IFarmActionService
    {
        Task<Response> Enable(FarmsActions action);

        Task<Response> Disable(FarmsActions action);

        Task<Response> EnableProvisioning(FarmsActions farmId);

        Task<Response> DisableProvisioning(FarmsActions farmId);
    }
}
