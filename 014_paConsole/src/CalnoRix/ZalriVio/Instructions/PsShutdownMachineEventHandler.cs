/*
 * Handles the shutdown and reboot action for machine records. When an action is created with
 * viewResults on, it opens one shared results form, or reuses the open one, and adds the machine's
 * operation to it. When the action finishes, it passes the result to that same form. A static
 * monitor serializes form creation, machine additions and completion updates across all handler
 * instances. The handler also builds the action's default property bag and reports that it has no
 * UI component of its own.
 */
using System;
using CalnoRix.General;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Client.Managers;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client;
using System.Windows.Forms;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The action event handler for machine shutdown and reboot.
    /// </summary>
    public class PsShutdownMachineEventHandler : SysinternalsUtilityEventHandler
    {
        /// <summary>
        /// Static, so every handler instance locks the same object; checking for the form and
        /// creating it happen as one step, so actions created at the same moment end up sharing a
        /// single form.
        /// </summary>
        private static object monitor = new object();

        /// <summary>
        /// Called before the action is executed.
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paMachineRecord oRecord = e.Record as paMachineRecord;

            lock (monitor)
            {
                // The property is stored as a string; Convert.ToBoolean accepts "true" or "false"
                // in any case, and a null value gives false, so in that case no form is opened and
                // nothing is recorded.
                bool viewResults = Convert.ToBoolean(e.Action.GetProperty("viewResults"));
                if (!viewResults)
                {
                    return;
                }

                //Get the report form
                paConsole.UI.ActionsUIComponents.PsShutdownResults form = GetReportForm() as paConsole.UI.ActionsUIComponents.PsShutdownResults;

                //Ensure form creation
                if (GetReportForm() == null)
                {
                    // The form is fetched again after it is shown so that the setup below works on
                    // the instance the base class now holds; if that is still null, this action is
                    // not added.
                    ShowReportForm<paConsole.UI.ActionsUIComponents.PsShutdownResults>();
                    form = GetReportForm() as paConsole.UI.ActionsUIComponents.PsShutdownResults;
                    if (form != null)
                    {
                        paConsole.UI.ZalriVioUIManager cm = InstructionFactory.CreateFactory().GetStoredObject("uiManager") as paConsole.UI.ZalriVioUIManager;
                        form.ZalriVioEngine = cm.Engine;

                        int recordId = e.Action.RecordId;
                        // The operation is stored as a numeric string, converted with
                        // Convert.ToInt32 and then cast to the enum; a value that matches neither
                        // case leaves InstructionId unchanged.
                        paConsole.UI.ActionsUIComponents.shutdownOperation operation
                            = (paConsole.UI.ActionsUIComponents.shutdownOperation)Convert.ToInt32(e.Action.GetProperty("operation"));
                        switch (operation)
                        {
                            case paConsole.UI.ActionsUIComponents.shutdownOperation.Shutdown:
                                {
                                    form.InstructionId = "ea4ccc3f-630d-4853-884e-091d71d58838";
                                    break;
                                }
                            case paConsole.UI.ActionsUIComponents.shutdownOperation.Reboot:
                                {
                                    form.InstructionId = "b90cb33b-ef50-4f73-9ae0-aff498da60da";
                                    break;
                                }
                        }
                        // Init runs only when the form is first created, after the engine and
                        // instruction id have been assigned; later actions skip this and only add
                        // their machine row.
                        form.Init();
                        form.AddNewMachineOperation(e.Action.ActionId, oRecord.sName, operation, recordId, oRecord.oGuid);

                    }
                }
                else
                {
                    // The form already exists, so only this machine's operation row is added.
                    int recordId = e.Action.RecordId;
                    paConsole.UI.ActionsUIComponents.shutdownOperation operation
                        = (paConsole.UI.ActionsUIComponents.shutdownOperation)Convert.ToInt32(e.Action.GetProperty("operation"));
                    form.AddNewMachineOperation(e.Action.ActionId, oRecord.sName, operation, recordId, oRecord.oGuid);
                }
            }
        }

        private static paConsole.UI.ActionsUIComponents.PsShutdownResults form = null;

        private void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            lock (monitor)
            {
                form = null;
            }
        }

        /// <summary>
        /// Called after the action is executed.
        /// </summary>
        /// <param name="oAction"></param>
        public override void OnActionDone(paAction oAction)
        {
            bool viewResults = Convert.ToBoolean(oAction.GetProperty("viewResults"));
            paConsole.UI.ActionsUIComponents.shutdownOperation operation
                        = (paConsole.UI.ActionsUIComponents.shutdownOperation)Convert.ToInt32(oAction.GetProperty("operation"));
            // The properties are read outside the lock; the form is updated under the monitor so
            // that completion never interleaves with the form being created or a machine being
            // added.
            if (viewResults)
            {
                lock (monitor)
                {
                    paConsole.UI.ActionsUIComponents.PsShutdownResults form = GetReportForm() as paConsole.UI.ActionsUIComponents.PsShutdownResults;
                    if (form != null)
                    {
                        form.AfterActionDone(oAction, operation);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the default action prperty bag.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The four instruction-specific properties are added first. A base property is copied
            // in afterwards only when its lowercased name is not already a key in the bag.
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty oActionProperty = new ActionProperty("shutdownOption", ActionPropertyType.String, false, "The operation option.");
                oPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("operation", ActionPropertyType.String, false, "The operation code.");
                oPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("viewResults", ActionPropertyType.String, false, "If the value is true, the progress view will be shown.");
                oPropertyBag.AddOrEdit(oActionProperty);

                oActionProperty = new ActionProperty("isAbort", ActionPropertyType.Bool, false, "If the value is true, the operation is abort.");
                oPropertyBag.AddOrEdit(oActionProperty);

                ActionPropertyBag baseBag = base.CreateDefaultActionPropertyBag();
                foreach (ActionProperty prop in baseBag.Values)
                {
                    if (!oPropertyBag.ContainsKey(prop.Name.ToLower()))
                    {
                        oPropertyBag.AddOrEdit(prop);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged as a warning, and the bag built up to that point is
                // still returned, so callers may get only some of the properties.
                sxTrace.WriteEvent(TraceEventType.Warning,
                                   "Unexpected error has occurred during create propety bag for Start Service./r/nError: " + ex.Message);
            }
            return oPropertyBag;
        }

        /// <summary>
        /// Gets the user interface component.
        /// </summary>
        /// <returns></returns>
        public override IActionUIComponent GetUIComponent()
        {
            // No custom component is returned, which matches HasUIComponent being false.
            return null;
        }

        /// <summary>
        /// Gets if the instruction has UI component.
        /// </summary>
        /// <value></value>
        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the name to be shown in the log. Could also be an empty string.
        /// </summary>
        /// <returns></returns>
        protected override string GetUtilityName()
        {
            return "psShutdown";
        }
    }
}
