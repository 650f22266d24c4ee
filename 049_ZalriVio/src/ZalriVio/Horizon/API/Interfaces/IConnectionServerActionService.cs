/*
 * Enables or disables a connection server described by a ConnectionServerActions object, each call
 * returning a Response asynchronously.
 */
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IConnectionServerActionService
    {
        Task<Response> Enable(ConnectionServerActions action);

        Task<Response> Disable(ConnectionServerActions action);
    }
}
