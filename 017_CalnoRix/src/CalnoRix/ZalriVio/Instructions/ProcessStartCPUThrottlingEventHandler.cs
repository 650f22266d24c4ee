using CalnoRix.ZalriVio.CPUThrottling;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.General;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ProcessStartCPUThrottlingEventHandler : EngineActionEventHandler
    {
        public ProcessStartCPUThrottlingEventHandler() : base()
        {
        }

        #region ActionEventHandler implementation

        /// <summary>
        /// Creates the Signature object that describes the trigger)">
        /// <see cref="M:CalnoRix.ZalriVio.Instructions.OperationEventHandler.CreateSignatureBuilder" />.
        /// </summary>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // Only "cpulimit" is asked from the user; pid and the operation code are filled in
            // when the action is created.
            SignatureBuilder signatureBuilder = new SignatureBuilder();
                       
            // The validator bounds the limit to the range 0 to 100, read as a percentage of CPU.
            signatureBuilder.In(new ActionParameter
            {
                Name = "cpulimit",
                ParameterType = ActionUIParameterType.Number,
                Validator = new NumberValidator { Low = 0, High = 100 },
                Description = "CPU limit"
            });

            return signatureBuilder;
        }

        /// <summary>
        /// When overridden in a derived class, prepare the default property bag.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag ActionBag = base.CreateDefaultActionPropertyBag();

            //tell the trigger the input parameter
            try
            {
                ActionProperty prop = new ActionProperty("pid", ActionPropertyType.Int32, false, "The process id to CPU Throttling.");
                ActionBag.AddOrEdit(prop);

                prop = new ActionProperty("cpulimit", ActionPropertyType.String, false, "The CPU limit.");
                ActionBag.AddOrEdit(prop);

                // Operation 0 is set by the start handler; the stop handler declares the same
                // property so both actions share one bag shape.
                prop = new ActionProperty("cputhrottlingoperation", ActionPropertyType.Int32, false, "The CPU Throttling operation (Start or Stop).");
                ActionBag.AddOrEdit(prop);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Critical, string.Format("Unexpected error occurred during prepare default bag for Start CPU Throttling process.\r\nError: {0}", ex.Message));
            }
            return ActionBag;
        }

        /// <summary>
        /// Used for applying action changes per action.
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Prevent the action progress bar from remaining displayed at all times when the action is invoked.
            e.Operation.DismissFromActionProgressBar = true;
        }

        /// <summary>
        /// Add the pid to the startup parameters
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The record is looked up by the action's RecordId rather than taken from the event,
            // so a record no longer in recordsDB cancels the action.
            paProcessRecord? oProcess = recordsDB.GetRecordByObjectId(e.Action.RecordId) as paProcessRecord;
            if (oProcess != null)
            {                
                e.Action.SetProperty("pid", oProcess.oData.iPID);
                // 0 marks this action as the start operation.
                e.Action.SetProperty("cputhrottlingoperation", 0);

                //set the CPU Throttling status
                oProcess.CPUThrottling = true;

                // Throttling is keyed by channel; ChannelUUID is preferred and the numeric
                // ChannelId is used as a string only when the UUID is null. The same key must be
                // used on removal.
                CPUThrottlingFactory.Instance.AddProcessThrottling(e.Action.ChannelUUID ?? e.Action.ChannelId.ToString(), oProcess.oData.iPID, e.Action);
            }
            else
            {
                // Without a matching process record there is no pid to throttle, so the action is
                // not created.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Reset the CPU Throttling status of the process
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
            // When the start action finishes, the record's flag is cleared and the channel's
            // throttling entry is dropped by channel key alone.
            paProcessRecord? oProcess = recordsDB.GetRecordByObjectId(oAction.RecordId) as paProcessRecord;
            if (oProcess != null)
            {
                //update the new CPU Throttling status                
                oProcess.CPUThrottling = false;
                // The key here must match the one built in OnActionCreated or the entry is left
                // behind.
                CPUThrottlingFactory.Instance.RemoveProcessThrottling(oAction.ChannelUUID ?? oAction.ChannelId.ToString());
            }
        }

        public override bool HasUIComponent
        {
            get { return true; }
        }

        #endregion

    }
}
