/*
 * Tracks shutdown and reboot actions in a shared progress dialog. Each created action reads its
 * "operation" value and adds its target machine to the dialog, and the first action also creates
 * and configures the dialog. When an action finishes, the dialog is told which operation ended.
 * Abort operations are never added. A static lock serializes dialog access between the creation
 * and completion callbacks.
 */
using paConsole.UI;
using paConsole.UI.ActionsUIComponents;
using CalnoRix;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General.libZalriVio;
using System;
using sZalriVio.UI.ActionsUIComponents;
using paConsole.UI.actions.ActionsUIComponents;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ShutdownUIHandler : ConsoleUIHandlerBase
    {
        #region Constructor
        public ShutdownUIHandler(string instructionId) : base(instructionId) { }
        #endregion

        #region Private Static Members

        private static object locker = new object();
        #endregion

        #region Public Methods

        public override void OnActionDone(paAction oAction)
        {
            lock (locker)
            {
                // Convert.ToInt32 maps a missing property to 0, and that 0 is then cast to
                // shutdownOperation.
                shutdownOperation operation = (shutdownOperation)Convert.ToInt32(oAction.GetProperty("operation"));

                ShutDownDialog sdDialog = GetReportForm() as ShutDownDialog;
                if (sdDialog != null)
                    sdDialog.OnOperationFinish(oAction, operation);
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paMachineRecord m = e.Record as paMachineRecord;

            lock (locker)
            {
                shutdownOperation operation = (shutdownOperation)Convert.ToInt32(e.Action.GetProperty("operation"));

                // abort
                if (operation == shutdownOperation.Abort)
                    return;

                ShutDownDialog sdDialog = GetReportForm() as ShutDownDialog;
                // Only the first action reaches this branch. Its operation sets the dialog's
                // instruction id and title, and later actions are added without changing them.
                if (sdDialog == null)
                {
                    ShowReportForm<ShutDownDialog>();

                    sdDialog = GetReportForm() as ShutDownDialog;
                    if (sdDialog != null)
                    {
                        var thisUIManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as paConsole.UI.ZalriVioUIManager;
                        sdDialog.ZalriVioEngine = thisUIManager.Engine;

                        int recordId = e.Action.RecordId;

                        // Operations other than Shutdown and Reboot leave the instruction id and
                        // the title text unset.
                        switch (operation)
                        {
                            case shutdownOperation.Shutdown:
                                sdDialog.InstructionId = "E3ECA21A-B4EB-11DF-B7C2-1614DFD72085";
                                sdDialog.OnEmitText("Shutdown status");
                                break;
                            case shutdownOperation.Reboot:
                                sdDialog.InstructionId = "cf94f129-415d-4752-abab-2cf2354ec85e";
                                sdDialog.OnEmitText("Reboot status");
                                break;
                        }
                        // Init runs after the engine, instruction id and title have been set, and
                        // before the first machine is added.
                        sdDialog.Init();
                        sdDialog.AddNewMachineOperation(e.Action.ActionId, m.sName, operation, recordId, m.oGuid);
                    }
                }
                else
                {
                    int recordId = e.Action.RecordId;

                    // Reads the same "operation" property again, so the value matches the one
                    // already used for the Abort check.
                    operation = (shutdownOperation)Convert.ToInt32(e.Action.GetProperty("operation"));
                    sdDialog.AddNewMachineOperation(e.Action.ActionId, m.sName, operation, recordId, m.oGuid);

                }
            }
        }
        #endregion

    }
}
