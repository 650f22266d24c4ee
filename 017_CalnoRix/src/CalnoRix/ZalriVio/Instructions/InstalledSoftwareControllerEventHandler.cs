/*
 * Client-side handler that, after the base handling, gathers the selected machines into a
 * dictionary and shows them in the installed-software computers list of the controllers view.
 */
using CalnoRix.General;
using Dashboards.Shared.Interfaces;
using paCommon.Core.InventoryController;
using System.Collections.Specialized;
using CalnoRix.ZalriVio.Client.Enums;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Event handler registered to run as an inproc action
    /// </summary>
    public class InstalledSoftwareControllerEventHandler : EngineActionEventHandler
    {
        public InstalledSoftwareControllerEventHandler()
        {
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);

            StringDictionary stringDictionary = BuildMachinesDictionary(e);

            // The steps run in order: the controllers view type is chosen, its default list is
            // cleared and then filled, and only then is the user view switched to Controllers.
            UIManager.SwitchControllersView(ControllersViewType.InstalledSoftwaresComputers);
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(ControllersViewType.InstalledSoftwaresComputers);
            UIManager.ControllersUiManager.AddInstances(ControllersViewType.InstalledSoftwaresComputers, stringDictionary);
            UIManager.SwitchToView(eUserView.Controllers, true);
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
