using System;
using CalnoRix.ZalriVio.Client.Records;
using log4net;

namespace CalnoRix.ZalriVio.Instructions {
	/// <summary>
	/// Enable Delivery Group (XenDesktop Site).
	/// </summary>
	public class EnableDGEventHandler : XenDesktopActionEventHandler {
		/// <summary>
		/// Enables the delivery group named by the record's short name through
		/// Set-BrokerDesktopGroup.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Called when actions are created by ZalriVio.
		/// The event handler is expected to set command and arguments needed to perform the action.
		/// </summary>
		/// <param name="e">ActionCreatedEventArgs object.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e) {

			string url;
			string id;

			// On failure the action is left unconfigured and the base handler is not called.
			if (!GetActionProperties(e, out url, out id)) { return; }

			// The group name is escaped because it sits inside double quotes; the broker address
			// is inserted as it is.
			string parms = string.Format("Set-BrokerDesktopGroup  -AdminAddress {0} –Name \"{1}\" –Enabled $true", url, EscapeForPowerShell(id));

			e.Action.SetProperty("Command", parms);
			e.Action.SetProperty("ActionName", "EnableDisableDB");
			e.Action.SetProperty("Flag", "true");

			base.OnActionCreated(e);
		}
	}
}
