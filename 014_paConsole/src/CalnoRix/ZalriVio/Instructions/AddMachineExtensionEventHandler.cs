/*
 * Gathers a connection address from each selected record that is an IExtensionMachine and joins
 * the addresses with ";" into the "ComputerNames" action property. It then opens a
 * computer-selection dialog prefilled with those names. If the user confirms, the chosen computers
 * are added under the chosen folder of the engine's folder tree. CreateDefaultActionPropertyBag
 * declares "ComputerNames" ahead of the base defaults, and the handler has no UI component and
 * does nothing when the action finishes.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using paConsole.UI;
    using paConsole.UI.Wizards;
    using CalnoRix.ZalriVio.Client.Adapters;
    using CalnoRix.ZalriVio.Client.Records.Hypervisors;

    /// <summary>
    /// Loader handler for asset add
    /// </summary>
    public class AddMachineExtensionEventHandler : ActionEventHandler
    {
        public AddMachineExtensionEventHandler()
            : base()
        {
        }

        /// <summary>
        /// Adds "ComputerNames" first, then copies each base default whose lower-cased name is not
        /// already in the bag, so this handler's definition is kept over a base property of the
        /// same name. On an exception, a warning is traced and the partly filled bag is returned.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty oPropertyName = new ActionProperty("ComputerNames", ActionPropertyType.StringArray, false, "The remote computer names to add.");
                oPropertyBag.AddOrEdit(oPropertyName);

                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (oPropertyBag.ContainsKey(oProp.Name.ToLower()) == false)
                    {
                        oPropertyBag.AddOrEdit(oProp);
                    }
                }
            }
            catch (Exception ex)
            {
                CalnoRix.General.sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag./r/nError: " + ex.Message);
            }

            return oPropertyBag;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            e.Operation.DismissFromActionProgressBar = true;
            e.Operation.ShowInProgressOnlyOnError = true;

            StringBuilder sbComputerNames = new StringBuilder();
            string computerNames;

            // The "as" cast yields null when the selection is not an ICollection of paRecord. In
            // that case, or when nothing is selected, the method returns before setting the
            // property or showing the dialog.
            ICollection<CalnoRix.ZalriVio.Client.Records.paRecord> selectedRecords = e.SelectedRecords as ICollection<CalnoRix.ZalriVio.Client.Records.paRecord>;
            if (selectedRecords == null || !(selectedRecords.Count > 0))
            {
                return;
            }

            // Records that are not IExtensionMachine, and those with a null or empty address, add
            // nothing.
            foreach (CalnoRix.ZalriVio.Client.Records.paRecord selectedRecord in selectedRecords)
            {
                if (selectedRecord is CalnoRix.ZalriVio.Client.Records.Hypervisors.IExtensionMachine)
                {
                    string connect = ((CalnoRix.ZalriVio.Client.Records.Hypervisors.IExtensionMachine)selectedRecord).GetConnectionAddress();
                    if (!string.IsNullOrEmpty(connect))
                    {
                        sbComputerNames.Append(connect).Append(";");
                    }
                }
            }

            computerNames = sbComputerNames.ToString();
            // Drops the trailing separator, so "hostA;hostB;" becomes "hostA;hostB". With no
            // usable records the result is an empty string.
            computerNames = computerNames.TrimEnd(new char[] { ';' });

            // Set before the UI manager lookup, so the property holds the names even if no dialog
            // is shown.
            e.PropertyBag.TrySetValue("ComputerNames", computerNames);

            ZalriVioUIManager uiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as ZalriVioUIManager;
            // Without a stored "uiManager" the action ends here with only the property set.
            if (uiManager == null)
            {
                return;
            }

            using (frmSelectComputers selectComputersForm = new frmSelectComputers())
            {
                selectComputersForm.Init(uiManager, uiManager.Engine.FolderTree.RootFolder, computerNames);
                // Computers are added only when the dialog returns OK, tagged as a user-made tree
                // update. The using block disposes the form either way.
                if (selectComputersForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    uiManager.Engine.FolderTree.AddNewComputers(
                        selectComputersForm.SelectedFolder,
                        selectComputersForm.SelectedComputers,
                        CalnoRix.ZalriVio.Client.Records.TreeUpdateSource.User);
                }
            }
        }

        public override void OnActionDone(paAction oAction)
        {
        }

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
