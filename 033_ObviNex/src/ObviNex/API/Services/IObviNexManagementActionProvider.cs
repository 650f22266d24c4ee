/*
 * Asynchronous commands that find a desktop group, application or machine by name and set its
 * enabled or maintenance state from the flag.
 */
using System.Threading.Tasks;

namespace ObviNex.API.Services
{
    public interface IObviNexManagementActionProvider
    {
        Task EnableDisableDesktopGroup(string name, bool value);

        Task EnableDisableApplication(string name, bool value);

        Task ToggleDesktopGroupMaintenanceMode(string name, bool value);

        Task ToggleMachineMaintenanceMode(string name, bool value);
    }
}
