/*
 * Builds a Set-BrokerApplication command that disables the published application named by the
 * selected record, and asks the user to confirm the whole selection first. OnActionCreated takes
 * the broker and subject from GetActionProperties, then sets Command, ActionName and Flag before
 * calling the base.
 */
using System.Linq;
using System.Text;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace CalnoRix.ZalriVio.Instructions {
	public class DisablePublishedApps : XenDesktopActionEventHandler {
		public override void OnActionCreated(ActionCreatedEventArgs e) {
			string url;
			string id;

			if (!GetActionProperties(e, out url, out id)) { return; }

			// The bool formats as False, so the argument reads -Enabled $False.
			string parms = string.Format("Set-BrokerApplication -Name \"{0}\" -Enabled ${1} -AdminAddress {2}", EscapeForPowerShell(id), false, url);

			e.Action.SetProperty("Command", parms);
			e.Action.SetProperty("ActionName", "EnableDisableApp");
			e.Action.SetProperty("Flag", "false");

			base.OnActionCreated(e);
		}

		protected override bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record) {
			// Every selected record must be a paXDPublishedApplicationRecord, or enumeration fails
			// with an invalid cast.
			var all = e.SelectedRecords.Cast<paXDPublishedApplicationRecord>();
			var sb = new StringBuilder();
			var isSingleRecord = all.Count() == 1;

			if (all != null) {
				foreach (paXDPublishedApplicationRecord item in all) {
					sb.Append(item.GetValue("Name").ToString());
					sb.Append("\n");
				}
			}

			var recordNames = sb.ToString();

			// The prompt lists one name per line, and the noun takes an "s" unless exactly one
			// record is selected.
			var mssg = $"The following published application{(isSingleRecord ? "" : "s")} will be disabled:\n\n{recordNames}\nAre you sure?";

			UserOptions userOption = e.Prompt(mssg, "Disable Published Application", PromptLevel.Warning, UserOptions.OKCancel);

			// Any answer but OK aborts by exception, so the method only ever returns true.
			if (userOption != UserOptions.OK) {
				e.Operation.DismissFromActionProgressBar = true;
				throw new ActionAbortedException("Operation aborted");
			}

			return true;
		}
	}
}
