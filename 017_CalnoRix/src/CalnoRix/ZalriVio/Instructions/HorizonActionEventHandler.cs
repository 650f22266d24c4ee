using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Horizon;

namespace CalnoRix.ZalriVio.Instructions
{
	/// <summary>
	/// Each Horizon handler only sets the Command name; the target and credentials are filled in by
	/// GetActionProperties.
	/// </summary>
	public class DisableConnectionServerEventHandler : HorizonActionEventHandler
	{
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			// When property setup fails, Command is not set and the base handler is not called.
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "DisableConnectionServer");
			base.OnActionCreated(e);
		}

		/// <summary>
		/// The same title is returned whatever instruction id is passed.
		/// </summary>
		public override string GetActionTitle(string instructionId) {
			return "Disable Connection Server";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon Farm in a folder, including View folder and all sub-folder
	/// </summary>
	public class DisableFarmEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "DisableFarm");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Disable Horizon Farm";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon Farm in a folder, including View folder and all sub-folder
	/// </summary>
	public class DisableFarmProvisioningEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "DisableFarmProvisioning");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Disable Farm Provisioning";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon application pool in a folder, including View folder and all sub-folder
	/// </summary>
	public class DisableHorizonApplicationPoolEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "DisableHorizonApplicationPool");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Disable Horizon Application Pool";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon pool in a folder, including View folder and all sub-folder
	/// </summary>
	public class DisableHorizonPoolEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "DisablePool");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Disable Horizon Pool";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon pool in a folder, including View folder and all sub-folder
	/// </summary>
	public class DisablePoolProvisioningEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "DisablePoolProvisioning");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Disable Pool Provisioning";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any RDS farm in a folder, including a View folder and all sub-folders
	/// </summary>
	public class DisableRdsServerEventHandler : HorizonActionEventHandler
	{
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "DisableRdsServer");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Disable RDS Server";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon Connection Server in a folder, including View folder and all sub-folder
	/// </summary>
	public class EnableConnectionServerEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "EnableConnectionServer");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Enable Connection Server";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon Farm in a folder, including View folder and all sub-folder
	/// </summary>
	public class EnableFarmEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "EnableFarm");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Enable Horizon Farm";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon Farm in a folder, including View folder and all sub-folder
	/// </summary>
	public class EnableFarmProvisioningEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "EnableFarmProvisioning");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Enable Farm Provisioning";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon application pool in a folder, including View folder and all sub-folder
	/// </summary>
	public class EnableHorizonApplicationPoolEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "EnableHorizonApplicationPool");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Enable Horizon Application Pool";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon pool in a folder, including View folder and all sub-folder
	/// </summary>
	public class EnableHorizonPoolEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "EnablePool");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Enable Horizon Pool";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon pool in a folder, including View folder and all sub-folder
	/// </summary>
	public class EnablePoolProvisioningEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "EnablePoolProvisioning");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Enable Pool Provisioning";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any RDS farm in a folder, including a View folder and all sub-folders
	/// </summary>
	public class EnableRdsServerEventHandler : HorizonActionEventHandler
	{
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "EnableRdsServer");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			return "Enable RDS Server";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon Connection Server in a folder, including View folder and all sub-folder
	/// </summary>
	public class EnterMaintenanceModeEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "EnterMaintenanceMode");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			// The title wording differs from the command name EnterMaintenanceMode.
			return "Enable Maintenance Mode";
		}
	}

	/// <summary>
	/// Notes: This instruction is supported on ZalriVio Monitor Web Console and the Desktop Console. It is supported on any Horizon Connection Server in a folder, including View folder and all sub-folder
	/// </summary>
	public class ExitMaintenanceModeEventHandler : HorizonActionEventHandler {
		/// <summary>
		///  Called when actions are created and selected in the ZalriVio interface.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			if (!GetActionProperties(e)) { return; }
			e.Action.SetProperty("Command", "ExitMaintenanceMode");
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId) {
			// The title wording differs from the command name ExitMaintenanceMode.
			return "Disable Maintenance Mode";
		}
	}
}
