/*
 * Five Azure virtual machine commands (start, stop, restart, reapply, deallocate) share one base
 * handler that defines their property bag, confirms the operation with the user and fills in the
 * action's target properties. When an action is invoked on selected records, a Yes/No prompt is
 * chosen by instruction id, and declining throws ActionAbortedException before the base handler
 * runs. When an action is created, each subclass copies the record's AzureID into MachineId, sets
 * ConnectionId and the target agent from the machine's connection record, then sets its own
 * Command string and hands over to the base. Records that are not Azure machines, or that have no
 * Azure connection, leave the action unfilled and skip the base call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using System.Reflection;
using log4net;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Schema.Properties;
using DevComponents.DotNetBar;
using paConsole.UI;

namespace CalnoRix.ZalriVio.Instructions.Azure
{
    /// <summary>
    /// Shared base for the five command handlers; it offers no UI component and does nothing once
    /// an action is done.
    /// </summary>
    public class AzureActionEventHandler : ActionEventHandler
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AzureActionEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // The three Azure properties go in first, so the default merge below cannot replace
            // them.
            ActionPropertyBag ActionPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty property = new ActionProperty("Command", ActionPropertyType.LongString, true, "The command to run.");
                ActionPropertyBag.AddOrEdit(property);

                property = new ActionProperty("MachineId", ActionPropertyType.LongString, true, "The Machine Id");
                ActionPropertyBag.AddOrEdit(property);

                property = new ActionProperty("ConnectionId", ActionPropertyType.LongString, true, "The appropriate azure subscription");
                ActionPropertyBag.AddOrEdit(property);

                // Base defaults are merged in only when no entry with the lowercased name is
                // present, so a base property sharing a name with an Azure one is skipped.
                foreach (ActionProperty defaultproperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (ActionPropertyBag.ContainsKey(defaultproperty.Name.ToLower()) == false)
                    {
                        ActionPropertyBag.AddOrEdit(defaultproperty);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged, not rethrown, and whatever was added before it is still
                // returned.
                logger.Error("Unexpected error occurred during create property bag for Azure\r\nError: " + ex.Message);
            }

            return (ActionPropertyBag);
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // If the selection is not an ICollection<paRecord>, is empty, or starts with a null
            // record, nothing happens: there is no prompt and no base call.
            ICollection<paRecord> c = e.SelectedRecords as ICollection<paRecord>;
            if (c != null && c.Count > 0)
            {
                paRecord firstRecord = c.First();
                if (firstRecord != null)
                {
                    // Confirmation comes before the base handler, so a No answer aborts by
                    // exception and the base is never reached.
                    GetUserValidation(e, firstRecord);
                    base.OnActionInvokedOnSelectedRecords(e);
                }
            }
        }

        /// <summary>
        /// Builds a Yes/No question from the instruction id and the size of the selection. Example:
        /// three selected records with the stop instruction give "Are you sure you want to stop
        /// these machines?", and one gives "Are you sure you want to stop this machine?". An id
        /// outside the five known ones removes the operation from the progress bar and returns
        /// false without asking.
        /// </summary>
        protected virtual bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record)
        {
            string message = "Are you sure you want to";
            // Counts every selected record, not just the first, to choose singular or plural
            // wording.
            var singleMachine = e.SelectedRecords.Cast<object>().Count() == 1;
            var machines = (singleMachine ? " this" : " these") + " machine" + (singleMachine ? "?" : "s?");
            switch (((paAction)e.Operation).InstructionId)
            {
                case "c5b58f98-3cdd-4784-93f1-e7d909d03726":
                    message += " start" + machines;
                    break;

                case "515d39d7-3e91-4d49-a285-e7a7f2bf5c5c":
                    message += " stop" + machines;
                    break;

                case "5ee3673c-3023-4aee-b8bc-e4c93420ea9c":
                    message += " restart" + machines;
                    break;

                case "740722ef-17c8-4cd1-8825-60b2e7832b7b":
                    message += " reapply" + machines;
                    break;

                case "9bc3ecb6-4b22-41fd-8930-a3612940245b":
                    message += " deallocate" + machines;
                    break;

                default:
                    e.Operation.DismissFromActionProgressBar = true;
                    return false;
            }

            var dialogresult = MessageBoxEx.Show(message, "ZalriVio",
                                                             MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            // Any answer other than Yes, including closing the box, removes the entry from the
            // progress bar and aborts the operation.
            if (dialogresult != DialogResult.Yes)
            {
                e.Operation.DismissFromActionProgressBar = true;
                throw new ActionAbortedException("Operation aborted");
            }

            return true;
        }

        /// <summary>
        /// Fills ConnectionId and the target agent, and returns false when no Azure connection
        /// record is found; MachineId may already have been set by then.
        /// </summary>
        protected virtual bool GetActionProperties(ActionCreatedEventArgs e)
        {
            paRecord connectionRecord = SetPropertiesAndGetConnectionRecord(e);
            if (connectionRecord == null)
            {
                return false;
            }
            
            e.Action.SetProperty("ConnectionId", connectionRecord.ID);
            Guid cdId = connectionRecord.GetDataCollectorId();
            // The action is routed to the data collector serving the connection, given as the
            // Guid's string form.
            e.Action.sTargetAgent = cdId.ToString();
            
            return true;
        }

        /// <summary>
        /// Copies the record's AzureID value into MachineId and returns its connection record, or
        /// null when the record is not an Azure machine or its connection is not a
        /// paAzureConnection.
        /// </summary>
        protected paRecord SetPropertiesAndGetConnectionRecord(ActionCreatedEventArgs e)
        {
            paAzureMachineRecord azureRecord = e.Record as paAzureMachineRecord;
            if (azureRecord == null)
            {
                return null;
            }
            
            RecordProperty azureID = azureRecord.Properties["AzureID"];
            e.Action.SetProperty("MachineId", azureID.Value);
            
            return azureRecord.GetConnectionRecord() as paAzureConnection;
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        public override void OnActionDone(paAction oAction)
        {
        }
    }

    /// <summary>
    /// Each subclass follows the same pattern: fill the target properties first, stop quietly if
    /// that fails, then set its Command and call the base.
    /// </summary>
    public class StartMachineEventHandler : AzureActionEventHandler
    {
        public StartMachineEventHandler()
        { }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
            {
                return;
            }

            // Command is set only after targeting succeeds, so an action that could not be
            // targeted never carries a command.
            e.Action.SetProperty("Command", "StartMachine");
            base.OnActionCreated(e);
        }

        /// <summary>
        /// The title is fixed; the instruction id is not consulted.
        /// </summary>
        public override string GetActionTitle(string instructionId)
        {
            return "Start Machine";
        }
    }

    public class StopMachineEventHandler : AzureActionEventHandler
    {
        public StopMachineEventHandler()
        { }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
            {
                return;
            }
            e.Action.SetProperty("Command", "StopMachine");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Stop Machine";
        }
    }

    public class RestartMachineEventHandler : AzureActionEventHandler
    {
        public RestartMachineEventHandler()
        { }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
            {
                return;
            }
            e.Action.SetProperty("Command", "RestartMachine");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Restart Machine";
        }
    }

    public class ReapplyMachineEventHandler : AzureActionEventHandler
    {
        public ReapplyMachineEventHandler()
        { }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
            {
                return;
            }
            e.Action.SetProperty("Command", "ReapplyMachine");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Reapply Machine";
        }
    }

    /// <summary>
    /// Deallocate, like the other four, differs only in its Command string and title.
    /// </summary>
    public class DeallocateMachineEventHandler : AzureActionEventHandler
    {
        public DeallocateMachineEventHandler()
        { }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e))
            {
                return;
            }
            e.Action.SetProperty("Command", "DeallocateMachine");
            base.OnActionCreated(e);
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Deallocate Machine";
        }
    }

}
