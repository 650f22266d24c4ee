/*
 * Opens a cross-computer registry comparison for the selected records. After the base handler
 * runs, it builds a machine dictionary from the records, switches to the RegistryComputers
 * controllers view, empties that view's default list, fills it with those machines and brings the
 * Controllers view forward.
 */
using Dashboards.Shared.ControllersWidgets;
using Dashboards.Shared.Interfaces;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Specialized;

namespace CalnoRix.ZalriVio.Instructions
{
    public class CompareComputersRegistryKeyEventHandler : EngineActionEventHandler
    {
        #region Ctor
        public CompareComputersRegistryKeyEventHandler()
        {

        }
        #endregion

        #region OverrideMethods
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // The base handling runs before any view is switched.
            base.OnActionInvokedOnSelectedRecords(e);
            StringDictionary oInstances = BuildMachinesDictionary(e);
            UIManager.SwitchControllersView(ControllersViewType.RegistryComputers);
            // The list is cleared before the add, so only the current selection is shown.
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(ControllersViewType.RegistryComputers);
            UIManager.ControllersUiManager.AddInstances(ControllersViewType.RegistryComputers, oInstances);
            UIManager.SwitchToView(eUserView.Controllers, true);


        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
