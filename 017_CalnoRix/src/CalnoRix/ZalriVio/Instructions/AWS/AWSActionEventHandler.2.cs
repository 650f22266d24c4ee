/*
 * Handlers that turn a user's choice on AWS computer records into start, stop, reboot or
 * screenshot actions. When records are selected, OnActionInvokedOnSelectedRecords calls
 * GetUserValidation, which looks up the AWS connection of the first record, asks once for
 * credentials and keeps the reply in _keyChainItem before the base handler runs. For each created
 * action, a derived OnActionCreated first calls GetActionProperties to fill the target agent,
 * region, service URL, instance id, title and encrypted keys, then sets Command. Stop and reboot
 * also register the machine for disconnect when the action is created, and on completion either
 * disconnect it or drop that registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Instructions.VMPowerManagement;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Security;

namespace CalnoRix.ZalriVio.Instructions.AWS
{
	/// <summary>
	/// Shared base for the four instance handlers; the subclasses differ only in the Command value,
	/// the title and the disconnect handling.
	/// </summary>
	public class AWSActionEventHandler : EngineActionEventHandler
	{
		private static readonly ILog Log;

		/// <summary>
		/// Values written into the action's Command property; they are assigned once in the static
		/// constructor.
		/// </summary>
		protected static readonly string StartCommand;
		protected static readonly string StopCommand;
		protected static readonly string RebootCommand;
		protected static readonly string GetScreenshotCommand;

		/// <summary>
		/// Each handler instance has its own encryptor, and every path that writes the Secret
		/// property passes the plain password through it first.
		/// </summary>
		private readonly AESStringEncryptor PasswordEncryptor;

		/// Constructor
		public AWSActionEventHandler()
			: base()
		{
			PasswordEncryptor = new AESStringEncryptor();
		}

		static AWSActionEventHandler()
		{
			Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
			StartCommand = "Start";
			StopCommand = "Stop";
			RebootCommand = "Reboot";
			GetScreenshotCommand = "Screenshot";
		}

		/// <summary>
		/// Builds the bag from the AWS properties first, then adds the base properties; any
		/// property that fails to be created leaves a partly filled bag, which is still returned.
		/// </summary>
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag res = new ActionPropertyBag();

			try
			{
				var prop = new ActionProperty("Access", ActionPropertyType.String, false, "The access Key to run with.");
				res.AddOrEdit(prop);

				prop = new ActionProperty("Secret", ActionPropertyType.String, false, "The secret Key to run with.");
				res.AddOrEdit(prop);

				prop = new ActionProperty("RegionDisplayName", ActionPropertyType.String, false, "The region to run the command with.");
				res.AddOrEdit(prop);

				prop = new ActionProperty("ServiceUrl", ActionPropertyType.String, false, "The serviceUrl to run the command with.");
				res.AddOrEdit(prop);
				
				prop = new ActionProperty("Command", ActionPropertyType.String, true, "The command to run.");
				res.AddOrEdit(prop);

				prop = new ActionProperty("InstanceId", ActionPropertyType.String, true, "The instanceId");
				res.AddOrEdit(prop);

				prop = new ActionProperty("title", ActionPropertyType.String, true, "The title of the form");
				res.AddOrEdit(prop);

				var baseList = base.CreateDefaultActionPropertyBag();

				// A base property is skipped when the bag already has its lowercased name, so on a
				// name clash the AWS definition is the one kept.
				foreach (ActionProperty prop2 in baseList.Values)
				{
					if (!res.ContainsKey(prop2.Name.ToLower()))
						res.AddOrEdit(prop2);
				}
			}
			catch (Exception ex)
			{
				// Errors are logged rather than rethrown, so callers always get a bag back.
				Log.Error("Unexpected error occurred during create propety bag for AWS" + "/r/nError: " + ex.Message);
			}

			return res;
		}

		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			// If the selection is not an ICollection<paRecord>, or is empty, the method returns
			// before the base handler, so nothing further happens for this invocation.
			ICollection<paRecord> selectedRecords = e.SelectedRecords as ICollection<paRecord>;
			if (selectedRecords == null || selectedRecords.Count <= 0)
			{
				return;
			}

			paRecord record = selectedRecords.First();
			if (record == null)
			{
				return;
			}

			// Validation runs before the base handler; when the user cancels the prompt it throws,
			// and the base handler is never reached.
			GetUserValidation(e, record);
			base.OnActionInvokedOnSelectedRecords(e);
		}

		/// <summary>
		/// Asks for credentials once for the whole selection, using only the given record to find
		/// the AWS connection and its configured run-as user.
		/// </summary>
		protected virtual bool GetUserValidation(ActionInvokedOnSelectedRecordsEventArgs e, paRecord record)
		{
			string message = string.Empty;
			string caption = string.Empty;
			// One selected record gets singular wording and any larger count gets plural wording;
			// the caption is the same for both.
			if (e.SelectedRecords.Cast<object>().Count() == 1)
			{
				switch (e.Operation.InstructionId)
				{
					case "8E9F7E94-9E98-4F87-9EE9-09D0E74F08C7":
						message = "Are you sure you want to start this instance?";
						caption = "Start Instance";
						break;
					case "4FF101CF-3381-4BB1-8AF7-3D2B115939E8":
						message = "Are you sure you want to stop this instance?";
						caption = "Stop Instance";
						break;
					case "BB1F6668-1201-4C78-9F32-24AC6B73AE3E":
						message = "Are you sure you want to Reboot this instance?";
						caption = "Reboot Instance";
						break;
					case "F0BBB727-C36F-4947-BBC7-869E0E6BB45A":
						message = "Are you sure you want to get a screenshot from this instance?";
						caption = "Get Instance Screenshot";
						break;
					// An instruction id not listed here gets no prompt; the operation is removed
					// from the progress bar and false is returned.
					default:
						e.Operation.DismissFromActionProgressBar = true;
						return false;
				}
			}
			else
			{
				switch (e.Operation.InstructionId)
				{
					case "8E9F7E94-9E98-4F87-9EE9-09D0E74F08C7":
						message = "Are you sure you want to start these instances?";
						caption = "Start Instance";
						break;
					case "4FF101CF-3381-4BB1-8AF7-3D2B115939E8":
						message = "Are you sure you want to stop these instances?";
						caption = "Stop Instance";
						break;
					case "BB1F6668-1201-4C78-9F32-24AC6B73AE3E":
						message = "Are you sure you want to Reboot these instances?";
						caption = "Reboot Instance";
						break;
					case "F0BBB727-C36F-4947-BBC7-869E0E6BB45A":
						message = "Are you sure you want to get a screenshot from these instances?";
						caption = "Get Instance Screenshot";
						break;
					default:
						e.Operation.DismissFromActionProgressBar = true;
						return false;
				}
			}

			// Takes the first record associated under "AwsComputer" and asks it for its
			// connection; if there is no such record or no AWS connection, no prompt is shown and
			// the method still returns true.
			var connRecord = recordsDB.AssociationManager.FindAssoicatedRecords(record, "AwsComputer").Cast<paAwsComputerResourceRecord>().FirstOrDefault()?.GetConnectionRecord() as paAwsConnection;
			if (connRecord is paAwsConnection awsConn)
			{
				// The prompt is prefilled with the run-as user id from the connection's AWS
				// configuration.
				var keyChainItem = e.PromptForCreds(caption, message, awsConn.AwsConfiguration.RunActionUserID, true);


				// A null reply means the user closed the prompt, so the event is marked cancelled
				// with a reason and the throw stops the whole invocation.
				if (keyChainItem == null)
				{
					e.Cancel = true;
					e.CancleReason = "User aborted";
					throw new ActionAbortedException("Operation aborted");
				}
				// The chosen key-chain item is kept in the inherited _keyChainItem field for the
				// rest of the operation.
				_keyChainItem = keyChainItem;
			}

			return true;

		}

		/// <summary>
		/// Runs after a subclass has called GetActionProperties; when the event's credentials carry
		/// a user name or a password, these values replace the Access and Secret written earlier.
		/// </summary>
		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			if (e.UserCreds != null)
			{
				if(!string.IsNullOrEmpty(e.UserCreds.UserName) || e.UserCreds.HasPassword())
				{
					e.Action.SetProperty("Access", e.UserCreds.UserName);
					e.Action.SetProperty("Secret", PasswordEncryptor.Encrypt(e.UserCreds.GetPlainPassword()));
				}
			}
			base.OnActionCreated(e);
		}

		public override ISignatureBuilder CreateSignatureBuilder() =>
			new SignatureBuilder()
			.WithCreds("creds");

		/// <summary>
		/// Unlike OnActionCreated, this writes the keys only when the credentials have a password;
		/// a user name alone is ignored.
		/// </summary>
		public override void WriteInputParam(UserInputEventArgs e)
		{
			if (e.Credentials != null && e.Credentials.HasPassword())
			{
				e.Config.SetProperty("Access", e.Credentials.UserName);
				e.Config.SetProperty("Secret", PasswordEncryptor.Encrypt(e.Credentials.GetPlainPassword()));
			}
		}

		/// <summary>
		/// A record that is not a paRecord cancels the action instead of registering it for
		/// disconnect.
		/// </summary>
		protected void AddMachinesForDisconnect(ActionCreatedEventArgs e)
		{
			var record = e.Record as paRecord;
			if (record == null)
			{
				e.Cancel = true;
				return;
			}

			VMPowerManager.AddMachineForDisconnect(e, record, recordsDB);
		}

		/// <summary>
		/// Returns false, writing nothing, when the record is not an AWS computer record or has no
		/// AWS connection; the subclasses then return without setting Command or calling the base
		/// handler.
		/// </summary>
		protected virtual bool GetActionProperties(ActionCreatedEventArgs e)
		{
			paAwsComputerResourceRecord machineRecord = e.Record as paAwsComputerResourceRecord;
			if (machineRecord == null)
			{
				return false;
			}
			var awsInstanceIdProp = machineRecord.Properties["AwsInstanceId"];
			paAwsConnection connectionRecord = machineRecord.GetConnectionRecord() as paAwsConnection;
			if (connectionRecord == null)
			{
				return false;
			}
			var diagId = connectionRecord.GetDataCollectorId();
			// The connection's data collector id, as text, becomes the agent that runs the action.
			e.Action.sTargetAgent = diagId.ToString();
			VMConnectionSettings connectionSettings = connectionRecord.CreateConnectionSpec();
			var regionDisplayName = connectionSettings.RegionDisplayName;
			var serviceUrl = connectionSettings.Url;

			var windowsUser = e.UserCreds;
			// Falls back to the primary key chain, using the connection's stored user as the item
			// id, when the event has no credentials or they have no password.
			if (windowsUser == null || !windowsUser.HasPassword())
			{
				var credentialsId = connectionSettings.User;
				windowsUser = CalnoRix.Core.CalnoRix.Crypto.KeyChain.KeyChainFactory.PrimaryChain.FindKeyChainItem(credentialsId)?.Creds;
			}

			// If neither source yields a password, Access and Secret are left unset here.
			if(windowsUser != null && windowsUser.HasPassword())
			{
				e.Action.SetProperty("Access", windowsUser.UserName);
				e.Action.SetProperty("Secret", PasswordEncryptor.Encrypt(windowsUser.GetPlainPassword()));
			}

			e.Action.SetProperty("RegionDisplayName", regionDisplayName);
			e.Action.SetProperty("ServiceUrl", serviceUrl);
			e.Action.SetProperty("InstanceId", awsInstanceIdProp.Value);
			// For an instance id of i-0abc the title becomes "Instance i-0abc".
			string title = string.Format("Instance {0}", awsInstanceIdProp.Value);
			e.Action.SetProperty("title", title);

			return true;
		}

		/// <summary>
		/// This is an indication for whether or not ZalriVio should open UI for this record.
		/// This is the suggested way for deactivating/activating an action
		/// </summary>
		public override bool HasUIComponent => false;

		/// <summary>
		/// The disconnect happens only when the action is Done with Success; any other outcome
		/// removes the action from the power manager's list instead.
		/// </summary>
		protected void DisconnectMachines(paAction oAction)
		{
			if (oAction.eExecutionStatus == eActionState.Done && oAction.eResult == eActionResult.Success)
			{
				VMPowerManager.DisconnectMachines(oAction, recordsDB);
			}
			else
			{
				VMPowerManager.RemoveAction(oAction);
			}
		}
	}

	/// <summary>
	/// Sets the Start command; it does not register the machine for disconnect.
	/// </summary>
	public class StartInstanceEventHandler : AWSActionEventHandler
	{
		public StartInstanceEventHandler()
		{
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			if (!GetActionProperties(e))
			{
				return;
			}

			e.Action.SetProperty("Command", StartCommand);
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId)
		{
			return "Start Instance";
		}
	}

	public class StopInstanceEventHandler : AWSActionEventHandler
	{
		public StopInstanceEventHandler()
		{
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			if (!GetActionProperties(e))
			{
				return;
			}

			e.Action.SetProperty("Command", StopCommand);
			// The machine is registered for disconnect before the base handler runs, so that
			// DisconnectMachines in OnActionDone can act on it.
			AddMachinesForDisconnect(e);
			base.OnActionCreated(e);
		}

		/// <summary>
		/// Disconnect handling runs before the base completion handling.
		/// </summary>
		public override void OnActionDone(paAction oAction)
		{
			DisconnectMachines(oAction);
			base.OnActionDone(oAction);
		}

		public override string GetActionTitle(string instructionId)
		{
			return "Stop Instance";
		}
	}

	/// <summary>
	/// Follows the same disconnect steps as the stop handler, with the Reboot command.
	/// </summary>
	public class RebootInstanceEventHandler : AWSActionEventHandler
	{
		public RebootInstanceEventHandler()
		{
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			if (!GetActionProperties(e))
			{
				return;
			}

			e.Action.SetProperty("Command", RebootCommand);
			AddMachinesForDisconnect(e);
			base.OnActionCreated(e);
		}

		public override void OnActionDone(paAction oAction)
		{
			DisconnectMachines(oAction);
			base.OnActionDone(oAction);
		}

		public override string GetActionTitle(string instructionId)
		{
			return "Reboot Instance";
		}
	}

	/// <summary>
	/// Sets the screenshot command; it does not register the machine for disconnect.
	/// </summary>
	public class GetScreenshotInstanceEventHandler : AWSActionEventHandler
	{
		public GetScreenshotInstanceEventHandler()
		{
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			if (!GetActionProperties(e))
			{
				return;
			}

			e.Action.SetProperty("Command", GetScreenshotCommand);
			base.OnActionCreated(e);
		}

		public override string GetActionTitle(string instructionId)
		{
			return "Get Instance Screenshot";
		}
	}
}
