/*
 * Enables or disables an application pool described by an ApplicationPoolActions object, returning
 * a Response asynchronously.
 */
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IApplicationPoolActionService
    {
        Task<Response> Enable(ApplicationPoolActions action);

        Task<Response> Disable(ApplicationPoolActions action);
    }
}
