/*
 * Handlers that queue Azure machine commands such as start, stop, restart, reapply, deallocate and
 * AVD drain mode. When records are selected, OnActionInvokedOnSelectedRecords builds a yes or no
 * question from the instruction id and the selection size and aborts unless the answer is Yes. For
 * each created action, a subclass calls GetActionProperties, which uses
 * SetPropertiesAndGetConnectionRecord to write MachineId and SessionHostId and to find the Azure
 * connection, then writes ConnectionId and the target agent. The subclass then sets its own
 * Command string and calls the base handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;


namespace CalnoRix.ZalriVio.Instructions.Azure
{

	#region AVD

	/// <summary>
	/// The command string here is the value the action carries; the title is only what is shown to
	/// the user.
	/// </summary>
	public class AvdDisableDrainModeForSessionHostEventHandler : AzureActionEventHandler
	{
		public AvdDisableDrainModeForSessionHostEventHandler()
		{
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			if (!GetActionProperties(e))
			{
				return;
			}

			e.Action.SetProperty("Command", "AvdDisableDrainModeForSessionHost");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId)
		{
			return "AVD - Disable Drain Mode";
		}
	}

	public class AvdEnableDrainModeForSessionHostEventHandler : AzureActionEventHandler
	{
		public AvdEnableDrainModeForSessionHostEventHandler()
		{
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			if (!GetActionProperties(e))
			{
				return;
			}

			e.Action.SetProperty("Command", "AvdEnableDrainModeForSessionHost");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId)
		{
			return "AVD - Enable Drain Mode";
		}
	}

	#endregion

	/// <summary>
	/// ActionEventHandler is the base class which handles events of an action (see the paAction class for more information).
	/// It contains a rich set of callbacks for which the derived class can provide implementations so as to alter the behavior
	/// of the action. Be aware that it's required to override the default implementation of the function to make the action 
	/// do something.
	/// </summary>
	public class AzureActionEventHandler : ActionEventHandler
	{
		private static readonly ILog Log;

		static AzureActionEventHandler()
		{
			Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
		}
		/// Constructor
		public AzureActionEventHandler()
			: base()
		{
		}

		/// <summary>
		/// Adds the Azure properties first and then any base property whose lowercased name is not
		/// already present, so Azure definitions win on a clash; errors are logged and the bag is
		/// still returned.
		/// </summary>
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag res = new ActionPropertyBag();

			try
			{
				var prop = new ActionProperty("Command", ActionPropertyType.String, true, "The command to run.");
				res.AddOrEdit(prop);

				prop = new ActionProperty("MachineId", ActionPropertyType.String, true, "The Machine Id");
				res.AddOrEdit(prop);

				prop = new ActionProperty("ConnectionId", ActionPropertyType.String, true, "The appropriate azure subscription");
				res.AddOrEdit(prop);

				prop = new ActionProperty("SessionHostId", ActionPropertyType.String, true, "The session host Id");
				res.AddOrEdit(prop);

				var baseList = base.CreateDefaultActionPropertyBag();

				foreach (ActionProperty prop2 in baseList.Values)
				{
					if (!res.ContainsKey(prop2.Name.ToLower()))
						res.AddOrEdit(prop2);
				}
			}
			catch (Exception ex)
			{
				Log.Error("Unexpected error occurred during create property bag for Azure" + "/r/nError: " + ex.Message);
			}

			return res;
		}

		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			// A selection that is not an ICollection<paRecord>, is empty, or starts with a null
			// record ends the call quietly, without a prompt or the base handler.
			if (!(e.SelectedRecords is ICollection<paRecord> selectedRecords) || selectedRecords.Count <= 0)
			{
				return;
			}

			if (!(selectedRecords.First() is paRecord record))
			{
				return;
			}

			var message = "Are you sure you want to";
			bool singular = selectedRecords.Cast<object>().Count() == 1;
			// One record gives " this machine?" and more give " these machines?"; for example,
			// deallocating three records asks "Are you sure you want to deallocate these
			// machines?".
			string representation = (singular ? " this" : " these") + " machine" + (singular ? "?" : "s?");

			switch (e.Operation.InstructionId)
			{
				case "c5b58f98-3cdd-4784-93f1-e7d909d03726":
					message += $" start{representation}";
					break;
				case "515d39d7-3e91-4d49-a285-e7a7f2bf5c5c":
					message += $" stop{representation}";
					break;
				case "5ee3673c-3023-4aee-b8bc-e4c93420ea9c":
					message += $" restart{representation}";
					break;
				case "740722ef-17c8-4cd1-8825-60b2e7832b7b":
					message += $" reapply{representation}";
					break;
				case "9bc3ecb6-4b22-41fd-8930-a3612940245b":
					message += $" deallocate{representation}";
					break;
				case "2bde1171-5437-4886-9f36-43e4d24d880c":
					message += $" enable drain mode for{representation}";
					break;
				case "c13b9fdd-a4f1-40a1-b370-7388755de016":
					message += $" disable drain mode for{representation}";
					break;
				// Unlisted instruction ids get no prompt and never reach the base handler; they
				// are only removed from the progress bar.
				default:
					e.Operation.DismissFromActionProgressBar = true;
					return;
			}

			// Any answer other than Yes, including a dismissed prompt, removes the operation from
			// the progress bar and throws, so the base handler does not run.
			var promptReply = e.Prompt(message, "ZalriVio", PromptLevel.Warning, UserOptions.Yes | UserOptions.No, null);
			if (promptReply != UserOptions.Yes)
			{
				e.Operation.DismissFromActionProgressBar = true;
				throw new ActionAbortedException("Operation aborted");
			}

			base.OnActionInvokedOnSelectedRecords(e);
		}

		/// <summary>
		/// Sets the action properties ActionId, MachineId and ConnectionId as needed for the action
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		protected virtual bool GetActionProperties(ActionCreatedEventArgs e)
		{
			// A null result means the record is not an Azure machine or has no Azure connection,
			// and the caller must then skip the action.
			paRecord connectionRecord = SetPropertiesAndGetConnectionRecord(e);
			if (connectionRecord == null)
			{
				return false;
			}
			// ConnectionId holds the connection record's ID, which tells the action which
			// subscription to use.
			e.Action.SetProperty("ConnectionId", connectionRecord.ID);
			var diagId = connectionRecord.GetDataCollectorId();
			// The connection's data collector id, as text, selects the agent that runs the action.
			e.Action.sTargetAgent = diagId.ToString();
			
			return true;
		}

		/// <summary>
		/// Finding machine record and extracting the connection settings and setting the action parameters
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		protected paRecord SetPropertiesAndGetConnectionRecord(ActionCreatedEventArgs e)
		{
			// Any record that is not an Azure machine record returns null before any property is
			// written.
			paAzureMachineRecord machineRecord = e.Record as paAzureMachineRecord;
			if (machineRecord == null)
			{
				return null;
			}

			var azureIDProp = machineRecord.Properties["AzureID"];

			var avdSessionHostProp = machineRecord.GetPropertyData<string>("AvdSessionHostFullId");

			// These two properties are written before the connection is checked, so they stay set
			// even when the method returns null.
			e.Action.SetProperty("MachineId", azureIDProp.Value);
			e.Action.SetProperty("SessionHostId", avdSessionHostProp);

			// The as cast gives null when the connection is not an Azure connection.
			paAzureConnection connectionRecord = machineRecord.GetConnectionRecord() as paAzureConnection;
			return connectionRecord;
		}

		/// <summary>
		/// This is an indication for whether or not ZalriVio should open UI for this record.
		/// This is the suggested way for deactivating/activating an action
		/// </summary>
		public override bool HasUIComponent => false;

		public override void OnActionDone(paAction oAction)
		{
		}
	}


	/// <summary>
	/// Each machine handler differs only in the Command string and the title; all of them return
	/// early when GetActionProperties fails.
	/// </summary>
	public class DeallocateMachineEventHandler : AzureActionEventHandler
	{
		public DeallocateMachineEventHandler()
		{
		}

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

	public class ReapplyMachineEventHandler : AzureActionEventHandler
	{
		public ReapplyMachineEventHandler()
		{
		}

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

	public class RestartMachineEventHandler : AzureActionEventHandler
	{
		public RestartMachineEventHandler()
		{
		}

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

	public class StartMachineEventHandler : AzureActionEventHandler
	{
		public StartMachineEventHandler()
		{
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			if (!GetActionProperties(e))
			{
				return;
			}

			e.Action.SetProperty("Command", "StartMachine");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId)
		{
			return "Start Machine";
		}
	}

	public class StopMachineEventHandler : AzureActionEventHandler
	{
		public StopMachineEventHandler()
		{
		}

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

}
