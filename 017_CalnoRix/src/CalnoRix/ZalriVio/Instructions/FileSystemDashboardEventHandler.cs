/*
 * Handles a file-system dashboard action that reports no UI component of its own. When it is
 * invoked on selected records, it shows the machines from those records in the controllers view.
 */
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Enums;

namespace CalnoRix.ZalriVio.Instructions
{
    public class FileSystemDashboardEventHandler : EngineActionEventHandler
    {
        public FileSystemDashboardEventHandler()
        {
        }
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);

            var machinesDict = BuildMachinesDictionary(e);

            // The view is switched and its default list cleared before the new instances are
            // added, so earlier entries are not mixed in. Only then is the Controllers user view
            // shown.
            UIManager.SwitchControllersView(ControllersViewType.FileSystemComputers);
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(ControllersViewType.FileSystemComputers);

            UIManager.ControllersUiManager.AddInstances(ControllersViewType.FileSystemComputers, machinesDict);
            UIManager.SwitchToView(eUserView.Controllers, true);
        }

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
