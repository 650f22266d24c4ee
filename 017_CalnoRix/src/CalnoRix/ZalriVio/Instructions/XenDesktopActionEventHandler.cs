/*
 * Serves as the shared base for the XenDesktop site handlers. It declares the action properties
 * and asks the user to confirm before an invoked action proceeds. When an action is created, it
 * fills the connection id, target agent, credentials, subject name and broker address from the
 * record's site connection. Subclasses call GetActionProperties first, then set Command with
 * values passed through EscapeForPowerShell, and finally call the base OnActionCreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;

using log4net;

using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Core.CalnoRix.Crypto.PasswordStore;

namespace CalnoRix.ZalriVio.Instructions {
	/// <summary>
	///  Base EventHandler class for XenDesktop RDS Maintenance actions.
	/// </summary>
	public class XenDesktopActionEventHandler : ActionEventHandler {
		/// <summary>
		/// Only the catch block in CreateDefaultActionPropertyBag writes to this logger.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		// Protected members

		/// <summary>
		///  Creates the default action property bag for MaintenanceMode instruction.
		/// </summary>
		/// <returns>ActionPropertyBag containing the relevant properties.</returns>
		public override ActionPropertyBag CreateDefaultActionPropertyBag() {
			ActionPropertyBag actionPropertyBag = new ActionPropertyBag();

			// If anything throws, the error is logged and the partly filled bag is still returned
			// instead of rethrowing.
			try {
				ActionProperty property = new ActionProperty("Command", ActionPropertyType.String, false, "The command to run.");
				actionPropertyBag.AddOrEdit(property);

				property = new ActionProperty("User", ActionPropertyType.String, false, "The User Name to run the command with.");
				actionPropertyBag.AddOrEdit(property);

				property = new ActionProperty("Domain", ActionPropertyType.String, false, "The Domain Name to run the command with.");
				actionPropertyBag.AddOrEdit(property);

				property = new ActionProperty("Password", ActionPropertyType.String, true, "The Password Name to run the command with.");
				actionPropertyBag.AddOrEdit(property);

				property = new ActionProperty("ConnectionId", ActionPropertyType.Integer, true, "The data source id");
				actionPropertyBag.AddOrEdit(property);

				// Broker is filled only for non-cloud connections, and Flag holds the strings
				// "true" or "false" set by subclasses.
				property = new ActionProperty("Broker", ActionPropertyType.String, true, "Broker address to receive the change request");
				actionPropertyBag.AddOrEdit(property);

				property = new ActionProperty("ActionName", ActionPropertyType.String, true, "Name of the requested change");
				actionPropertyBag.AddOrEdit(property);

				property = new ActionProperty("ActionSubject", ActionPropertyType.String, true, "Subject name (e.g machine name or application name)");
				actionPropertyBag.AddOrEdit(property);

				property = new ActionProperty("Flag", ActionPropertyType.String, true, "Boolean value. Parameter for the operation");
				actionPropertyBag.AddOrEdit(property);

				// Go over the base properties, and add any non-existing ones to ours.
				foreach(var baseProperty in base.CreateDefaultActionPropertyBag().Values) {
					ActionProperty property1 = baseProperty;
					if (!actionPropertyBag.ContainsKey(property1.Name.ToLower())) {
						actionPropertyBag.AddOrEdit(property1);
					}
				}
			}
			catch (Exception ex) {
				log.Error("Unexpected error occurred during create propety bag for XenDesktop Maintenance Mode./r/nError: " + ex.Message);
			}

			return actionPropertyBag;
		}


		/// <summary>
		///  On Action Invoked from the context menu handler. Handle validation of the action and sets 
		///  the UI title and description.
		/// </summary>
		/// <param name="e">Action event arguments.</param>
		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e) {
			// Cast to ICollection for better performance
			ICollection<paRecord> recordsCollection = e.SelectedRecords as ICollection<paRecord>;

			// When the selection is not an ICollection<paRecord> or is empty, nothing happens:
			// there is no prompt and no base call.
			if (recordsCollection == null || recordsCollection.Count <= 0) {
				return;
			}

			// Get the record
			paRecord record = recordsCollection.First();
			// Only the first record is checked, and its entity type decides the wording for the
			// whole selection.
			if (record == null) {
				return;
			}

			// A refused prompt throws, so the base call is reached only after the user agrees or
			// when the instruction id matches no case.
			bool isValide = GetUserValidation(e, record);

			base.OnActionInvokedOnSelectedRecords(e);
		}


		protected virtual bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record) {
			// Entity type 8192 picks the "delivery group" wording; any other type is worded as
			// "VDA".
			bool isMachineType = (long)record.EntityType == 8192L;
			string text = null;
			// The count covers every selected record, not just the one passed in.
			bool isSingleRecord = e.SelectedRecords.Cast<object>().Count() == 1;
			string action = string.Empty;

			// The first pair of ids gives the disable maintenance-mode wording and the second pair
			// the enable wording. The two single ids give delivery-group disable and enable
			// prompts.
			switch (e.Operation.InstructionId) {
				case "DA260988-4E5F-46BC-89DE-BF4F5963A843":
				case "63260013-D07F-4607-9EC0-ED22BF3AB845":
					text = getConfirmToggleDialog(isMachineType, isSingleRecord);

					action = getToggleTitle();
					break;

				case "82167E8D-A6FC-4D1E-8D11-2B04C65C9FF1":
				case "2997A882-B9EF-4949-B54A-17FEA1FD39A1":
					text = getConfirmToggleDialog(isMachineType, isSingleRecord, true);

					action = getToggleTitle(true);
					break;
				case "EFC3BD59-3CA3-4A98-98E7-51881B7023EC":
					text = string.Format("Are you sure you want to disable {0} delivery group{1}?", isSingleRecord ? "this" : "these", isSingleRecord ? "" : "s");
					break;

				case "20788C99-77C1-444F-9BFC-C85A610A7D4E":
					text = string.Format("Are you sure you want to enable {0} delivery group{1}?", isSingleRecord ? "this" : "these", isSingleRecord ? "" : "s");
					break;

				// For an unknown id the operation is dismissed without a prompt.
				default:
					e.Operation.DismissFromActionProgressBar = true;
					return false;
			}


			// Any answer but Yes aborts by exception, so once a prompt is shown the method never
			// returns false.
			UserOptions userOption = e.Prompt(text, "ZalriVio", PromptLevel.Warning, UserOptions.YesNo);

			if (userOption != UserOptions.Yes) {
				e.Operation.DismissFromActionProgressBar = true;
				throw new ActionAbortedException("Operation aborted");
			}
			return true;
		}

		private string getConfirmToggleDialog(bool isMachineType, bool isSingleRecord, bool toEnable = false) {
			StringBuilder textBuilder = new StringBuilder();
			// Example: disabling one record of type 8192 reads "Are you sure you want to disable
			// the maintenance mode of this delivery group?", and several VDAs end in "these
			// VDAs?".
			textBuilder.Append("Are you sure you want to " + (!toEnable ? "disable" : "enable") + " the maintenance mode of " + (isSingleRecord ? "this" : "these") + " ");
			textBuilder.Append((isMachineType ? "delivery group" : "VDA") + (isSingleRecord ? "?" : "s?"));
			return textBuilder.ToString();
		}

		private string getToggleTitle(bool toEnable = false) {
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("ZalriVio - " + (!toEnable ? "disable" : "enable") + " maintenance mode");
			return stringBuilder.ToString();
		}


		/// <summary>
		/// Gets the connection propeties from the selprovided paRecord.
		/// </summary>
		/// <param name="e">The ActionCreatedEventArgs object.</param>
		/// <param name="url">Returs the connection URL.</param>
		/// <param name="name">Returns the VM name.</param>
		/// <returns><c>true</c> if succeded, otherwise <c>false</c>.</returns>
		protected virtual bool GetActionProperties(ActionCreatedEventArgs e, out string url, out string name) {
			// The out values are cleared first, so every early false return leaves them null.
			url = null;
			name = null;
			string vmName = null;

			paRecord selectedRecord = e.Record as paRecord;
			// A missing record or site connection returns false without setting Cancel, while
			// later failures also cancel the action.
			if (selectedRecord == null) {
				return false;
			}

			vmName = selectedRecord.GetRecordName();

			// Get the connection ID
			paXDSiteConnection xdConnection = selectedRecord.GetConnectionRecord() as paXDSiteConnection;
			if (xdConnection == null) {
				return false;
			}

			string id = xdConnection.ID;
			// ConnectionId and the target agent are set before any credential check, so they stay
			// on the action even if a later step fails.
			e.Action.SetProperty("ConnectionId", id);
			Guid dataCoolectorId = xdConnection.GetDataCollectorId();

			e.Action.sTargetAgent = dataCoolectorId.ToString();

			// Cloud connections skip the credential and broker steps, so url stays null for them.
			var isCloud = xdConnection.XDConfiguration.eXDFolderTypes == global::ZalriVio.Common.Enums.ExtensionTypes.XDCloudConnection;

			// Get the Hypervisor connection
			VMConnectionSettings spec = xdConnection.CreateConnectionSpec();

			// If the password cannot be completed from the user, the action is cancelled.
			if (!spec.TryCompletePasswordFromUser(out string _, out ExtensionErrorReason _)) {
				e.Cancel = true;
				return false;
			}

			if (!isCloud) {
				if (spec.IsPasswordSet && spec.Password == string.Empty) {
					e.Cancel = true;
					return false;
				}

				SecureString passwd = spec.GetSecuredPassword();

				// See if user name is in domain\username or username@domain format and set properties accordingly.
				if (spec.User.Contains("@")) {
					e.Action.SetProperty("User", spec.User);
				}
				else {
					string[] userAndDomain = spec.User.Split('\\');
					if (userAndDomain.Length != 2) {
						e.Cancel = true;
						return false;
					}

					e.Action.SetProperty("Domain", userAndDomain[0]);
					e.Action.SetProperty("User", userAndDomain[1]);
				}

				// Set our properties
				e.Action.SetProperty("Password", PasswordStore.SecureStringToString(passwd));
			}

			if (string.IsNullOrEmpty(vmName)) {
				e.Cancel = true;
				return false;
			}

			// Split always yields at least one element, and only the first label is kept:
			// "vda01.corp.local" becomes "vda01".
			string[] vmNameArr = vmName.Split('.');

			if (vmNameArr == null || vmNameArr.Length < 1) {
				e.Cancel = true;
				return false;
			}

			name = vmNameArr[0];
			e.Action.SetProperty("ActionSubject", name);

			if (!isCloud) {
				url = getBrokerUrl(spec);
				e.Action.SetProperty("Broker", url);
			}

			return true;
		}

		/// <summary>
		/// Returns the configured Url unchanged when it has no colon. Otherwise the port is moved
		/// onto the first in-use failover entry, so Url "ddc1:80" with in-use DNS "ddc2" gives
		/// "ddc2:80". With no in-use entry, the original Url is returned. An empty Url throws, and
		/// GetActionProperties does not catch the exception.
		/// </summary>
		private string getBrokerUrl(VMConnectionSettings spec) {
			var failOverList = spec.FailOverList;
			var url = spec.Url;

			if (string.IsNullOrEmpty(url)) {
				throw new Exception("Invalid XenDesktop connection.\r\nURL was missing.");
			}

			var urlArr = url.Split(':');

			if (urlArr.Length < 1) {
				throw new Exception("Invalid XenDesktop connection.\r\nInvalid URL.");
			}

			if (urlArr.Length == 1) {
				return url;
			}

			var port = urlArr[1];

			var f = failOverList.Where(i => i.IsUse);
			if (f.Count() <= 0) {
				return spec.Url;
			}

			return $"{failOverList.Where(i => i.IsUse).First().DNS}:{port}";
		}

		/// <summary>
		/// Escapes a value for use inside a double-quoted PowerShell string.
		/// </summary>
		/// <param name="value">The value to escape.</param>
		/// <returns>The escaped value.</returns>
		protected static string EscapeForPowerShell(string value) {
			if (string.IsNullOrEmpty(value)) {
				return value;
			}

			StringBuilder escaped = new StringBuilder(value.Length);
			foreach (char c in value) {
				// Each backtick, dollar sign, straight double quote and typographic double quote
				// is prefixed with a backtick, because PowerShell also ends strings at typographic
				// quotes. For example, a"b$c becomes a`"b`$c.
				if (c == '`' || c == '"' || c == '$' || c == '\u201C' || c == '\u201D' || c == '\u201E') {
					escaped.Append('`');
				}
				escaped.Append(c);
			}
			return escaped.ToString();
		}

		/// <summary>
		/// True if action enabled to add a UI component
		/// </summary>
		public override bool HasUIComponent => false;
	}
}
