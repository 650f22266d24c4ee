using CalnoRix.Collections;

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Instructions
{
	using DevComponents.DotNetBar;

	using paConsole.UI.Dialogs;

	using CalnoRix.ZalriVio;
	using CalnoRix.ZalriVio.Client.Records;

	#region RestartAgentEventHandler
	/// <summary>
	/// Event handler that handles 'Agent Control actions' sent TO ALL MACHINES.
	/// All Agent Control actions are to be named [MachineControlAction_Op] where Op is a value of AgentOp enumeration. 
	/// </summary>
	public class RestartAgentEventHandler : ConsoleSideAgentControlActionEventHandler
	{
		#region C'Tor


		/// <summary>
		/// Initializes new instance of <see cref="RestartAgentEventHandler"/> class.
		/// </summary>
		public RestartAgentEventHandler()
		{ }

		#endregion

		#region Overriden Methods

		/// <summary>
		/// Each agent-control subclass differs only in the operation code returned here.
		/// </summary>
		protected override AgentOperations GetOpCode()
		{
			return AgentOperations.Restart;
		}

		#endregion
	}

	#endregion

	#region StartAgentEventHandler
	/// <summary>
	/// Event handler that handles 'Agent Control actions' sent TO ALL MACHINES.
	/// All Agent Control actions are to be named [MachineControlAction_Op] where Op is a value of AgentOp enumeration. 
	/// </summary>
	public class StartAgentEventHandler : ConsoleSideAgentControlActionEventHandler
	{
		#region C'Tor


		/// <summary>
		/// Initializes new instance of <see cref="StartAgentEventHandler"/> class.
		/// </summary>
		public StartAgentEventHandler()
		{ }

		#endregion

		#region Overriden Methods

		protected override AgentOperations GetOpCode()
		{
			return AgentOperations.Start;
		}

		#endregion
	}

	#endregion

	#region StopAgentEventHandler
	/// <summary>
	/// Event handler that handles 'Agent Control actions' sent TO ALL MACHINES.
	/// All Agent Control actions are to be named [MachineControlAction_Op] where Op is a value of AgentOp enumeration. 
	/// </summary>
	public class StopAgentEventHandler : ConsoleSideAgentControlActionEventHandler
	{
		#region C'Tor


		/// <summary>
		/// Initializes new instance of <see cref="StopAgentEventHandler"/> class.
		/// </summary>
		public StopAgentEventHandler()
		{ }

		#endregion

		#region Overriden Methods

		protected override AgentOperations GetOpCode()
		{
			return AgentOperations.Stop;
		}

		#endregion
	}

	#endregion

	#region UninstallAgentEventHandler
	/// <summary>
	/// Event handler that handles 'Agent Control actions' sent TO ALL MACHINES.
	/// All Agent Control actions are to be named [MachineControlAction_Op] where Op is a value of AgentOp enumeration. 
	/// </summary>
	public class UninstallAgentEventHandler : ConsoleSideAgentControlActionEventHandler
	{
		#region C'Tor


		/// <summary>
		/// Initializes new instance of <see cref="UninstallAgentEventHandler"/> class.
		/// </summary>
		public UninstallAgentEventHandler()
		{ }

		#endregion

		#region Overriden Methods

		protected override AgentOperations GetOpCode()
		{
			return AgentOperations.Remove;
		}

		#endregion
	}

	#endregion

	#region UpgradeAgentEventHandler
	/// <summary>
	/// Event handler that handles 'Agent Control actions' sent TO ALL MACHINES.
	/// All Agent Control actions are to be named [MachineControlAction_Op] where Op is a value of AgentOp enumeration. 
	/// </summary>
	public class UpgradeAgentEventHandler : ConsoleSideAgentControlActionEventHandler
	{
		#region C'Tor


		/// <summary>
		/// Initializes new instance of <see cref="UpgradeAgentEventHandler"/> class.
		/// </summary>
		public UpgradeAgentEventHandler()
		{ }

		#endregion

		#region Overriden Methods

		protected override AgentOperations GetOpCode()
		{
			return AgentOperations.Upgrade;
		}


		/// <summary>
		/// Called when an action is invoked on a selection of records.
		/// </summary>
		/// <param name="e">Arguments that may cancel the operation.</param>
		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			// The base handler runs first; the user may then cancel even an already prepared
			// upgrade.
			base.OnActionInvokedOnSelectedRecords(e);

			if (false == PromptUserToApproveUpgrade())
			{
				e.Cancel = true;
				return;
			}


			List<paMachineRecord> upgradeableRecords = new List<paMachineRecord>();

			foreach (object selectedRecord in e.SelectedRecords)
			{
				// Each selected record is cast to a machine record without a null check, so the
				// selection must contain only machine records.
				paMachineRecord machineRecord = selectedRecord as paMachineRecord;

				// Machines with an invalid license, no license, or a pending pre-upgrade are left
				// out of the upgrade list.
				if (machineRecord.eState != eClientState.LicensedInvalid &&
					machineRecord.eState != eClientState.NeedPreUpgrade &&
					machineRecord.eState != eClientState.NoLicense)
				{
					upgradeableRecords.Add(machineRecord);
				}
			}

			// If no selected machine qualifies, the action is cancelled with a reason and the user
			// is told.
			if (0 == upgradeableRecords.Count)
			{
				e.Cancel = true;
				e.CancleReason = "All selected ZalriVio Agents are up to date.";

				MessageBoxEx.Show("All selected ZalriVio Agents are up to date.", "Upgrade Agents", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}


		}

		/// <summary>
		/// Returns true only if the user approves, either in the first dialog or in the forced one
		/// that follows.
		/// </summary>
		public static bool PromptUserToApproveUpgrade()
		{

			MessageBoxProperties properties = new MessageBoxProperties();
			properties.Caption = "ZalriVio";
			properties.Message = "Please note that during the upgrade, " +
				"these computers will be disconnected from all currently active ZalriVio consoles. " +
				"In addition, older versions in your environment will no longer be able to manage these computers. " +
				"Please click 'OK' to proceed with the upgrade, or 'Cancel' to abort the operation.";
			properties.MessageBoxButtons = MessageBoxButtons.OKCancel;
			properties.MessageBoxIcons = MessageBoxIcon.Exclamation;
			// The registry key and value let the user turn off this warning through
			// MessageBoxWithState.
			properties.RegistrySubKey = @"Software\CalnoRix\ZalriVio\Instructions\UpgradeAgent";
			properties.RegistryValue = "upgradeWarning";

			bool disableMessageBox;
			DialogResult messageBoxResult = MessageBoxWithState.Show(properties, out disableMessageBox);

			if (DialogResult.OK == messageBoxResult)
			{
				return true;
			}

			// When the dialog was not disabled and the answer was not OK, it is shown again with
			// ForceDialogToUser set, and only OK in that second dialog approves.
			if (false == disableMessageBox)
			{
				properties.ForceDialogToUser = true;
				return DialogResult.OK == MessageBoxWithState.Show(properties);
			}

			return false;
		}
		#endregion
	}
	#endregion
}
