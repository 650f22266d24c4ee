/*
 * Machine actions built on BaseActionService. Each public method passes the given MachineActions
 * and a fixed action name to the inherited RunAction. It returns that Task unchanged, so building
 * and sending the request is left entirely to the base class. The strings used here are
 * "enter-maintenance", "exit-maintenance", "restart" and "recover".
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.ActionServices
{
	public class MachineActionService : BaseActionService<MachineActions>, IMachineActionService
	{
		public MachineActionService(IClientProvider clientProvider, IUrlProvider urlProvider) : base(clientProvider, urlProvider)
		{

		}

		public Task<Response> EnterMaintenanceMode(MachineActions machine)
		{
			return RunAction(machine, "enter-maintenance");
		}

		public Task<Response> ExitMaintenanceMode(MachineActions machine)
		{
			return RunAction(machine, "exit-maintenance");
		}

		public Task<Response> RestartMachine(MachineActions machine)
		{
			return RunAction(machine, "restart");
		}

		public Task<Response> RecoverMachine(MachineActions machine)
		{
			return RunAction(machine, "recover");
		}
	}
}
