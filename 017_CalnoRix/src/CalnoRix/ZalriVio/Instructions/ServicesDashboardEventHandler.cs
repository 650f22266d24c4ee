/*
 * Opens the services dashboard for the selected machines. After the base invocation handling, it
 * builds a machine dictionary from the event and switches the shared controllers UI to its
 * services view. It then replaces the default list's contents with those machines and shows the
 * Controllers view.
 */
using System.Collections.Specialized;
using CalnoRix.ZalriVio.Client.Managers;
using CalnoRix.ZalriVio.Client.Actions.Instructions;
using CalnoRix.ZalriVio.Client.Actions;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Base.Actions;
using CalnoRix.ZalriVio.Client.ComponentsServices;
using CalnoRix.ZalriVio.Client.Controllers.ServicesInstructions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ServicesDashboardEventHandler : EngineActionEventHandler
    {
        public ServicesDashboardEventHandler() : base() { }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);

            StringDictionary machines = BuildMachinesDictionary(e);

            // Switch to services view using shared controller UI
            UIManager.SwitchControllersView(Dashboards.Shared.Interfaces.ControllersViewType.Services);
            // The list is cleared before AddInstances, so machines from a previous invocation do
            // not stay in it.
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(Dashboards.Shared.Interfaces.ControllersViewType.Services);
            UIManager.ControllersUiManager.AddInstances(Dashboards.Shared.Interfaces.ControllersViewType.Services, machines);

            // Finally switch to Controllers view
            UIManager.SwitchToView(eUserView.Controllers, true);
        }

        /// <summary>
        /// This override is empty: nothing is done at creation and the base creation logic is not
        /// run.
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
