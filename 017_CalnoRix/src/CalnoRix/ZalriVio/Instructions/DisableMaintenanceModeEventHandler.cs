using System;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Instructions {
	/// <summary>
	/// Disable maintenance mode (XenDesktop Site).
	/// </summary>
	public class DisableMaintenanceModeEventHandler : XenDesktopActionEventHandler {
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Called when actions are created by ZalriVio.
		/// The event handler is expected to set command and arguments needed to perform the action.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			// Checked before GetActionProperties so a non-record cancels the action instead of
			// only returning.
			paRecord record = e.Record as paRecord;

			if (record == null) {
				e.Cancel = true;
				return;
			}

			string url;
			string id;

			if (!GetActionProperties(e, out url, out id)) { return; }

			string parms;

			// Type 8192 is handled as a delivery group; any other record is treated as a machine.
			if ((long)record.EntityType == 8192L) {
				parms = string.Format("Set-BrokerDesktopGroup -AdminAddress {0} –Name \"{1}\" –InMaintenanceMode $false", url, EscapeForPowerShell(id));
				e.Action.SetProperty("ActionName", "ToggleDGMaintenace");
			} else {
				// The "*\" prefix matches the machine name in any domain, since only the short
				// name is known.
				parms = string.Format("Set-BrokerMachine -AdminAddress {0} –MachineName \"*\\{1}\" –InMaintenanceMode $false", url, EscapeForPowerShell(id));
				e.Action.SetProperty("ActionName", "ToggleMachineMaintenace");
			}

			e.Action.SetProperty("Command", parms);
			// Flag "false" marks maintenance mode being turned off.
			e.Action.SetProperty("Flag", "false");

			base.OnActionCreated(e);
		}
	}
}
