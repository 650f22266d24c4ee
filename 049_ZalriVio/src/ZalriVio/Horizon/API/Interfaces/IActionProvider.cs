/*
 * Declares administrative commands that each take one string identifier and return a Response
 * asynchronously. They cover desktop pools, machines, sessions, connection servers, RDS servers,
 * farms and application pools. Both IDataCollector and IDataProvider extend this interface, so a
 * caller holding either one can issue the same commands. Each target kind also has an action
 * service interface in this namespace that takes an action object instead of a bare identifier.
 */
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Models;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IActionProvider
    {
        Task<Response> EnablePool(string desktopId);

        Task<Response> DisablePool(string desktopId);

        Task<Response> EnablePoolProvisioning(string desktopId);

        Task<Response> DisablePoolProvisioning(string desktopId);

        Task<Response> EnterMaintenanceMode(string machineId);

        Task<Response> ExitMaintenanceMode(string machineId);

        Task<Response> RestartMachine(string machineId);

        Task<Response> RecoverMachine(string machineId);

        Task<Response> DisconnectSession(string sessionId);

        Task<Response> LogOffSession(string sessionId);

        Task<Response> LogOffSessionForcibly(string sessionId);

        Task<Response> EnableConnectionServer(string connectionServerId);

        Task<Response> DisableConnectionServer(string connectionServerId);

        Task<Response> EnableRdsServer(string rdsServerId);

        Task<Response> DisableRdsServer(string rdsServerId);

        Task<Response> EnableFarm(string farmId);

        Task<Response> DisableFarm(string farmId);

        Task<Response> EnableFarmProvisioning(string farmId);

        Task<Response> DisableFarmProvisioning(string farmId);

        Task<Response> EnableHorizonApplicationPool(string applicationPoolId);

        Task<Response> DisableHorizonApplicationPool(string applicationPoolId);
    }
}
