/*
 * Turns a selection into a jump to the computers view. When invoked on selected records, it cuts
 * the selection down to the first paRecord and marks the collection as changed. On action creation
 * it always cancels the action, then switches the user interface to the computers view for the
 * record, provided that record is a paRecord and a "uiManager" object is stored in the factory.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Enums;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions.GoTo
{
    /// <summary>
    /// Switch from the selected record to the computers view
    /// </summary>
    public class ProcessToSessionEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ProcessToSessionEventHandler()
        { }

        /// <summary>
        /// The action worker thread doWork
        /// </summary>
        /// <param name="e">DowWork argumnets</param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            List<paRecord> loRecords = new List<paRecord>();
            // The progress bar is dismissed because no long-running work follows.
            e.Operation.DismissFromActionProgressBar = true;

            if (e.SelectedRecords != null)
            {
                foreach (var item in e.SelectedRecords)
                {
                    paRecord oRecord = item as paRecord;
                    if (oRecord != null)
                    {
                        loRecords.Add(oRecord);
                        // The selection is replaced by a one-item list, so only the first paRecord
                        // goes on. If no item matches, the selection is left unchanged.
                        e.SelectedRecords = loRecords;
                        e.CollectionChanged = true;
                        return;
                    }
                }
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Cancel is set before any check, so no action is ever produced and the view switch is
            // the only effect.
            e.Cancel = true;
            paRecord record = (e.Record as paRecord);

            if (record == null)
                return;

            IUIManager oUiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as IUIManager;
            // If no UI manager has been stored, the switch is silently skipped.
            if (oUiManager == null)
                return;

            oUiManager.SwitchToView(eUserView.Computers, record);
        }

        #region Properties
        /// <summary>
        /// Indicates that the handler has a UI component.
        /// </summary>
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
