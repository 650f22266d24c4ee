using ZalriVio.Common.EventHandlers;
using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Specialized;
using CalnoRix.ZalriVio.Client.Enums;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Action with no settings editor; its work happens when it is invoked on selected records,
    /// loading their computers into the machines list and switching to the registry difference
    /// view.
    /// </summary>
    public class CompareComputersRegistryKeyEventHandler : EngineActionEventHandler
    {
        public CompareComputersRegistryKeyEventHandler()
        {
        }

        /// <summary>
        /// This event is triggered after the action was invoked on a set of records (computers in this case) selected by the user.
        /// We use this as an opportunity to add an other tab to the console that will present the comparison information shortly after the action's execution.
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);

            StringDictionary machines = new StringDictionary();
            foreach (object machine in e.SelectedRecords)
            {
                paMachineRecord record = machine as paMachineRecord;
                if (record != null)
                {
                    string name = record.NetBios;
                    // StringDictionary.Add throws on a duplicate key, so two selected records with
                    // the same NetBios name stop the handler before the view switches; a null name
                    // also throws.
                    machines.Add(name, name);
                }
            }
            // Order matters: the machines view must be active and its default list cleared before
            // the new names are added, or they would mix with earlier entries.
            UIManager.SwitchControllersView(Dashboards.Shared.Interfaces.ControllersViewType.RegistryComputers);
            UIManager.ControllersUiManager.SwitchToDefaultListAndClearIt(Dashboards.Shared.Interfaces.ControllersViewType.RegistryComputers);
            UIManager.ControllersUiManager.AddInstances(Dashboards.Shared.Interfaces.ControllersViewType.RegistryComputers, machines);
            // Switch to the comparison view last, once the machine list holds exactly the selected
            // computers.
            UIManager.SwitchToView(eUserView.Controllers, true);
        }

        public override void OnActionDone(paAction oAction)
        {

        }

        /// <summary>
        /// No editor is shown, in line with HasUIComponent returning false.
        /// </summary>
        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }
        public override bool HasUIComponent
        {
            get { return false; }
        }

    }
}
