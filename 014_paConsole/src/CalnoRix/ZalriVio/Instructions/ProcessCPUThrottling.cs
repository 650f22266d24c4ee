/*
 * Two handlers start and stop CPU throttling of a process. They share state through the
 * CPUThrottlingFactory singleton and through the process record's CPUThrottling flag, and both
 * look up records through the inherited recordsDB. On creation, the start handler writes pid and
 * operation 0 into the action, sets the flag and registers the action with the factory under its
 * channel id and pid. When that action is done, it clears the flag and removes the registration by
 * channel. When the stop handler is done, it asks the factory to stop throttling for the channel
 * and pid and throws if refused. Otherwise it clears the flag and removes the registration by
 * channel and pid.
 */
using System;
using System.Diagnostics;

using Utils = CalnoRix.General;

using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Actions.Workers.Process;
using CalnoRix.ZalriVio.Schema.Managements;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.CPUThrottling;

using paConsole.UI.ActionsUIComponents.Process;

namespace CalnoRix.ZalriVio.Instructions
{
	public class ProcessStartCPUThrottlingEventHandler : EngineActionEventHandler
	{
		public ProcessStartCPUThrottlingEventHandler()
		{ }

		/// <summary>
		/// Adds pid, cpulimit and cputhrottlingoperation to the base bag; a failure is logged as a
		/// warning and the bag built so far is returned.
		/// </summary>
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = base.CreateDefaultActionPropertyBag();
			try
			{
				ActionProperty oPid = new ActionProperty("pid", ActionPropertyType.Int, false, "The process id to CPU Throttling.");
				oPropertyBag.AddOrEdit(oPid);

				ActionProperty oCPULimit = new ActionProperty("cpulimit", ActionPropertyType.String, false, "The CPU limit.");
				oPropertyBag.AddOrEdit(oCPULimit);

				ActionProperty oOperation = new ActionProperty("cputhrottlingoperation", ActionPropertyType.Int, false, "The CPU Throttling operation (Start or Stop).");
				oPropertyBag.AddOrEdit(oOperation);
			}
			catch (Exception ex)
			{
				Utils.sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during prepare default bag for Start CPU Throttling process.\r\nError: {0}", ex.Message));
			}

			return oPropertyBag;
		}

		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			// Keeps this operation off the action progress bar.
			e.Operation.DismissFromActionProgressBar = true;
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			InstructionFactory.CreateFactory().GetStoredObject("uiManager");
			// Lookups go through the inherited recordsDB; the stored "uiManager" object fetched
			// above is not used.
			IRecordsDB oRecordsDB = recordsDB;

			paProcessRecord oProcess = oRecordsDB.GetRecordByObjectId(e.Action.RecordId) as paProcessRecord;

			if (oProcess != null)
			{
				e.Action.SetProperty("pid", oProcess.oData.iPID);
				// The start handler always writes operation 0; the stop handler does not set this
				// property itself.
				e.Action.SetProperty("cputhrottlingoperation", 0);

                oProcess.CPUThrottling = true;
                // The factory entry is keyed by channel id and pid and holds the action itself.
                CPUThrottlingFactory.Instance.AddProcessThrottling(e.Action.ChannelId, oProcess.oData.iPID, e.Action);
			}
			else
			{
				// A missing record or one that is not a process cancels the action, so nothing is
				// flagged or registered.
				e.Cancel = true;
			}			
		}

		public override void OnActionDone(paAction oAction)
		{
			InstructionFactory.CreateFactory().GetStoredObject("uiManager");
			IRecordsDB oRecordsDB = recordsDB;
			paProcessRecord oProcess = oRecordsDB.GetRecordByObjectId(oAction.RecordId) as paProcessRecord;

            if (oProcess != null)
            {
                oProcess.CPUThrottling = false;
                // Removal here uses the channel id alone, whereas the stop handler also passes the
                // pid.
                CPUThrottlingFactory.Instance.RemoveProcessThrottling(oAction.ChannelId);
            }
            
		}

		public override IActionUIComponent GetUIComponent()
		{
			return new ucCPUThrottling();
		}

		public override bool HasUIComponent
		{
			get { return true; }
		}		
	}

	public class ProcessStopCPUThrottlingEventHandler : EngineActionEventHandler
	{ 
		public ProcessStopCPUThrottlingEventHandler()
		{ }

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = base.CreateDefaultActionPropertyBag();
			try
			{
				ActionProperty oPid = new ActionProperty("pid", ActionPropertyType.Int, false, "The process id to CPU Throttling.");
				oPropertyBag.AddOrEdit(oPid);

                ActionProperty oOperation = new ActionProperty("cputhrottlingoperation", ActionPropertyType.Int, false, "The CPU Throttling operation (Start or Stop).");
                oPropertyBag.AddOrEdit(oOperation);
			}
			catch (Exception ex)
			{
				Utils.sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during prepare default bag for Stop CPU Throttling process.\r\nError: {0}", ex.Message));
			}

			return oPropertyBag;
		}

		public override void OnActionDone(paAction oAction)
		{
			InstructionFactory.CreateFactory().GetStoredObject("uiManager");
			IRecordsDB oRecordsDB = recordsDB; 
			paProcessRecord oProcess = oRecordsDB.GetRecordByObjectId(oAction.RecordId) as paProcessRecord;

            // If the factory reports failure, the exception leaves the record flag set and the
            // registration in place.
            if (!CPUThrottlingFactory.Instance.TryStopCPUThrottling(oAction.ChannelId, oProcess.oData.iPID))
            {
                throw new Exception("Failed to stop CPU throttling");
            }
			
			oProcess.CPUThrottling = false;
			CPUThrottlingFactory.Instance.RemoveProcessThrottling(oAction.ChannelId, oProcess.oData.iPID);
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
