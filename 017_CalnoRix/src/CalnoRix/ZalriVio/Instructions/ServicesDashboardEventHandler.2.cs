/*
 * Opens the services dashboard for the selected machines. After base processing, it builds a
 * machine dictionary from the invocation, switches the controllers area to the services view and
 * clears that view's default list. It then fills the list with the machines and brings the
 * controllers view to the front. Creation does nothing, and the handler reports no UI component.
 */
using CalnoRix.ZalriVio.Client.UserInterface;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Engines;
using System.Collections.Specialized;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Controllers.ServicesInstructions;
using CalnoRix.ZalriVio.Client.Shared.Controllers.Configuration;
using Dashboards.Shared.Interfaces;

namespace CalnoRix.ZalriVio.Instructions
{
	public class ServicesDashboardEventHandler : EngineActionEventHandler
	{
		public ServicesDashboardEventHandler()
		{
		}
		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
            base.OnActionInvokedOnSelectedRecords(e);

			StringDictionary machinesList = BuildMachinesDictionary(e);

			UIManager.SwitchControllersView(ControllersViewType.Services);
			// Clearing before AddInstances means each invocation shows only the currently selected
			// machines.
			UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(ControllersViewType.Services);
            UIManager.ControllersUiManager.AddInstances(ControllersViewType.Services, machinesList);
			
			UIManager.SwitchToView(eUserView.Controllers, true);
		}
		
		/// <summary>
		/// Empty override, so no base creation logic runs for this action.
		/// </summary>
		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
		}
		
		public override bool HasUIComponent
		{
			get 
			{
				return false;
			}
		}
	}
}
