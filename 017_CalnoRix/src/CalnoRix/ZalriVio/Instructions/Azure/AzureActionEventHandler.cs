/*
 * Shared behaviour for the Azure machine actions, built on ActionEventHandler. On invocation it
 * builds one confirmation prompt from the instruction id and the size of the selection, and aborts
 * with ActionAbortedException unless the user answers OK. On creation, subclasses call
 * GetActionProperties and then set their own Command. GetActionProperties writes MachineId and
 * SessionHostId from the Azure machine record, and ConnectionId plus the target agent from its
 * connection. No credentials are asked for or stored here.
 */
using System;
using System.Collections.Generic;
using libCalnoRixCommonLIB;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Lib.Models;
using CalnoRix.Collections;
using CalnoRix.Common.Processes;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Security;
using System.Linq;
using ZalriVio.Client.Base.Records.Azure.Requests;
using ZalriVio.PowerShell.Common;
using CalnoRix.ZalriVio.Client.Records.Providers.Azure;

namespace CalnoRix.ZalriVio.Instructions.Azure
{
    public class AzureActionEventHandler : ActionEventHandler
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Default constructor 
        /// </summary>
        public AzureActionEventHandler()
        {

        }

        /// <summary>
        /// Defines Command, MachineId, ConnectionId and SessionHostId, then adds each base default
        /// whose lowercased name is not already present. On an exception the error is logged and
        /// the partial bag is returned.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag newPropertyBag = new ActionPropertyBag();
            try
            {
                ActionProperty prop = new ActionProperty("Command", ActionPropertyType.String, true, "The command to run.");
                newPropertyBag.AddOrEdit(prop);

                prop = new ActionProperty("MachineId", ActionPropertyType.String, true, "The Machine Id");
                newPropertyBag.AddOrEdit(prop);

                prop = new ActionProperty("ConnectionId", ActionPropertyType.String, true, $"The appropriate azure subscription");
                newPropertyBag.AddOrEdit(prop);
                
                prop = new ActionProperty("SessionHostId", ActionPropertyType.String, true, "The session host Id");
                newPropertyBag.AddOrEdit(prop);

                foreach (ActionProperty defaultProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!newPropertyBag.ContainsKey(defaultProperty.Name.ToLower()))
                        newPropertyBag.AddOrEdit(defaultProperty);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Unexpected error occurred during create property bag for Azure/r/nError: " + ex.Message);
            }
            return newPropertyBag;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Only a non-empty ICollection<paRecord> is handled. Other selections return without a
            // prompt or the base call.
            var collection = e.SelectedRecords as ICollection<paRecord>;
            if (collection == null || collection.Count <= 0) return;
            var record = collection.First(); if (record == null) return;
            var promptText = "Are you sure you want to";
            // The wording is built from parts. Two selected records with the restart case give
            // "Are you sure you want to restart these machines?", and one gives "Are you sure you
            // want to restart this machine?".
            bool isOnlyOneRecord = e.SelectedRecords.Cast<object>().Count() == 1;
            var selectedMachinesText = isOnlyOneRecord ? " this" : " these";
            var machineText = " machine";
            var machinePluralText = !isOnlyOneRecord ? "s?" : "?";
            var machineTextSuffix = selectedMachinesText + machineText + machinePluralText;
            switch (((paAction)e.Operation).InstructionId)
            {
                case "c5b58f98-3cdd-4784-93f1-e7d909d03726":
                    promptText += " start" + machineTextSuffix;
                    break;
                case "515d39d7-3e91-4d49-a285-e7a7f2bf5c5c":
                    promptText += " stop" + machineTextSuffix;
                    break;
                case "5ee3673c-3023-4aee-b8bc-e4c93420ea9c":
                    promptText += " restart" + machineTextSuffix;
                    break;
                case "740722ef-17c8-4cd1-8825-60b2e7832b7b":
                    promptText += " reapply" + machineTextSuffix;
                    break;
                case "9bc3ecb6-4b22-41fd-8930-a3612940245b":
                    promptText += " deallocate" + machineTextSuffix;
                    break;
                case "2bde1171-5437-4886-9f36-43e4d24d880c":
                    promptText += " enable drain mode for" + machineTextSuffix;
                    break;
                case "c13b9fdd-a4f1-40a1-b370-7388755de016":
                    promptText += " disable drain mode for" + machineTextSuffix;
                    break;
                // An unrecognised instruction id dismisses the action from the progress bar and
                // returns without prompting or calling the base handler.
                default:
                    e.Operation.DismissFromActionProgressBar = true;
                    return;
            }
            
            // Any answer other than OK dismisses the action and throws, so the base handler runs
            // only after confirmation.
            if (e.Prompt(promptText) != UserOptions.OK)
            {
                e.Operation.DismissFromActionProgressBar = true;
                throw new ActionAbortedException("Operation aborted");
            }
            base.OnActionInvokedOnSelectedRecords(e);
        }

        /// <summary>
        /// Returns false when the record is not an Azure machine or has no Azure connection. In the
        /// second case MachineId and SessionHostId have already been written.
        /// </summary>
        protected virtual bool GetActionProperties(ActionCreatedEventArgs e)
        {
            var connectionRecord = SetPropertiesAndGetConnectionRecord(e);

            if (connectionRecord == null) return false;

            // ConnectionId holds the connection record's ID, and the action is targeted at that
            // connection's data collector.
            e.Action.SetProperty("ConnectionId", connectionRecord.ID);
            var agent = connectionRecord.GetDataCollectorId();
            e.Action.sTargetAgent = agent.ToString();
            return true;
        }

        protected paRecord SetPropertiesAndGetConnectionRecord(ActionCreatedEventArgs e)
        {
            // Returns null for a record that is not a paAzureMachineRecord, and through the as
            // cast also when the connection is not a paAzureConnection.
            var azureMachineRecord = e.Record as paAzureMachineRecord;
            if (azureMachineRecord == null) { return null; }
            var azureResourceId = azureMachineRecord.Properties["AzureID"];
            // SessionHostId comes from the record's AvdSessionHostFullId property data and is
            // written without a check.
            var sessionHostId = azureMachineRecord.GetPropertyData<string>("AvdSessionHostFullId");

            e.Action.SetProperty("MachineId", azureResourceId.Value);
            e.Action.SetProperty("SessionHostId", sessionHostId);

            return azureMachineRecord.GetConnectionRecord() as paAzureConnection;
        }


        public override bool HasUIComponent => false;

        /// <summary>
        /// Completion does nothing for Azure actions, and the base OnActionDone is not called.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
        }
    }
}
