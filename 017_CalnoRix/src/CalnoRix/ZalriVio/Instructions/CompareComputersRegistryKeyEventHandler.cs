/*
 * Runs an action on the selected records by building a dictionary of their machines and loading it
 * into the registry-computers controllers list. It then brings the Controllers view to the front.
 * The base handler runs first. The list is switched to and cleared before the machines are added,
 * so the clear cannot remove them.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Specialized;

namespace CalnoRix.ZalriVio.Instructions
{
    public class CompareComputersRegistryKeyEventHandler : EngineActionEventHandler
    {
        public CompareComputersRegistryKeyEventHandler() : base() { }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);

            // The machine dictionary is built from the event arguments before any view change.
            StringDictionary oMachines = EngineActionEventHandler.BuildMachinesDictionary(e);

            UIManager.SwitchControllersView(Dashboards.Shared.Interfaces.ControllersViewType.RegistryComputers);

            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(Dashboards.Shared.Interfaces.ControllersViewType.RegistryComputers);

            UIManager.ControllersUiManager.AddInstances(Dashboards.Shared.Interfaces.ControllersViewType.RegistryComputers, oMachines);

            UIManager.SwitchToView(CalnoRix.ZalriVio.Client.Enums.eUserView.Controllers, true);

        }
        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
