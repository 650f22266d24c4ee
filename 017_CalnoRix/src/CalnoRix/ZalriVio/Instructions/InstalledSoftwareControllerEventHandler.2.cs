/*
 * Opens the installed-software controllers view for the selected records. A machine dictionary is
 * built from the selection, the default list in that view is switched to and emptied, the machines
 * are added to it, and finally the Controllers user view is shown.
 */
using System.Collections.Specialized;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class InstalledSoftwareControllerEventHandler : EngineActionEventHandler
    {
        public InstalledSoftwareControllerEventHandler()
            : base()
        { }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);
            StringDictionary dict = BuildMachinesDictionary(e);
            // The view is switched before the list is cleared and filled, so the instances land in
            // the installed-software list and not in one left over from an earlier run.
            UIManager.SwitchControllersView(ControllersViewType.InstalledSoftwaresComputers);
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(ControllersViewType.InstalledSoftwaresComputers);
            UIManager.ControllersUiManager.AddInstances(ControllersViewType.InstalledSoftwaresComputers, dict);
            UIManager.SwitchToView(eUserView.Controllers, true);
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
