/*
 * Exposes machine operations from the service client: restart a batch, enter or exit maintenance
 * mode, recover, and read infos. Each one runs its client call inside RunInSession with This
 * passed first.
 */
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
	public class Machine : ViewBase
	{
		public Machine(viewApiPortTypeClient client, string cookie) : base(client, cookie)
		{
		}

		/// <summary>
		/// Passes the whole ids array in one client call rather than one call per machine.
		/// </summary>
		public void Machine_RestartMachines(global::HorizonViewAccessor.ViewApiService.MachineId[] ids)
        {
            RunInSession(() => Client.Machine_RestartMachines(This, ids));
        }


		public void Machine_EnterMaintenanceMode(global::HorizonViewAccessor.ViewApiService.MachineId id)
        {
            RunInSession(() => Client.Machine_EnterMaintenanceMode(This, id));
        }


		public void Machine_Recover(global::HorizonViewAccessor.ViewApiService.MachineId id)
        {
            RunInSession(() => Client.Machine_Recover(This, id));
        }


		/// <summary>
		/// The lambda assigns to the captured retVal, which is how the result gets out of
		/// RunInSession.
		/// </summary>
		public global::HorizonViewAccessor.ViewApiService.MachineInfo[] Machine_GetInfos(global::HorizonViewAccessor.ViewApiService.MachineId[] ids)
        {
            MachineInfo[] retVal = null;
            RunInSession(() => retVal = Client.Machine_GetInfos(This, ids));
            return retVal;
        }


		public void Machine_ExitMaintenanceMode(global::HorizonViewAccessor.ViewApiService.MachineId id)
        {
            RunInSession(() => Client.Machine_ExitMaintenanceMode(This, id));
        }



	}
}
