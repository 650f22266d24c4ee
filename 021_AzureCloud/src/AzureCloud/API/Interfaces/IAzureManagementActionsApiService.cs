/*
 * Asynchronous restart, power, deallocate and reapply actions keyed by machine id. Drain-mode
 * switches are keyed by session host id instead. Each action yields an AzureQueryResultItem.
 */
using System.Threading.Tasks;

namespace AzureCloud.API.Interfaces
{
    public interface IAzureManagementActionsApiService
    {
        Task<Services.AzureQueryResultItem> MachineRestart(string machineId);

        Task<Services.AzureQueryResultItem> MachinePowerOn(string machineId);

        Task<Services.AzureQueryResultItem> MachinePowerOff(string machineId);

        Task<Services.AzureQueryResultItem> MachineDeallocate(string machineId);

        Task<Services.AzureQueryResultItem> MachineReapply(string machineId);
        
        Task<Services.AzureQueryResultItem> DisableDrainMode(string sessionHostId);

        Task<Services.AzureQueryResultItem> EnableDrainMode(string sessionHostId);
    }
}
