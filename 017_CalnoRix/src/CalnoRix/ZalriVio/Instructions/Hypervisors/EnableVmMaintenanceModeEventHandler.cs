using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions.VMwareWin32;


namespace CalnoRix.ZalriVio.Instructions.Hypervisors
{
	/// <summary>
	/// EnableHostMaintenanceModeEventHandler is the ActionEventHandler which attached to the 'Enable Hypervisor Host
	/// Maintenance Mode' occasion.
	/// It contains a rich set of callbacks for which the derived class can provide implementations so as to alter the behavior
	/// of the action. Be aware that it's required to override the default implementation of the function to make the action
	/// do something.
	/// </summary>
	public class EnableHostMaintenanceModeEventHandler : HostEventHandler
	{
		#region Constructor

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public EnableHostMaintenanceModeEventHandler() : base() {}

		#endregion

		#region ActionEventHandler Virtual Methods

		/// <summary>
		/// This function is called when the action is invoked on selected records.
		/// </summary>
		/// <param name="e">An EventArgs with all necessary data to work.</param>
		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			// Non-interactive runs skip the prompt and the base call alike.
			if (!e.UserInteractive)
			{
				return;
			}

			// 1 - Fetch the first record from which we will query for the Hypervisor
			string message = CreateMessage(e, "enter");
			// Only the first selected host supplies the default credential user, and every
			// selected record is assumed to be a paHostRecord.
			paHostRecord oHost = (paHostRecord)e.SelectedRecords.Cast<object>().First();
			var keyChainItem = e.PromptForCreds("ZalriVio - Enable Maintenance Mode", message, oHost.Hypervisor.HypervisorConfiguration.RunActionUserID);
			// A cancelled credential prompt aborts the whole invocation.
			if (keyChainItem == null)
			{
				e.CancleReason = "User aborted";
				throw new ActionAbortedException("Operation aborted");
			}
			// Stored for the base handler, which is called only after credentials are obtained.
			_keyChainItem = keyChainItem;
			base.OnActionInvokedOnSelectedRecords(e);
		}

		/// <summary>
		/// This function is called when the action is created.
		/// </summary>
		/// <param name="e">An EventArgs with all necessary data to work.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			// Stored as an int so the operation travels as a plain property value; the Exit value
			// in the other handler selects the opposite direction.
			e.Action.SetProperty("operation", (int)OperationsEnum.Enter);
			base.OnActionCreated(e);
		}

		#endregion
	}

	/// <summary>
	/// DisableHostMaintenanceModeEventHandler is the ActionEventHandler which attached to the 'Disable Hypervisor Host
	/// Maintenance Mode' occasion.
	/// It contains a rich set of callbacks for which the derived class can provide implementations so as to alter the behavior
	/// of the action. Be aware that it's required to override the default implementation of the function to make the action
	/// do something.
	/// </summary>
	public class DisableHostMaintenanceModeEventHandler : HostEventHandler
	{
		#region Constructor

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public DisableHostMaintenanceModeEventHandler() : base() {}

		#endregion
		#region ActionEventHandler Virtual Methods

		/// <summary>
		/// This function is called when the action is invoked on selected records.
		/// </summary>
		/// <param name="e">An EventArgs with all necessary data to work.</param>
		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			if (!e.UserInteractive)
			{
				return;
			}

			// 1 - Fetch the first record from which we will query for the Hypervisor
			string message = CreateMessage(e, "exit");
			// Same first-record rule as the enable handler, with the hypervisor's run-action user
			// as the default.
			paHostRecord oHost = (paHostRecord)e.SelectedRecords.Cast<object>().First();

			// The prompt for exiting maintenance mode mirrors the enable flow, with a different
			// caption and verb.
			var keyChainItem = e.PromptForCreds("ZalriVio - Disable Maintenance Mode", message,	oHost.Hypervisor.HypervisorConfiguration.RunActionUserID);
			if (keyChainItem == null)
			{
				e.CancleReason = "User aborted";
				throw new ActionAbortedException("Operation aborted");
			}
			_keyChainItem = keyChainItem;
			base.OnActionInvokedOnSelectedRecords(e);
		}

		/// <summary>
		/// This function is called when the action is created.
		/// </summary>
		/// <param name="e">An EventArgs with all necessary data to work.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			e.Action.SetProperty("operation", (int)OperationsEnum.Exit);
			base.OnActionCreated(e);
		}


		#endregion
	}
}
