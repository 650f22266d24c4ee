using log4net;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Instructions {
	/// <summary>
	/// Enable maintenance mode (XenDesktop Site).
	/// </summary>
	public class EnableMaintenanceModeEventHandler : XenDesktopActionEventHandler {
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Called when actions are created by ZalriVio.
		/// The event handler is expected to set command and arguments needed to perform the action.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {

			string url;
			string id;

			// Properties are filled before the record check, unlike the disable handler, and a
			// non-record returns without setting e.Cancel.
			if (!GetActionProperties(e, out url, out id)) { return; }

			var record = e.Record as paRecord;
			if (record == null) { return; }

			string parms;

			// Type 8192 is handled as a delivery group; any other record is treated as a machine.
			if ((long)record.EntityType == 8192L) {
				parms = string.Format("Set-BrokerDesktopGroup -AdminAddress {0} –Name \"{1}\" –InMaintenanceMode $true", url, EscapeForPowerShell(id));
				e.Action.SetProperty("ActionName", "ToggleDGMaintenace");
			} else {
				// The "*\" prefix matches the machine name in any domain, since only the short
				// name is known.
				parms = string.Format("Set-BrokerMachine -AdminAddress {0} –MachineName \"*\\{1}\" –InMaintenanceMode $true", url, EscapeForPowerShell(id));
				e.Action.SetProperty("ActionName", "ToggleMachineMaintenace");
			}

			e.Action.SetProperty("Command", parms);
			e.Action.SetProperty("Flag", "true");

			base.OnActionCreated(e);
		}
	}
}
