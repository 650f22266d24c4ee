using System.Collections.Specialized;
using CalnoRix.CtrlUp.StatusObject;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Enums;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a handler for dashboard instructions.
    /// </summary>
    public class FileSystemDashboardEventHandler : EngineActionEventHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileSystemDashboardEventHandler"/> class.
        /// </summary>
        public FileSystemDashboardEventHandler()
        {
        }

        /// <summary>
        /// Handles the ActionInvokedOnSelectedRecords event.
        /// </summary>
        /// <param name="e">The information associated with the event.</param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // The base handler runs first, before the dashboard view changes.
            base.OnActionInvokedOnSelectedRecords(e);

            // Built before switching views so the dashboard list can be filled right after it is
            // cleared.
            StringDictionary machines = BuildMachinesDictionary(e);

            UIManager.SwitchControllersView(Dashboards.Shared.Interfaces.ControllersViewType.FileSystemComputers);
            // The list is cleared first so machines from an earlier selection do not remain.
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(Dashboards.Shared.Interfaces.ControllersViewType.FileSystemComputers);
            // Must follow the clear above; reversing the two lines would leave the list empty.
            UIManager.ControllersUiManager.AddInstances(Dashboards.Shared.Interfaces.ControllersViewType.FileSystemComputers, machines);
            // Switching the user view last shows the list only once it is filled.
            UIManager.SwitchToView(eUserView.Controllers, true);
        }

        /// <summary>
        /// Handles the ActionCreated event.
        /// </summary>
        /// <param name="e">The information associated with the event.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the action component has UI to add one of the atoms to the action container.
        /// </summary>
        /// <returns>A value indicating whether the action component has UI to add one of the atoms to the action container.</returns>
        public override bool HasUIComponent
        {
            get
            {
                // No UI component; invoking the action switches straight to the dashboard.
                return false;
            }
        }
    }
}
