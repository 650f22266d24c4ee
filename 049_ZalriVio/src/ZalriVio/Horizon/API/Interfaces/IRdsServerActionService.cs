/*
 * Enables or disables an RDS server described by an RdsServerActions object, returning a Response
 * asynchronously.
 */
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IRdsServerActionService
    {
        Task<Response> Enable(RdsServerActions rdsServerActions);

        Task<Response> Disable(RdsServerActions rdsServerActions);
    }
}
