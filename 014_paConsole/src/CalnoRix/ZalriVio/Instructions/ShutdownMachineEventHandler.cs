/*
 * Drives one shared ShutDownDialog progress view from the events of shutdown and reboot actions.
 * On creation, an action with viewResults true and any operation other than Abort either opens the
 * dialog or adds its machine to the open one. Opening also wires the engine from the stored
 * "uiManager" object and sets the instruction id and title. On completion, the open dialog is told
 * the operation finished. A static lock serialises both paths, so concurrent actions set up the
 * dialog once.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Repository.AdminRecords;
using CalnoRix.General;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ShutdownMachineEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Because this lock is static, all handler instances share it, and the check for an open
        /// dialog and its creation happen as one step.
        /// </summary>
        private static object monitor = new object();

        /// <summary>
        /// Adds the machine operation to the shutdown status view.
        /// </summary>
        /// <param name="e">Parameters associated with the action.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paMachineRecord machine = e.Record as paMachineRecord;
            lock (monitor)
            {
                // Convert.ToBoolean returns false for null, so an action without this property
                // never touches the view.
                bool viewResultsAllows = Convert.ToBoolean(e.Action.GetProperty("viewResults"));

                if (!viewResultsAllows)
                    return;

                // The property is read as an object and converted to an int before the cast. A
                // null value converts to 0.
                paConsole.UI.ActionsUIComponents.shutdownOperation CurrentOperation = (paConsole.UI.ActionsUIComponents.shutdownOperation)Convert.ToInt32((object)e.Action.GetProperty("operation"));

                //Ignore for the moment the Abort Shutdown.
                if (CurrentOperation == paConsole.UI.ActionsUIComponents.shutdownOperation.Abort)
                    return;

                // A null result means no report form is open, so this is the first machine to be
                // reported.
                paConsole.UI.ActionsUIComponents.ShutDownDialog m_shutdownDialog = GetReportForm() as paConsole.UI.ActionsUIComponents.ShutDownDialog;
                if (m_shutdownDialog == null)
                {
                    // The form is fetched again after showing it. If it is still missing, this
                    // machine is not recorded anywhere.
                    ShowReportForm<paConsole.UI.ActionsUIComponents.ShutDownDialog>();

                    m_shutdownDialog = GetReportForm() as paConsole.UI.ActionsUIComponents.ShutDownDialog;

                    if (m_shutdownDialog != null)
                    {
                        var mngr = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as paConsole.UI.ZalriVioUIManager;
                        m_shutdownDialog.ZalriVioEngine = mngr.Engine;

                        // The record id is passed along with ActionId so the dialog can link the
                        // row to its source record.
                        int origId = e.Action.RecordId;
                        // Abort has already returned above, so any operation other than Shutdown
                        // or Reboot reaches Init with the id and title unset.
                        switch (CurrentOperation)
                        {
                            case paConsole.UI.ActionsUIComponents.shutdownOperation.Shutdown:
                                m_shutdownDialog.InstructionId = "E3ECA21A-B4EB-11DF-B7C2-1614DFD72085";
                                m_shutdownDialog.OnEmitText("Shutdown status");
                                break;
                            case paConsole.UI.ActionsUIComponents.shutdownOperation.Reboot:
                                m_shutdownDialog.InstructionId = "cf94f129-415d-4752-abab-2cf2354ec85e";
                                m_shutdownDialog.OnEmitText("Reboot status");
                                break;
                        }
                        // Init runs after the engine and instruction id are assigned, and before
                        // the first machine is added.
                        m_shutdownDialog.Init();
                        m_shutdownDialog.AddNewMachineOperation(e.Action.ActionId, machine.sName, CurrentOperation, origId, machine.oGuid);
                    }
                }
                else
                {
                    int origId = e.Action.RecordId;
                    // This reads the same property again, so it equals CurrentOperation, and Abort
                    // has already been filtered out.
                    paConsole.UI.ActionsUIComponents.shutdownOperation viewOperation = (paConsole.UI.ActionsUIComponents.shutdownOperation)Convert.ToInt32((object)e.Action.GetProperty("operation"));

                    m_shutdownDialog.AddNewMachineOperation(e.Action.ActionId, machine.sName, viewOperation, origId, machine.oGuid);
                }
            }
        }


        /// <summary>
        /// Called when the action execution completed.
        /// </summary>
        /// <param name="oAction">The executed action.</param>
        public override void OnActionDone(paAction oAction)
        {
            // Unlike creation, completion does not filter Abort. The operation is passed on, and
            // the dialog decides what to do with it.
            bool viewResultsAllows = Convert.ToBoolean(oAction.GetProperty("viewResults"));
            
            paConsole.UI.ActionsUIComponents.shutdownOperation CurrentOperation = (paConsole.UI.ActionsUIComponents.shutdownOperation)Convert.ToInt32((object)oAction.GetProperty("operation"));
            if (viewResultsAllows)
            {
                // Taking the same lock keeps a completion from running while another thread is
                // still setting up the dialog.
                lock (monitor)
                {
                    paConsole.UI.ActionsUIComponents.ShutDownDialog m_shutdownDialog = GetReportForm() as paConsole.UI.ActionsUIComponents.ShutDownDialog;
                    if (m_shutdownDialog != null)
                    {
                        m_shutdownDialog.OnOperationFinish(oAction, CurrentOperation);
                    }
                }
            }
        }

        /// <summary>
        /// Create the default propety bag of the action.
        /// </summary>
        /// <returns>the default property bag.</returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // This handler's own properties go in first, so they take precedence over the base
            // defaults merged below.
            ActionPropertyBag propetyBag = new ActionPropertyBag();

            try
            {
                ActionProperty shutdownCmd = new ActionProperty("shutdownOption", ActionPropertyType.String, false, "The operation option.");
                propetyBag.AddOrEdit(shutdownCmd);

                ActionProperty actionId = new ActionProperty("actionId", ActionPropertyType.Boolean, false, "The action id.");
                propetyBag.AddOrEdit(actionId);

                ActionProperty operation = new ActionProperty("operation", ActionPropertyType.String, false, "The operation code.");
                propetyBag.AddOrEdit(operation);

                ActionProperty viewResults = new ActionProperty("viewResults", ActionPropertyType.Boolean, false, "If the value is true, the progress view will be shown.");
                propetyBag.AddOrEdit(viewResults);

                ActionProperty abortProperty = new ActionProperty("isAbort", ActionPropertyType.Boolean, false, "If the value is true, the operation is abort.");
                propetyBag.AddOrEdit(abortProperty);
                ActionPropertyBag defaultPropetyBag = base.CreateDefaultActionPropertyBag();

                foreach (ActionProperty prop in defaultPropetyBag.Values)
                {
                    // A base property is added only when its lower-cased name is absent, so a
                    // shared name keeps this handler's definition.
                    if (!propetyBag.ContainsKey(prop.Name.ToLower()))
                    {
                        propetyBag.AddOrEdit(prop);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged as a warning, and whatever properties were added
                // before it are still returned.
                sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error has occurred during create propety bag for Start Service.\r\nError: " + ex.Message);
            }

            return propetyBag;
        }

        /// <summary>
        /// Together with HasUIComponent returning false, this tells callers the action has no
        /// editing component.
        /// </summary>
        public override Repository.IActionUIComponent GetUIComponent()
        {
            return null;
        }


        public override bool HasUIComponent
        {
            get { return false; }
        }
    }
}
