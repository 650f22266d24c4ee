/*
 * Stops CPU throttling of a process when its stop action completes. The default bag declares Int32
 * "pid" and "cputhrottlingoperation" properties. OnActionDone asks the shared CPUThrottlingFactory
 * instance to stop throttling for the action's channel key and the record's pid. Only if that
 * succeeds does it clear the record's CPUThrottling flag and remove the throttling entry.
 */
using CalnoRix.ZalriVio.CPUThrottling;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.General;
using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ProcessStopCPUThrottlingEventHandler : EngineActionEventHandler
    {
        public ProcessStopCPUThrottlingEventHandler() : base()
        {
        }


        #region ActionEventHandler implementation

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

                prop = new ActionProperty("cputhrottlingoperation", ActionPropertyType.Int32, false, "The CPU Throttling operation (Start or Stop).");
                ActionBag.AddOrEdit(prop);
            }
            catch (Exception ex)
            {
                // Errors while building the bag are traced as Critical, and the bag built so far
                // is returned.
                sxTrace.WriteEvent(TraceEventType.Critical, string.Format("Unexpected error occurred during prepare default bag for Stop CPU Throttling process.\r\nError: {0}", ex.Message));
            }
            return ActionBag;
        }
        
        /// <summary>
        /// Stop the CPU Throttling of the process and remove its data
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
            // The channel key is ChannelUUID when present, otherwise ChannelId as a string. This
            // is the same key the start handler uses when it calls AddProcessThrottling.
            paProcessRecord? oProcess = recordsDB.GetRecordByObjectId(oAction.RecordId) as paProcessRecord;
            //update the new CPU Throttling status and remove data
            if (!CPUThrottlingFactory.Instance.TryStopCPUThrottling(oAction.ChannelUUID ?? oAction.ChannelId.ToString(), oProcess.oData.iPID))
            {

                // A failed stop throws here, so the record stays marked as throttled and its
                // factory entry is not removed.
                throw new Exception("Failed to stop CPU throttling");
            }
            oProcess.CPUThrottling = false;
            CPUThrottlingFactory.Instance.RemoveProcessThrottling(oAction.ChannelUUID ?? oAction.ChannelId.ToString(), oProcess.oData.iPID);
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }

        #endregion

    }
}
