/*
 * Gathers shutdown and reboot actions into one shared results window. The first created action
 * opens the window, sets its engine, sets an instruction id chosen by the operation, initialises
 * it and registers its machine. Later actions only register their machine with the open window.
 * When an action finishes, its result is passed to the window together with the operation read
 * from the action's "operation" property. The static lock is shared by every instance, so
 * concurrent callbacks neither open two windows nor update the window at once.
 */
using System;
using paConsole.UI;
using paConsole.UI.ActionsUIComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions
{
    public class PsShutdownUIHandler : ConsoleUIHandlerBase
    {
        public PsShutdownUIHandler(string instructionId)
            : base(instructionId)
        {
        }


        // We must have this object here since theprocesess are multitreaded and might
        // refer the viewer object in the same time. 
        private static object lockObj = new object();
        
        public override void OnActionDone(paAction oAction)
        {
            // The "operation" property is converted to int and cast to shutdownOperation before
            // the lock is taken.
            shutdownOperation operation = (shutdownOperation)Convert.ToInt32(oAction.GetProperty("operation"));
            lock (lockObj)
            {
                PsShutdownResults viewer = GetReportForm() as PsShutdownResults;
                // If the window is no longer there, the result is dropped.
                if (viewer != null)
                {
                    viewer.UpdateMachineOperationReport(oAction, operation);
                }
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paMachineRecord mRecord = e.Record as paMachineRecord;

            // This lookup is done before the lock. When the window already exists, this is the
            // reference the else branch uses.
            PsShutdownResults viewer = GetReportForm() as PsShutdownResults;
            lock (lockObj)  //lock is needed to assure the viewer does exists, 
                            //otherwise there might be 2 instances of the viewer
            {
                //if viewer window is not shown on the screen yet, create it
                if (GetReportForm() == null)
                {
                    shutdownOperation operation = (shutdownOperation)Convert.ToInt32(e.Action.GetProperty("operation"));
                    ShowReportForm<PsShutdownResults>();
                    viewer = GetReportForm() as PsShutdownResults;
                    if (viewer != null)
                    {
                        #region Init Viewer
                        ZalriVioUIManager uiManager = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as ZalriVioUIManager;

                        viewer.ZalriVioEngine = uiManager.Engine;
                        int recordId = e.Action.RecordId;
                        // Only Shutdown and Reboot set an instruction id here. Any other operation
                        // value leaves it untouched before Init.
                        switch (operation)
                        {
                            case shutdownOperation.Shutdown:
                                viewer.InstructionId = "ea4ccc3f-630d-4853-884e-091d71d58838";
                                break;
                            case shutdownOperation.Reboot:
                                viewer.InstructionId = "b90cb33b-ef50-4f73-9ae0-aff498da60da";
                                break;
                        }
                        viewer.Init();
                        #endregion
                        viewer.AddNewMachineOperation(e.Action.ActionId, mRecord.sName, operation, recordId, mRecord.oGuid);

                        // Returns once the first machine is registered, so it is not added again.
                        // If the window could not be obtained after ShowReportForm, this action's
                        // machine is not registered.
                        return ;
                    }
                }
                else
                {
                    int RecordId = e.Action.RecordId;

                    shutdownOperation Operation = (shutdownOperation)Convert.ToInt32(e.Action.GetProperty("operation"));
                    viewer.AddNewMachineOperation(e.Action.ActionId, mRecord.sName, Operation, RecordId, mRecord.oGuid);
                }
            }
        }
    }
}
