/*
 * Machine commands taking a MachineActions object: entering or leaving maintenance mode,
 * restarting and recovering, each returning a Response asynchronously.
 */
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.Interfaces
{
    public interface IMachineActionService
    {
        Task<Response> EnterMaintenanceMode(MachineActions machine);

        Task<Response> ExitMaintenanceMode(MachineActions machine);

        Task<Response> RestartMachine(MachineActions machine);

        Task<Response> RecoverMachine(MachineActions machine);
    }
}
