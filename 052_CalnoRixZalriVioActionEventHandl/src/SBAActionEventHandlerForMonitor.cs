/*
 * Plugs script-based actions into the action pipeline as an ActionEventHandler. It declares the
 * property bag the action carries, limits draft script versions to one record, and decides whether
 * a properties prompt is needed. When an action is created or its signature inputs are written, it
 * copies script settings, credentials, target agent and a built command-line string into that bag.
 * Argument values come from user input, from properties of the selected or related records, or
 * from shared keychain credentials; related records are read locally, through the graph connector
 * or by forwarding to other monitors. Nearly every entry point first resolves the SBAVersion
 * through GetSBAVersionFromInstructionid, which also rebuilds a missing execution descriptor.
 * After a run, WriteOutputParam maps output properties to a result object, and OnActionDone raises
 * stdErr as an exception when the output dialog is suppressed.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using global::ZalriVio.Common.Enums;
using global::ZalriVio.ClusterMonitor;
using global::ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using Microsoft.Win32;
using CalnoRix;
using CalnoRix.Collections;
using CalnoRix.ComponentModel;
using CalnoRix.Configuration.Signing;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.GraphConnector;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Graph;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using CalnoRix.ZalriVio.Client.Records.Service;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.SBA;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Security;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using SBAExecutionContext = CalnoRix.ZalriVio.Store.Domain.SBAExecutionContext;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.Security;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using libCalnoRix.Host;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Reporting;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.DB;

namespace CalnoRix.ZalriVio.ActionEventHandlerExtention
{
	/// <summary>
	///  Represents a script based action event handler.
	/// </summary>
	public class SBAActionEventHandlerForMonitor : ActionEventHandler
	{
		#region Fields
		/// <summary>
		/// Logger named after this class; used for relation lookup failures, unresolved argument
		/// properties and the VDA/DDC target choice.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Static, so every handler instance shares it; it stays null until CreateRelationProvider
		/// fetches it from the console engine on the first related-record lookup, and is reused
		/// after that.
		/// </summary>
		private static IRelatedEntitiesProvider relationProvider;
		/// <summary>
		/// Characters that CleanSensitiveCharacters turns into spaces in argument values whenever
		/// the script type is not CMD; protected, so a subclass can change the set.
		/// </summary>
		protected HashSet<char> sentiviveCharacters = new char[]{'&', '|', '>', '<', ';'}.ToHashSet();
		#endregion

		/// <summary>
		///  Creates the default action property bag for the action
		/// </summary>
		/// <returns>A default action property bag, containing the script action properties.</returns> 
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			// Starts from the base handler's bag so its properties are kept; each AddOrEdit below
			// adds a script property, or replaces a base one with the same name.
			var defaultPropertyBag = base.CreateDefaultActionPropertyBag();

			ActionProperty property = null;

			//credentials
			property = new ActionProperty("useAltCredentials", ActionPropertyType.String, true, "If value is true, alternative credential need to be supplied.");
			// The credential properties are filled later, either by WriteExecutionProperties from
			// a keychain item or by WriteInputParam from credentials passed with the signature
			// input.
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("networkCredentialsOnly", ActionPropertyType.String, true, "If value is true, supplied credentials are used for remote access only.");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("altUser", ActionPropertyType.String, true, "Alternative credential user name.");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("altDomain", ActionPropertyType.String, true, "Alternative credential user domain.");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("altPassword", ActionPropertyType.String, true, "Alternative credential user password.");
			defaultPropertyBag.AddOrEdit(property);

			//script properties
			property = new ActionProperty("scriptBody", ActionPropertyType.String, true, "Action Script");
			// scriptBody, scriptType, UseSdk, timeoutPolicy and concurrentMode are copied from the
			// version's execution descriptor by WriteExecutionProperties.
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("scriptType", ActionPropertyType.String, true, "Which engine to use to run the script (CMD, PowerShell etc.)");
			defaultPropertyBag.AddOrEdit(property);

			// UseSdk for PowerShell apps.
			property = new ActionProperty("UseSdk", ActionPropertyType.String, true, "Which power shell implementation to use to run the script (SDK, PowerShell exe)");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("timeoutPolicy", ActionPropertyType.String, true, "Behavior when execution time exceeds aloted time.");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("concurrentMode", ActionPropertyType.String, true, "Allow multiple instances of the script in the same execution context");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("arguments", ActionPropertyType.String, true, "Command line argument for the script");
			// Holds the whole command line as one space-separated string, built by OnActionCreated
			// or WriteInputParam.
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("interactive", ActionPropertyType.String, true, "Script execution should create a window (for prompting the user)");
			// WriteExecutionProperties always sets this to false, whatever the script defines.
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("exitCode", ActionPropertyType.Output, false, "Exit code of the script");
			// The Output properties below are the values read back by WriteOutputParam and
			// OnActionDone once the script has run.
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("stdOut", ActionPropertyType.Output, false, "Script output");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("stdErr", ActionPropertyType.Output, false, "Script errors");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("failureReason", ActionPropertyType.Output, false, "Failure reason (such as concurrency mode prevented execution etc.)");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("actionControl", ActionPropertyType.Optional, false, "For ongoing execution command control.");
			defaultPropertyBag.AddOrEdit(property);

			// for monitor - no support for tracking so we don't have status
			property = new ActionProperty("executionStatus", ActionPropertyType.Optional, false, "");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("executionStartTime", ActionPropertyType.Optional, false, "");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("executionEndTime", ActionPropertyType.Optional, false, "");
			defaultPropertyBag.AddOrEdit(property);

			// WriteExecutionProperties reads this id to choose credentials;
			// OnBeforeActionPropertiesPrompt presets it to the default shared credential when
			// shared credentials apply.
			property = new ActionProperty("keyChainId", ActionPropertyType.Setup, false, "Credentials item id last used");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			// Read by SetExecutionClient for the OtherComputer context; WriteInputParam copies the
			// agentId signature parameter into it.
			property = new ActionProperty("targetAgentGuid", ActionPropertyType.Setup, false, "The remote machine to run the action on.");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			// OnActionCreated reads this as the saved user-input values, a list of ArgumentSetUp
			// matched by Id against each argument's ArgumentId.
			property = new ActionProperty("argumentSetup", ActionPropertyType.Setup, false, "");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			// Written by OnActionCreated and WriteInputParam with one ArgumentSetUp per argument
			// that passes IsArgumentValueValid.
			property = new ActionProperty("argumentData", ActionPropertyType.Setup, false, "");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);
			// Holds the user, domain and password of each shared-credentials argument; such
			// arguments are never put on the command line.
			property = new ActionProperty("sharedCredentialsArguments", ActionPropertyType.Setup, false, "");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("sbaDebug", ActionPropertyType.Setup, false, "In debug mode. Executed scripts are copied to %programdata% folder.");
			// sbaDebug and sbaLog are only ever set to true, by WriteExecutionProperties, when the
			// matching registry value equals 1.
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("sbaLog", ActionPropertyType.Setup, false, "Maintain activity log file for the script execution process.");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("SelectedRecordCount", ActionPropertyType.Setup, false, "The selected record count.");
			// Filled by OnActionInvokedOnSelectedRecords with the count from
			// GetSelectedRecordsCount.
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("SupressOutputDialog", ActionPropertyType.Setup, false, "Whether to supress the output window.");
			// Copied from the descriptor; the same flag drives the progress-bar settings and the
			// stdErr check in OnActionDone.
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("TriggerId", ActionPropertyType.Setup, false, "TriggerID that started the Automated action");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("AssignedTo", ActionPropertyType.Setup, false, "Entity that the sba is assigned to");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("ExecutionContext", ActionPropertyType.Setup, false, "The execution Context that the sba runs");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("TargetType", ActionPropertyType.Setup, false, "Computer or Monitor that runs the SBA");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("ModifiedBy", ActionPropertyType.Setup, false, "Who modified the SBA last");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("TriggerName", ActionPropertyType.Setup, false, "Trigger name");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("TriggerType", ActionPropertyType.Setup, false, "Trigger Type");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("TriggerSchedulerType", ActionPropertyType.Setup, false, "Trigger Scheduler Type");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("TriggerNameForTitle", ActionPropertyType.Setup, false, "Trigger name");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("ObjectName", ActionPropertyType.Setup, false, "Object name of the runned record");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("TargetName", ActionPropertyType.Setup, false, "The target record name");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("hasCloud", ActionPropertyType.Setup, false, "Object name of the runned record");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("hasSmtp", ActionPropertyType.Setup, false, "The target record name");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("SmtpTo", ActionPropertyType.Setup, false, "Object name of the runned record");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("SmtpCC", ActionPropertyType.Setup, false, "The target record name");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("TemplateId", ActionPropertyType.Setup, false, "Template for sending the email");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("ExecutingComputer", ActionPropertyType.Setup, false, "The name of the machine running the SBA");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("QueueType", ActionPropertyType.Setup, false, "The type of the throttling due to which this job was queued");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("StartObjectName", ActionPropertyType.Setup, false, "The record what start the trigger");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("StartObjectUserName", ActionPropertyType.Setup, false, "The user name for record what start the trigger");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("Creditionals", ActionPropertyType.Setup, false, "The user name for record what start the trigger");
			defaultPropertyBag.AddOrEdit(property);

			property = new ActionProperty("TriggerRelatedParameters", ActionPropertyType.Setup, false, "Trigger related parameters");
			property.IsSetupProperty = true;
			defaultPropertyBag.AddOrEdit(property);

			// The bag carries both the base properties and every script property added above;
			// nothing in it is set to a value here.
			return defaultPropertyBag;
		}

		/// <summary>
		/// Validate that only a single record is selected for draft script
		/// </summary>
		/// <param name="e"></param>
		public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
		{
			// Runs first so that, when no atomic record was chosen, records derived from the
			// selection are added before the draft count below sees them.
			ValidateAtomicRecordsOnExtensions(e);

			// The tag is cast with as, so a tag that is not an SBAVersion, or a version that is
			// not a draft, leaves e.Cancel as it was.
			SBAVersion sbaVersion = (e.InstructionAction.Tag as SBAVersion);
			if (sbaVersion == null || !sbaVersion.IsDraft)
			{
				return;
			}
			// Two or more atomic records cancel validation; for example one selected record that
			// expanded into three child records is cancelled.
			e.Cancel = !ValidateDraftRestrictions(sbaVersion, e.AtomicRecords);
			if (e.Cancel)
			{
				e.CancleReason = "Script Action in draft mode can run on one record only.";
			}
		}

		/// <summary>
		/// Validate that the atomic record is selcted
		/// Add additional record to execute if the sub class is selected.
		/// Example add Application for VMApplication.
		/// </summary>
		/// <param name="e"></param>
		protected void ValidateAtomicRecordsOnExtensions(AtomicRecordValidationEventArgs e)
		{
			if (!IsAtomicRecordsEmpty(e))
			{ //Atomic record selected.
				//Do nothing since we need to continue using the default functionality.
				return;
			}
			//Atomic record not selected
			paRecord selectedRecord = (e.SelectedRecord as paRecord);
			// The atomic entity is stored as a number and cast to eEntityType so it can be mapped
			// to a table name like the selected record's type.
			Instruction instructionAction = e.InstructionAction;

			// Both types become schema table names so they can be compared with a table's
			// BaseClass name.
			string selectedRecordTableName = ZalriVioSchema.EntityTypeToTableName(selectedRecord.EntityType);
			string atomicRecordTableName = ZalriVioSchema.EntityTypeToTableName((eEntityType)e.InstructionAction.AtomicEntity);

			// With no table name for the selected record there is nothing to match, so the atomic
			// set stays empty.
			if (string.IsNullOrEmpty(selectedRecordTableName))
			{
				return;
			}
			ZalriVioTableSchema zalriVioTableSchema;
			// A selected record whose table is an auxiliary class of the atomic table (names
			// compared ignoring case) is added itself as the atomic record.
			if (ZalriVioSchemaFactory.Schema.TryGetTable(selectedRecordTableName, out zalriVioTableSchema))
			{
				if (zalriVioTableSchema.IsAuxClass)
				{
					if (string.Compare(zalriVioTableSchema.BaseClass, atomicRecordTableName, true) == 0)
					{
						((ICollection<paRecord>)e.AtomicRecords).Add(e.SelectedRecord as paRecord);
					}
				}
			}
			// For a sub-class record that can list its children, the children may become the
			// atomic records instead, decided by the first child's table.
			if (zalriVioTableSchema.IsSubClass && selectedRecord is IChildrenProvider)
			{
				ICollection<paRecord> childrens = ((IChildrenProvider)selectedRecord).GetChildrens();
				if (childrens.Count > 0)
				{
					// Only the first child's entity type is checked; when it matches, AddMany adds
					// every child without checking the others' types.
					string selectedRecordFirstChildTableName = ZalriVioSchema.EntityTypeToTableName(childrens.FirstOrDefault().EntityType);
					ZalriVioTableSchema zalriVioTableSchemaForChildren;
					if (ZalriVioSchemaFactory.Schema.TryGetTable(selectedRecordFirstChildTableName, out zalriVioTableSchemaForChildren))
					{
						if (zalriVioTableSchemaForChildren.IsAuxClass)
						{
							if (string.Compare(zalriVioTableSchemaForChildren.BaseClass, atomicRecordTableName, true) == 0)
							{
								((ICollection<paRecord>)e.AtomicRecords).AddMany(childrens);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Check if the atomicRecord object is empty.
		/// </summary>
		/// <param name="e"></param>
		/// <returns>True if it's empty. Otherwise False.</returns>
		protected bool IsAtomicRecordsEmpty(AtomicRecordValidationEventArgs e)
		{
			// Starts as true and flips on the first item; the break means at most one element is
			// enumerated, and it works for any IEnumerable without needing a count.
			bool result = true;
			foreach (object RecordItem in e.AtomicRecords)
			{
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Validates that draft scripts execute on single record
		/// </summary>
		protected bool ValidateDraftRestrictions(SBAVersion version, IEnumerable records)
		{
			// A null or non-draft version has no limit, so the check passes.
			if (version == null || !version.IsDraft)
			{
				return true;
			}
			// Counting stops at the second record: zero or one record returns true, two or more
			// return false, so a large selection is not fully enumerated.
			int recordCount = 0;
			foreach (var record in records)
			{
				++recordCount;
				if (recordCount > 1)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Runs the base handling, then checks the draft limit on the selected records, sets the
		/// progress-bar flags from the output-suppression setting and stores the selection size.
		/// </summary>
		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			base.OnActionInvokedOnSelectedRecords(e);
			// Throws InvalidOperationException from GetSBAVersionFromInstructionid when the script
			// action can no longer be loaded.
			SBAVersion sbaVersion = GetSBAVersionFromInstructionid(((paAction)e.Operation).InstructionId);
			e.Cancel = !ValidateDraftRestrictions(sbaVersion, e.SelectedRecords);
			if (e.Cancel)
			{
				e.CancleReason = "Script Action in draft mode can run on one record only.";
			}

			//Based on supress output dialog, override the DismissFromActionProgressBar and ShowInProgressOnlyOnError properties accordingly
			e.Operation.DismissFromActionProgressBar = !sbaVersion.SBADescriptor.ExecutionDescriptor.SupressOutputDialog;
			e.Operation.ShowInProgressOnlyOnError = sbaVersion.SBADescriptor.ExecutionDescriptor.SupressOutputDialog;
			// Stored as a property so the count travels with the action.
			e.SetProperty("SelectedRecordCount", this.GetSelectedRecordsCount(e.SelectedRecords));
		}

		/// <summary>
		/// Return the selected records count.
		/// </summary>
		/// <param name="records"></param>
		/// <returns>return the selected records count. In case of error return 0</returns>
		protected int GetSelectedRecordsCount(IEnumerable records)
		{
			// An ICollection gives its count at once; any other sequence is enumerated one time to
			// count it.
			try
			{
				ICollection collection = records as ICollection;
				if (collection != null)
				{
					return collection.Count;
				}

				// Slow path
				int loopsCount = 0;
				foreach (var item in records)
				{
					loopsCount++;
				}
				return loopsCount;
			}
			catch (Exception err)
			{
				// Any exception while counting, including one thrown by the enumerator, results in
				// 0 rather than propagating.
				return 0;
			}
		}

		/// <summary>
		/// Decides whether the properties prompt is needed at all: it is skipped when there is no
		/// target agent to pick, no credentials to ask for and no user-input argument to fill.
		/// </summary>
		public override void OnBeforeActionPropertiesPrompt(BeforeActionPropertiesEventArgs e)
		{
			base.OnBeforeActionPropertiesPrompt(e);
			// Uses the execution descriptor, which GetSBAVersionFromInstructionid rebuilds from
			// the summary row when it has not been loaded.
			SBAExecutionDescriptor executionProperties = GetSBAVersionFromInstructionid(e.e.iInstructionId).SBADescriptor.ExecutionDescriptor;
			//when the script runs on another computer, the executing agent has to be selected
			bool shouldSelectTargetAgent = executionProperties.eExecutionContext == SBAExecutionContext.OtherComputer;
			//credentials are prompted when required, unless they are shared or delegated
			bool shouldPromptCredentials = executionProperties.RequiresCredentials && !this.ShouldUseSharedCredentials(executionProperties) ? !this.ShouldDelegateCredentials(executionProperties) : false;
			//shared credentials are preselected
			if (this.ShouldUseSharedCredentials(executionProperties))
			{
				// Preselects the default shared credential so WriteExecutionProperties finds it
				// under keyChainId instead of using its own fallback.
				e.e.oActionConfig.SetProperty("keyChainId", executionProperties.DefaultSharedCredGuid);
			}
			//user input arguments have to be filled in
			bool hasAnyUserInputArgument = false;

			// A null or empty Arguments map means no user input; otherwise the loop stops at the
			// first UserInput argument.
			if (executionProperties.Arguments != null && executionProperties.Arguments.Count > 0)
			{
				foreach (SBAArgumentDescriptor argumentDescriptor in executionProperties.Arguments.Values)
				{
					if (argumentDescriptor.eArgumentType == ScriptArgumentType.UserInput)
					{
						hasAnyUserInputArgument = true;
						break;
					}
				}
			}
			
			// For example, a script run in the Monitor context with shared credentials and only
			// record-property arguments meets none of the three conditions, so the prompt is
			// cancelled.
			if (!shouldSelectTargetAgent && !shouldPromptCredentials && !hasAnyUserInputArgument)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Credentials are delegated only for the two saved-credential types and only in the
		/// Monitor context; any other type or context returns false.
		/// </summary>
		private bool ShouldDelegateCredentials(SBAExecutionDescriptor executionProperties)
		{
			if (executionProperties.eAlternativeCredentialsType == AlternativeCredentialsType.SavedNetworkCredentialsRequired || executionProperties.eAlternativeCredentialsType == AlternativeCredentialsType.SavedCredentialsRequired)
			{
				return executionProperties.eExecutionContext == SBAExecutionContext.Monitor;
			}

			return false;
		}

		private bool ShouldUseSharedCredentials(SBAExecutionDescriptor executionProperties)
		{
			// True only when policy allows shared credentials, the credential type accepts them
			// and the default id resolves in the shared keychain; the keychain lookup is made even
			// when policy disallows it.
			bool useSharedCredentials = SecurityPolicyFactory.Instance.IsAllowUseSharedCred();
			KeyChainItem sharedChainItem = KeyChainFactory.SharedChain.GetItem(executionProperties.DefaultSharedCredGuid);
			return useSharedCredentials && ShouldUseSharedCredentialsBasedOnRequirements(executionProperties) && sharedChainItem != null;
		}

		/// <summary>
		/// Environment and shared credential types are the only two that accept a shared
		/// credential.
		/// </summary>
		private static bool ShouldUseSharedCredentialsBasedOnRequirements(SBAExecutionDescriptor executionProperties)
		{
			if (executionProperties.eAlternativeCredentialsType == AlternativeCredentialsType.EnvironmentCredentialsRequired)
				return true;

			return executionProperties.eAlternativeCredentialsType == AlternativeCredentialsType.SharedCredentialsRequired;
		}

		/// <summary>
		/// Returns the argument value from the selected record based on the argument type
		/// </summary>
		/// <param name="record"></param>
		/// <param name="a"></param>
		/// <returns></returns>
		public static string GetSBARecordPropertyArgumentValue(paRecord record, SBAArgumentDescriptor a)
		{
			// Reads the argument's named property from the record and returns it as a string; a
			// missing property throws with its name in the message.
			RecordProperty rp = null;
			record.Properties.TryGetValue(a.Name, out rp);
			if (rp is null)
			{
				throw new Exception($"Action failed to create. Failed to find record property. Property name: {a.Name}");
			}
			// GetDBObject gives the stored value, which is translated or converted to text below.
			object value = rp.GetDBObject();
			if (record is paServiceRecord)
			{
				// for service we must translate the state code to real state string
				if (a.Name == "State")
				{
					// For service records the State value is a numeric code: it is converted to
					// int, cast to SERVICE_STATUS_PROCESS and replaced by its Description text.
					value = ParseServiceStatus(value.ToString());
				}
			}
			// A DB null becomes an empty string, which lets IsArgumentValueValid apply the
			// argument's empty behavior later.
			if (value == DBNull.Value)
			{
				value = string.Empty;
			}
			return Convert.ToString(value);
		}

		private static string ParseServiceStatus(string dbValue)
		{
			// Convert.ToInt32 throws FormatException when the stored text is not a number.
			return ((SERVICE_STATUS_PROCESS)Convert.ToInt32(dbValue)).Description();
		}

		/// <summary>
		/// Called before signature prompt is shown
		/// </summary>
		/// <param name="e"></param>
		public override void WriteInputParam(UserInputEventArgs e)
		{
			// Path taken when inputs arrive through the signature: credentials and parameters
			// supplied by the caller are written straight into the config instead of being looked
			// up.
			SBAVersion sbaVersion = GetSBAVersionFromInstructionid(e.Config.InstractionId);

			// writeCreds is false because the credentials are taken from e.Credentials just below;
			// isMonitor is passed as true.
			WriteExecutionProperties(e.Config.PropertyBag, sbaVersion, true, false);

			SBAExecutionDescriptor actionExecutionProperties = sbaVersion.SBADescriptor.ExecutionDescriptor;
			// When credentials are required, a null e.Credentials fails with ArgumentException;
			// otherwise user, domain and password are copied from it and useAltCredentials is set.
			if (actionExecutionProperties.RequiresCredentials)
			{
				if (e.Credentials == null)
				{
					throw new ArgumentException("Missing required credentials");
				}
				IsxCredential isxCredential = e.Credentials;
				e.Config.SetProperty("useAltCredentials", true);
				e.Config.SetProperty("altUser", isxCredential.UserName);
				e.Config.SetProperty("altDomain", isxCredential.UserDomain);
				e.Config.SetProperty("altPassword", PasswordString.Create(isxCredential.GetSecurePassword()));
			}
			// The target agent comes from a non-blank agentId parameter, or else from the
			// descriptor's default computer, which yields null when there is no default.
			if (actionExecutionProperties.eExecutionContext == SBAExecutionContext.OtherComputer)
			{
				object agentId;

				if (e.Parameters.ContainsKey("agentId") && !string.IsNullOrWhiteSpace(Convert.ToString(e.Parameters["agentId"])))
				{
					agentId = e.Parameters["agentId"];
				}
				else
				{
					agentId = actionExecutionProperties.DefaultComputerParams?.ComputerGuid;
				}

				e.CopyParam("agentId", "targetAgentGuid", agentId);
			}

			// Values keyed by ArgumentNumber; the keys later fix the order on the command line,
			// and a second write for the same number replaces the first.
			var runActionEnvironmentArguments = new Dictionary<int, string>();
			List<SBAArgumentDescriptor> actionArguments = sbaVersion.SBADescriptor.ExecutionDescriptor.GetArguments();
			// User-input values are read under the signature key arg_N, falling back to the
			// descriptor's default, and quoted without forcing.
			actionArguments.Where(cf => cf.eArgumentType == ScriptArgumentType.UserInput).ToList().ForEach(cf =>
			{
				runActionEnvironmentArguments[cf.ArgumentNumber] = SBAActionEventHandlerForMonitor.AddDoubleQuoteIfNeeded($"{e.Parameters.GetValueOrDefault(SBASignatureBuilder.GetSignatureKey(cf), cf.DefaultValue)}", false);
			});

			// Cast with as, so a record that is not a paRecord becomes null here.
			var relevantRecord = e.Record as paRecord;
			// For Related Entities on Monitor, Avoid calling local Db and implement on service host
			foreach (var group in actionArguments.Where(cf => cf.eArgumentType == ScriptArgumentType.RecordProperty).ToList().GroupBy(cf => cf.EntityType))
			{
				// Record-property arguments are grouped by entity type so each related table is
				// read once; the record is read locally when the type is Nil, equals the record's
				// own type, or is a member table of an association record.
				GetRelativeRecordType(relevantRecord, (eEntityType)group.Key, out string targetTableName, out bool useLocalDatabase);
				if (useLocalDatabase)
				{
					// Local case: each value comes from the record's own properties and is always
					// quoted when it contains a space.
					foreach (var argument in group)
					{
						runActionEnvironmentArguments[argument.ArgumentNumber] = AddDoubleQuoteIfNeeded(GetSBARecordPropertyArgumentValue(relevantRecord, argument), true);
					}
					continue;
				}

				// Remote case: one graph query fetches all property names of the group from the
				// first related row; no row ends the call with ArgumentException naming both
				// tables.
				ZalriVioRecordData propertiesData = GetRelatedEntitiesProperties(relevantRecord, targetTableName, group.Select(x => x.Name).ToArray());
				if (propertiesData == null)
				{
					throw new ArgumentException("Failed to read related entity property. Source table " + relevantRecord.EntityName + ", target " + targetTableName);
				}

				foreach (var argument in group)
				{
					// A property missing from the row yields null, which Convert.ToString turns
					// into an empty string.
					runActionEnvironmentArguments[argument.ArgumentNumber] = AddDoubleQuoteIfNeeded(Convert.ToString(propertiesData.GetPropertyValueOrDefault(argument.Name, null)), true);
				}
			}
			// Non-CMD scripts get the listed characters replaced by spaces in every value, but
			// only in the joined string; argumentData below keeps the values as collected.
			bool shouldCleanSensitiveCharacters = actionExecutionProperties.ScriptType != (int)eScriptType.CMD;
			// Values are joined with single spaces in ascending argument number: for example
			// argument 2 = b and argument 1 = the quoted text "a x" give "a x" b.
			string arguments = string.Join(" ", runActionEnvironmentArguments.OrderBy(argumentPair => argumentPair.Key).Select(argumentPair => shouldCleanSensitiveCharacters ? CleanSensitiveCharacters(argumentPair.Value) : argumentPair.Value));
			e.Config.SetProperty("arguments", arguments);
			// Passes both maps; CreateArgumentSetupWithManualInput may throw for an empty record
			// property whose EmptyBehavior is 2.
			e.Config.SetProperty("argumentData", CreateArgumentSetupWithManualInput(runActionEnvironmentArguments, actionArguments));
			// Each shared-credentials argument goes through GetKeyChain; ToList makes those
			// lookups, and any missing-credential exception, happen before the property is set.
			var sharedCredsArguments = actionArguments.Where(cf => cf.eArgumentType == ScriptArgumentType.SharedCredentials).Select(GetSharedCredentialsArgumentSetup);
			e.Config.SetProperty("sharedCredentialsArguments", sharedCredsArguments.ToList());
		}
		/// <summary>
		/// Gets the secure creds stored in the keychain.
		/// </summary>
		/// <param name="argument"></param>
		/// <returns></returns>
		/// <exception cref="InvalidOperationException"></exception>
		private static KeyChainItem GetKeyChain(SBAArgumentDescriptor argument)
		{
			// friendlyName maybe empty - fallback is order in script action, also for error diagnostics
			string friendlyName = string.IsNullOrEmpty(argument.ArgumentName) ? argument.ArgumentNumber.ToString() : argument.ArgumentName;

			// A missing credentials id, a missing item or credentials, and a missing password each
			// throw InvalidOperationException with its own message.
			if (string.IsNullOrEmpty(argument.SharedCredentialsId))
			{
				throw new InvalidOperationException($"Credentials id for SBA argument '{friendlyName}' is missing");
			}

			// Searches both the shared and the primary keychain for the id.
			KeyChainItem item = KeyChainFactory.Instance.FindKeyChainItemInShareAndPrimaryByKey(argument.SharedCredentialsId);
			if (item?.Creds == null)
			{
				throw new InvalidOperationException($"Credentials '{argument.SharedCredentialsId}' for SBA argument '{friendlyName}' are missing");
			}
			if (!item.HasPassword)
			{
				throw new InvalidOperationException($"Password for credentials '{item.FriendlyName}' for SBA argument '{friendlyName}' is missing");
			}

			return item;
		}

		/// <summary>
		/// Replaces each listed character by a space one for one, so the length does not change;
		/// for example a;b|c becomes a b c.
		/// </summary>
		protected string CleanSensitiveCharacters(string arguments)
		{
			// Null, empty or whitespace-only input is returned as it is.
			if (string.IsNullOrWhiteSpace(arguments))
			{
				return arguments;
			}

			var segments = new char[arguments.Length];
			for (int i = 0; i < arguments.Length; i++)
			{
				segments[i] = this.sentiviveCharacters.Contains(arguments[i]) ? ' ' : arguments[i];
			}

			return new string(segments);
		}

		/// <summary>
		/// Builds one setup per descriptor of any type, filling Value when a collected value exists
		/// under its number.
		/// </summary>
		private List<ArgumentSetUp> CreateArgumentSetupWithManualInput(Dictionary<int, string> runActionArguments, List<SBAArgumentDescriptor> actionArguments)
		{
			List<ArgumentSetUp> argumentsSetUp = new List<ArgumentSetUp>();

			foreach (SBAArgumentDescriptor sBAArgumentDescriptor in actionArguments)
			{
				var argumentSetUp = CreateArgumentSetUp(sBAArgumentDescriptor);
				// When nothing was collected for the number, userInputValue stays null, so
				// IsArgumentValueValid sees an empty value.
				if (runActionArguments.TryGetValue(sBAArgumentDescriptor.ArgumentNumber, out string userInputValue))
				{
					argumentSetUp.Value = userInputValue;
				}
				// An empty record-property value with EmptyBehavior 1 drops the setup; with
				// EmptyBehavior 2 the call throws.
				if (IsArgumentValueValid(userInputValue, sBAArgumentDescriptor))
				{
					argumentsSetUp.Add(argumentSetUp);
				}
			}
			return argumentsSetUp;
		}

		private static ZalriVioRecordData GetRelatedEntitiesProperties(paRecord recordEntity, string targetTableName, string[] targetProperties)
		{

			// Uses the graph connector of the local cluster node, reached through the cluster
			// controller service.
			IGraphConnectorService graphConncetorService = ((ClusterNode)ServiceDirector.GetService<IClusterController>().Cluster.LocalNode).GetGraphConnector().Proxy;
			// The relation query starts from the record, identified by its ID and entity name,
			// asks only for the listed fields in the target table, with Direction set to 1.
			RelationQueryRequest request = new RelationQueryRequest {
				Subject = new EntityInstanceId {  Id = recordEntity.ID, TableName =   recordEntity.EntityName  },
				TargetTable = targetTableName,
				Fields = targetProperties,
				Direction = 1
			};

			//throws
			List<ZalriVioRecordData> data = graphConncetorService.QueryRelations(request).Data;

			// Null data returns null; an empty list also returns null through FirstOrDefault, so
			// the caller treats both as not found.
			if (data == null)
			{
				return null;
			}

			return data.FirstOrDefault();
		}

		/// <summary>
		/// Gives the target's table name and whether the record itself holds the wanted properties.
		/// </summary>
		private static void GetRelativeRecordType(paRecord recordEntity, eEntityType targetEntityType, out string targetTableName, out bool shouldUseLocalDatabase)
		{
			string tableName = ZalriVioSchema.EntityTypeToTableName(targetEntityType);
			targetTableName = tableName;
			shouldUseLocalDatabase = true;
			// Local stays true for Nil; it turns false only when the target type differs from the
			// record's type and the record is not an association whose members include the target
			// table.
			if (targetEntityType != eEntityType.Nil)
			{
				if (targetEntityType != recordEntity.EntityType && !(recordEntity is AssociationRecord && ((AssociationRecord)recordEntity).AssociationDescriptor.Memebers.Any(member => member.Table == tableName)))
				{
					shouldUseLocalDatabase = false;
				}
			}
		}

		/// <summary>
		/// Builds the action's arguments when it is created, from saved user input, record
		/// properties and shared credentials, and sets the executing agent.
		/// </summary>
		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			base.OnActionCreated(e);
			// Throws InvalidOperationException when the script action can no longer be loaded.
			SBAVersion sbaVersion = GetSBAVersionFromInstructionid(e.Action.InstructionId);
			//if not launched from UI, then read the defaults from the script config itself.
			if (e.Action.IsFromApiOrPowerShell)
			{
				//Set execution client
				SetExecutionClient(e, sbaVersion);
				// The API and script path only sets the execution client, leaving arguments and
				// execution properties as the caller supplied them.
				return;
			}

			// Saved user-input setups are indexed by Id; if two share an Id the later one wins.
			List<ArgumentSetUp> savedArgumentsSetup = e.Action.PropertyBag.GetPropertyValue("argumentSetup") as List<ArgumentSetUp>;
			Dictionary<string, ArgumentSetUp> savedArguments = new Dictionary<string, ArgumentSetUp>();

			// Fill saved values for argument
			if (savedArgumentsSetup != null)
			{
				foreach (ArgumentSetUp argumentSetup in savedArgumentsSetup)
				{
					savedArguments[argumentSetup.Id] = argumentSetup;
				}
			}

			// writeCreds takes its default of true, so credentials come from the keychain here;
			// InMonitor decides whether delegated credentials are used.
			WriteExecutionProperties(e.Action.PropertyBag, sbaVersion, e.Action.InMonitor);

			// Sets sTargetAgent for the OtherComputer and VDA/DDC contexts before any argument is
			// built.
			SetExecutionClient(e, sbaVersion);

			List<SBAArgumentDescriptor> actionArguments = sbaVersion.SBADescriptor.ExecutionDescriptor.GetArguments();
			StringBuilder argumentsBuilder = new StringBuilder();
			List<ArgumentSetUp> sbaArgumentsData = new List<ArgumentSetUp>();
			var sharedCredsArguments = new List<SharedCredentialsArgumentSetUp>();
			// Decided once from the script type and applied to each user-input value below.
			var shouldCleanSensitiveCharacters = sbaVersion.SBADescriptor.ExecutionDescriptor.ScriptType != (int)eScriptType.CMD;

			// Arguments are handled in the order GetArguments returns, unlike WriteInputParam,
			// which sorts by argument number.
			for (int i = 0; i < actionArguments.Count; i++)
			{
				ArgumentSetUp currentArg;
				string argumentValue = null;

				SBAArgumentDescriptor sBAArgumentDescriptor = actionArguments[i];

				if (sBAArgumentDescriptor.eArgumentType == ScriptArgumentType.UserInput)
				{ //Set manual values

					// A saved value takes priority; without one, the descriptor's non-empty
					// default is used, and with neither the creation fails.
					string defaultValue = string.Empty;
					// Try load saved value for argument
					if (!savedArguments.TryGetValue(sBAArgumentDescriptor.ArgumentId, out currentArg))
					{
						// A fresh setup is created only when no saved value exists; a saved setup
						// is reused and its Value overwritten below.
						currentArg = CreateArgumentSetUp(sBAArgumentDescriptor);

						if (!string.IsNullOrEmpty(sBAArgumentDescriptor.DefaultValue))
						{
							defaultValue = sBAArgumentDescriptor.DefaultValue;
						}
						else
						{
							throw new Exception($"Action failed to create. Missing user input property. Property name: {sBAArgumentDescriptor.Name}");
						}
					}
					else
					{
						// Retrieve custom user input
						defaultValue = currentArg.Value;
					}

					// Set user input
					argumentValue = AddDoubleQuoteIfNeeded(defaultValue, false);
					// Cleaning runs after quoting, so added quotes stay and only the listed
					// characters become spaces.
					argumentValue = shouldCleanSensitiveCharacters ? CleanSensitiveCharacters(argumentValue) : argumentValue;
					// The ?? keeps Value from ever being null when the chosen value is null.
					currentArg.Value = argumentValue ?? string.Empty;
					sbaArgumentsData.Add(currentArg);
				}
				else if (sBAArgumentDescriptor.eArgumentType == ScriptArgumentType.RecordProperty)
				{//Load from record 

					// Returns the selected record, a related record found locally, or null when
					// running in monitor and none is found.
					paRecord relevantRecord = GetRelevantRecord(e.Record as paRecord, sBAArgumentDescriptor.EntityType, e.Action.InMonitor);
					if (relevantRecord != null)
					{ //if the off property is part of the selected item we can read it directly
						argumentValue = GetSBARecordPropertyArgumentValue(relevantRecord, sBAArgumentDescriptor);
					}
					else
					{
						// get the relative record from graph
						CreateRelationProvider();
						RemoteRelation remoteRelation = null;
						try
						{
							// Remote relations in both directions for the argument's entity type;
							// a failure is logged and rethrown with the record id and both entity
							// types.
							remoteRelation = relationProvider.GetRemoteRelatedEntities(e.Record as paRecord, EntityTypeSet.For((eEntityType)sBAArgumentDescriptor.EntityType), RelationTraversalModes.Both);
						}
						catch (Exception ex)
						{
							string msg = "Exception thrown on Record " + ((paRecord)e.Record).ID + " RecordEntity = " +((paRecord)e.Record).EntityType.ToString() + " TargetType = " + ((eEntityType)sBAArgumentDescriptor.EntityType).ToString();
							Log.Error(msg);
							throw new Exception(msg, ex);
						}
						// Each remote monitor is asked to resolve the property for each of its
						// records; every successful answer overwrites argumentValue, so the last
						// success wins, and failed or null answers keep the value already held.
						if (remoteRelation != null && remoteRelation.Nodes2IDs.Count > 0)
						{ // found remote object - pass the values to remoteAgent
							foreach (string monitorID in remoteRelation.Nodes2IDs.Keys)
							{
								foreach (string recId in remoteRelation.Nodes2IDs[monitorID])
								{
									ArgumentResolverArgs requestArgs = ArgumentResolverArgs.CreateArgumentResolverArgs(ActionForwarder.GetLocalMonitorID(),
										recId, remoteRelation.InputEntityType,
										sBAArgumentDescriptor.Name, (eEntityType)sBAArgumentDescriptor.EntityType);
									ArgumentResolverArgs resolved = ActionForwarder.ForwardActionArgument(monitorID, requestArgs);
									if (resolved != null)
									{
										if (resolved.Success > 0)
										{
											argumentValue = resolved.ArgumentValue;
										}
									}
								}
							}
						}
						else
						{
							// With no remote relation, the selected record's own property is
							// tried; a missing property is only logged, leaving the value null for
							// IsArgumentValueValid.
							try
							{
								argumentValue = GetSBARecordPropertyArgumentValue(e.Record as paRecord, sBAArgumentDescriptor);
							}
							catch (Exception ex)
							{
								Log.Warn("Action failed to create. Failed to find record property. Property name: " + sBAArgumentDescriptor.Name, ex);
							}
						}
					}

					// Valid values are force-quoted when they contain a space; a dropped argument
					// is left out of argumentData, but its empty value still reaches the builder
					// below, adding only a space.
					if (IsArgumentValueValid(argumentValue, sBAArgumentDescriptor))
					{ // set retrieved value 
						argumentValue = AddDoubleQuoteIfNeeded(argumentValue);
						currentArg = CreateArgumentSetUp(sBAArgumentDescriptor);
						currentArg.Value = argumentValue ?? string.Empty;
						sbaArgumentsData.Add(currentArg);
					}
				}
				else if (sBAArgumentDescriptor.eArgumentType == ScriptArgumentType.SharedCredentials)
				{
					//when shared credentials in the environment arguments
					//read the secure credentials and pass the definitions instead
					sharedCredsArguments.Add(GetSharedCredentialsArgumentSetup(sBAArgumentDescriptor));
				}
				// Values starting with two quotes whose first quoted part holds a space are
				// rewritten in escaped form; for example the force-quoted text ""x y"" matches.
				if (NeedDoubleQuote(argumentValue))
				{ //Represent Quotes for \" for command line
					argumentValue = this.AddDoubleQuoteInCaseTheValueContainsSpacesAndQuotes(argumentValue);
				}
				//shared credentials are not passed on the command line
				if (sBAArgumentDescriptor.eArgumentType != ScriptArgumentType.SharedCredentials)
				{
					// Every value other than shared credentials is followed by a space, so values
					// a and b give "a b " with a trailing space.
					argumentsBuilder.Append(argumentValue); // append env var value to overall arguments
					argumentsBuilder.Append(" "); //add space in case there are more arguments
				}
			}

			//Set the argument string
			e.Action.SetProperty("arguments", argumentsBuilder.ToString());

			//Sets arguments variables setting up
			e.Action.SetProperty("argumentData", sbaArgumentsData);
			// These are the credential definitions from GetSharedCredentialsArgumentSetup, kept
			// apart from the command line.
			e.Action.SetProperty("sharedCredentialsArguments", sharedCredsArguments);
		}

		private static SharedCredentialsArgumentSetUp GetSharedCredentialsArgumentSetup(SBAArgumentDescriptor sBAArgumentDescriptor)
		{
			// GetKeyChain throws if the id, credentials or password is missing, so the setup is
			// only built for a complete item.
			var sharedCred = GetKeyChain(sBAArgumentDescriptor);
			return new SharedCredentialsArgumentSetUp()
			{
				ParameterName = sBAArgumentDescriptor.ArgumentName,
				ArgumentIndex = sBAArgumentDescriptor.ArgumentNumber,
				Username = sharedCred.UserName,
				Domain = sharedCred.UserDomain,
				Password = PasswordString.Create(sharedCred.Creds.GetSecurePassword())
			};
		}

		/// <summary>
		/// Sets the execution pc client id.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="sbaVersion"></param>
		/// <exception cref="Exception"></exception>
		private static void SetExecutionClient(ActionCreatedEventArgs e, SBAVersion sbaVersion)
		{
			// Only the OtherComputer and VDA/DDC contexts set sTargetAgent; any other context
			// leaves it unchanged.
			SBAExecutionContext executionContext = sbaVersion.SBADescriptor.ExecutionDescriptor.eExecutionContext;
			if (executionContext == SBAExecutionContext.OtherComputer)
			{
				// The agent already stored on the action takes priority; when it is blank, the
				// descriptor's default computer is used.
				string agentId = e.Action.GetProperty("targetAgentGuid")?.ToString();

				if (string.IsNullOrWhiteSpace(agentId))
				{
					if (sbaVersion.SBADescriptor.ExecutionDescriptor.DefaultComputerParams != null)
					{
						agentId = sbaVersion.SBADescriptor.ExecutionDescriptor.DefaultComputerParams.ComputerGuid;
					}
				}

				// With neither source giving an id, creation fails.
				if (string.IsNullOrEmpty(agentId))
				{
					throw new Exception("Target executing agent id is missing.");
				}

				// user selected the agent
				e.Action.sTargetAgent = agentId;
			}
			else if (executionContext == SBAExecutionContext.CitrixVDA || executionContext == SBAExecutionContext.CitrixDDC)
			{
				// we shouldn't get here we force selection. But we should never rely on that...
				string computerName = executionContext == SBAExecutionContext.CitrixVDA ? GetVDAName(e.Record) : GetDDCName(e.Record);
				// The machine named on the record is looked up by name among known computers, and
				// a missing one throws InvalidOperationException.
				cuComputerTreeItem item = ServiceDirector.GetService<IComputersComponent>().TryGetComputerByName(computerName);
				if (item == null)
				{
					throw new InvalidOperationException($"Machine for Citrix execution context {executionContext} is missing: '{computerName}'");
				}
				Log.Debug(
					$"event_name=citrixExecutionContext execution_context={executionContext} machine_name={computerName} machine_guid={item.ObjectGuid}");
				// The computer's object guid becomes the executing agent.
				e.Action.sTargetAgent = item.ObjectGuid;
			}
		}

		/// <summary>
		/// Gets the name of the vda from the record.
		/// </summary>
		/// <param name="record"></param>
		/// <returns></returns>
		/// <exception cref="InvalidOperationException"></exception>
		private static string GetVDAName(object record)
		{
			string vdaName;
			// Only the two registration-failure record types are supported, each storing the VDA
			// name under a different property; any other type throws.
			if (record is RegistrationFailureEventRecord registrationFailureEventRecord)
			{
				vdaName = (string)registrationFailureEventRecord.Properties["VDAName"].Value;
			}
			else if (record is RegistrationFailureIncidentRecord registrationFailureIncidentRecord)
			{
				vdaName = (string)registrationFailureIncidentRecord.Properties["VDAHostname"].Value;
			}
			else
			{
				throw new InvalidOperationException($"Record type '{record.GetType()}' is not supported for Citrix VDA execution context");
			}

			// A null or empty name throws rather than sending the action to no machine.
			if (string.IsNullOrEmpty(vdaName))
			{
				throw new InvalidOperationException("VDA name is missing for Citrix VDA execution context");
			}

			return vdaName;
		}

		/// <summary>
		/// Gets the name of the ddc from the record.
		/// </summary>
		/// <param name="record"></param>
		/// <returns></returns>
		/// <exception cref="InvalidOperationException"></exception>
		private static string GetDDCName(object record)
		{
			string ddcName;
			// Same pattern as GetVDAName, reading the delivery controller name from the property
			// each record type uses.
			if (record is RegistrationFailureEventRecord registrationFailureEventRecord)
			{
				ddcName = (string)registrationFailureEventRecord.Properties["DeliveryController"].Value;
			}
			else if (record is RegistrationFailureIncidentRecord registrationFailureIncidentRecord)
			{
				ddcName = (string)registrationFailureIncidentRecord.Properties["DDCHostname"].Value;
			}
			else
			{
				throw new InvalidOperationException($"Record type '{record.GetType()}' is not supported for Citrix DDC execution context");
			}

			// A null or empty name throws.
			if (string.IsNullOrEmpty(ddcName))
			{
				throw new InvalidOperationException("DDC name is missing for Citrix DDC execution context");
			}

			return ddcName;
		}

		/// <summary>
		/// entityLong is cast to eEntityType; a Nil target or the record's own type keeps the
		/// current record.
		/// </summary>
		public static paRecord GetRelevantRecord(paRecord currRecord, long entityLong, bool isInMonitor)
		{
			eEntityType targetEntityType = (eEntityType)(entityLong);
			paRecord relevantRecord = currRecord;
			if (targetEntityType != eEntityType.Nil)
			{
				if (currRecord != null && targetEntityType != currRecord.EntityType)
				{
					CreateRelationProvider();
					// Looks for related entities downward only; the first one the set enumerates
					// is used.
					HashSet<paRecord> relRecord = relationProvider.GetRelatedEntities(currRecord, EntityTypeSet.For(targetEntityType), RelationTraversalModes.Down);
					if (relRecord != null && relRecord.Count > 0)
					{
						relevantRecord = relRecord.First();
					}
					else
					{
						//if record is not found no need to look in monitor 
						if (isInMonitor) return null;
					}
				}
			}

			// When nothing related is found outside monitor, the current record is returned
			// unchanged.
			return relevantRecord;
		}

		/// <summary>
		/// Checks the argument and returns true it's argument value is valid, otherwise returns false
		/// </summary>
		/// <param name="argumentValue"></param>
		/// <param name="argumentDescriptor"></param>
		/// <returns></returns>
		private bool IsArgumentValueValid(string argumentValue, SBAArgumentDescriptor argumentDescriptor)
		{
			// Only empty record-property values are judged: EmptyBehavior 1 logs and drops the
			// argument, 2 logs and throws ArgumentException, and any other value keeps the empty
			// argument.
			if (string.IsNullOrEmpty(argumentValue))
			{ //argumentValue is Empty value
				if (argumentDescriptor.eArgumentType == ScriptArgumentType.RecordProperty)
				{ // and the argument is property

					if (argumentDescriptor.EmptyBehavior == 1)
					{
						Log.Warn($" Failed to find record property.Argument not passed. Property name: {argumentDescriptor.Name}");
						return false;
					}
					else if (argumentDescriptor.EmptyBehavior == 2)
					{
						Log.Error($"Action failed to create. Failed to find record property. Property name: {argumentDescriptor.Name}");
						throw new ArgumentException($"Action failed to create. Failed to find record property. Property name {argumentDescriptor.Name}");
					}
				}
			}
			// Non-empty values and other argument types always pass.
			return true;
		}

		private string AddDoubleQuoteInCaseTheValueContainsSpacesAndQuotes(string argumentValue)
		{
			// Removes every double quote, not just the outer ones, before wrapping; for example
			// the text ""a b" becomes a b and ends as "\"a b\".
			argumentValue = argumentValue.Trim(new char[] { '"' }).Replace("\"", "");
			argumentValue = argumentValue.Insert(0, "\"\\\""); //    holds -"\"
			argumentValue = argumentValue.Insert(argumentValue.Length, "\\\"");// insert "\"
			return argumentValue;
		}

		/// <summary>
		/// Checks if the value needs to be double quoted because of reserved keywords
		/// </summary>
		/// <param name="argumentValue"></param>
		/// <returns></returns>
		private bool NeedDoubleQuote(string argumentValue)
		{
			//If the string is null,  return false.
			if (string.IsNullOrWhiteSpace(argumentValue))
			{
				// Null, empty or whitespace-only values never need escaping.
				return false;
			}
			//A single double quotes is not a special case   

			if (argumentValue.Length < 2)
			{
				// A one-character value cannot start with two quotes.
				return false;
			}
			//If the input contains double, the quotes is complex (spaces inside will not be quoted in this situation)
			//Check if there are any quotes (not the outer pair), that may have a space inside them 
			//Example: ""ABCD" "
			if (argumentValue.Substring(0, 2) == "\"\"")
			{
				// Finds the next quote from index 2; for ""a b" it is at 5, so the text checked is
				// "a b" and the result is true, while ""ab" c gives "ab" and false.
				int lastDoubleQuotes = argumentValue.IndexOf("\"", 2, StringComparison.Ordinal);
				// IndexOf returns -1 when no closing quote follows, so the value is left alone.
				if (lastDoubleQuotes < 1)
				{
					return false;
				}
				if (argumentValue.Substring(1, lastDoubleQuotes).Contains(" "))
				{
					return true;
				}
			}
			return false;
		}

		private ArgumentSetUp CreateArgumentSetUp(SBAArgumentDescriptor argument)
		{
			// Copies name, number, mask flag and caption from the descriptor; Value is left for
			// the caller to fill.
			return new ArgumentSetUp
			{
				ArgName = argument.ArgumentName,
				ArgNum = argument.ArgumentNumber,
				MaskTypedCharacters = argument.MaskTypedCharacters,
				Caption = argument.Name
			};
		}

		/// <summary>
		/// Wraps a value that contains spaces in double quotes.
		/// </summary>
		/// <param name="value">The argument value</param>
		/// <param name="forceQuotes">When false, a value that already starts or ends with a double quote is only trimmed</param>
		/// <returns></returns>
		private static string AddDoubleQuoteIfNeeded(string value, bool forceQuotes = true)
		{
			// Values without a space come back unchanged, including null and empty.
			if (string.IsNullOrEmpty(value) || !value.Contains(' '))
			{
				return value;
			}
			if (forceQuotes)
			{
				// Forced quoting wraps even a value that is already quoted; for example "a b" with
				// its quotes becomes ""a b"", which NeedDoubleQuote then escapes.
				return "\"" + value + "\"";
			}
			// Only the unforced path trims, and it wraps only when neither end is a quote: ' a b '
			// becomes "a b", while a value starting with a quote is returned trimmed.
			string trimmedValue = value.Trim();
			string firstCharacter = trimmedValue.Substring(0, 1);
			string lastCharacter = trimmedValue.Substring(trimmedValue.Length - 1, 1);
			if (firstCharacter != "\"" && lastCharacter != "\"")
			{
				return "\"" + trimmedValue + "\"";
			}
			return trimmedValue;
		}

		private static void CreateRelationProvider()
		{
			// Fetched once; later calls reuse the stored provider.
			if (relationProvider == null)
			{
				// The service provider from ServiceDirector is cast to paConsoleEngine with as,
				// and the relation provider is taken from it.
				paConsoleEngine engine = ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
				relationProvider = engine.GetProvider<IRelatedEntitiesProvider>();
			}
		}

		/// <summary>
		/// It's a final check from the Monitor.
		/// Checks, if supress output dialog flag has been set, if so, checks if the action ended with error
		/// If yes, throw an exception, so that the action will pop the error as actual output dialog.
		/// </summary>
		/// <param name="oAction"></param>
		public override void OnActionDone(paAction oAction)
		{
			// Throws InvalidOperationException when the script action can no longer be loaded.
			SBAVersion version = GetSBAVersionFromInstructionid(oAction.InstructionId);

			// Without suppression nothing is checked; with it, any non-empty stdErr is thrown as
			// the exception message.
			if (version.SBADescriptor.ExecutionDescriptor.SupressOutputDialog)
			{
				//Check if it has any error, if so, throw exception
				string stdErr = Convert.ToString(oAction.GetProperty("stdErr"));
				if (!string.IsNullOrEmpty(stdErr))
				{
					throw new Exception(stdErr);
				}
			}
		}

		/// <summary>
		/// SBA action is does not have user defined input.
		/// </summary>
		public override bool HasUIComponent
		{
			// Always false, so this handler supplies no UI component of its own.
			get { return false; }
		}
		/// <summary>
		/// Fetches instruction by instruction id
		/// </summary>
		/// <param name="instructionId"></param>
		/// <returns></returns>
		public static SBAVersion GetSBAVersionFromInstructionid(string instructionId)
		{
			Instruction instruction = null;
			try
			{
				// Any exception from the instruction lookup is wrapped in
				// InvalidOperationException with a fixed message, keeping the cause as the inner
				// exception.
				instruction = InstructionFactory.CreateFactory().GetInstruction(instructionId);
			}
			catch (Exception e)
			{
				throw new InvalidOperationException("The requested script action is no longer available.", e);
			}
			// A tag that is not an SBAVersion, or one without a descriptor, also throws.
			SBAVersion sbaVersion = instruction.Tag as SBAVersion;
			if (sbaVersion?.SBADescriptor == null)
			{
				throw new InvalidOperationException("The requested script action is no longer available.");
			}
			//Detail is lazy loaded, to optimize the polling scenario, so load it if needed here
			if (sbaVersion.SBADescriptor.ExecutionDescriptor == null)
			{
				// A missing execution descriptor is rebuilt from the summary row with only allowed
				// entities, atomic entity, execution context and timeout; without a summary row
				// the call throws.
				if (sbaVersion.SBADescriptor.SummaryRow != null)
				{
					// The rebuilt descriptor is stored on the version, so later calls that get the
					// same version object skip this step.
					sbaVersion.SBADescriptor.ExecutionDescriptor = new SBAExecutionDescriptor();
					sbaVersion.SBADescriptor.ExecutionDescriptor.FillAllowedEntities(sbaVersion.SBADescriptor.SummaryRow.GetAllowedEntityTypes());
					sbaVersion.SBADescriptor.ExecutionDescriptor.AtomicEntityEx = sbaVersion.SBADescriptor.SummaryRow.AtomicEntityEx;
					sbaVersion.SBADescriptor.ExecutionDescriptor.ExecutionContext = sbaVersion.SBADescriptor.SummaryRow.ExecutionContext;
					sbaVersion.SBADescriptor.ExecutionDescriptor.Timeout = sbaVersion.SBADescriptor.SummaryRow.Timeout;
				}
				else
				{
					throw new InvalidOperationException("Request script action is no longer available. Execution details are missing.");
				}
			}

			return sbaVersion;
		}

		/// <summary>
		///  Copies the Script action specific properties from the SBAVersion to the corresponding action
		/// </summary>
		/// <param name="properties">The action to copy the properties to</param>
		/// <param name="version">The version holding the script action information</param>
		/// <param name="isMonitor">Whether execution is in monitor or not</param>
		public void WriteExecutionProperties(ActionPropertyBag properties, SBAVersion version, bool isMonitor, bool writeCreds = true)
		{
			if (writeCreds)
			{
				// Decides whether alternative credentials are used; delegated credentials are only
				// used when running in monitor.
				bool useAltCredentials = this.GetAuthenticationType(version.SBADescriptor.ExecutionDescriptor, isMonitor, version.SBADescriptor.ExecutionDescriptor.RequiresCredentials);
				bool hasUseAltCredentialsBeenSet = properties.TrySetValue("useAltCredentials", useAltCredentials);
				if (version.SBADescriptor.ExecutionDescriptor.RequiresCredentials && useAltCredentials)
				{
					// With no keyChainId the default shared credential is required; with one, the
					// primary keychain is tried first and then the shared one, and a missing item
					// or credentials throws.
					string keyChainId = Convert.ToString(properties.GetPropertyValue("keyChainId"));
					KeyChainItem keyChainItem = null;
					if (string.IsNullOrEmpty(keyChainId))
					{
						// didn't have credentials already, so pass the shared cred id form execution descriptor
						keyChainItem = KeyChainFactory.SharedChain.GetItem(version.SBADescriptor.ExecutionDescriptor.DefaultSharedCredGuid);
						if (keyChainItem == null || keyChainItem.Creds == null)
						{
							throw new Exception("Missing user credentials settings.");
						}
					}
					else
					{
						//To optimize, first check if keyChainId belongs to primary
						//if not, check shared keychain
						keyChainItem = KeyChainFactory.PrimaryChain.GetItem(keyChainId);
						if (keyChainItem == null || keyChainItem.Creds == null)
						{
							keyChainItem = KeyChainFactory.SharedChain.GetItem(keyChainId);
							if (keyChainItem == null || keyChainItem.Creds == null)
							{
								throw new Exception("Missing user credentials settings.");
							}
						}
					}
					// Copies user, domain and password from the chosen keychain item.
					bool hasUserNameBeenSet = properties.TrySetValue("altUser", keyChainItem.UserName);
					bool HasUserDomainBeenSet = properties.TrySetValue("altDomain", keyChainItem.UserDomain);
					bool hasPasswordBeenSet = properties.TrySetValue("altPassword", PasswordString.Create(keyChainItem.Creds.GetSecurePassword()));
				}
			}
			// script properties
			bool scriptBodyHasBeenSet = properties.TrySetValue("scriptBody", version.SBADescriptor.ExecutionDescriptor.GetScript());
			bool scriptTypeHasBeenSet = properties.TrySetValue("scriptType", version.SBADescriptor.ExecutionDescriptor.ScriptType);
			bool timeoutPolicyHasBeenSet = properties.TrySetValue("timeoutPolicy", version.SBADescriptor.ExecutionDescriptor.TimeoutPolicy);
			bool useSDKHasBeenSet = properties.TrySetValue("UseSdk", version.SBADescriptor.ExecutionDescriptor.UseSdk);
			bool concurrentModeHasBeenSet = properties.TrySetValue("concurrentMode", version.SBADescriptor.ExecutionDescriptor.ConcurrencyMode);
			// clear local prompts such as powershell
			bool interactiveHasBeenSet = properties.TrySetValue("interactive", false);
			// True only for the built-in network, saved network and environment credential types.
			properties.TrySetValue("networkCredentialsOnly", GetNetworkCredentialsOnlyPropertyValue(version));
			// suppress ouput dialog
			bool suppressOutputDialogHasBeenSet = properties.TrySetValue("SupressOutputDialog", version.SBADescriptor.ExecutionDescriptor.SupressOutputDialog);
			// when debug mode is enabled in all monitors, let SBA know it so that the scripts can be saved
			try
			{
				// Opened read-only; when the key is missing nothing is set.
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\CalnoRix\ZalriVio", false))
				{
					if (key != null)
					{
						// Only a value of exactly 1 turns a flag on; these reads never set the
						// flags back to false.
						if (Convert.ToInt32(key.GetValue("SBADebug", 0)) == 1)
						{
							bool sbaDebugHasBeenSet = properties.TrySetValue("sbaDebug", true);
						}
						if (Convert.ToInt32(key.GetValue("SBALog", 0)) == 1)
						{
							bool sbaLogHasBeenSet = properties.TrySetValue("sbaLog", true);
						}
					}
				}
			}
			catch (Exception exception)
			{
				// Registry errors are logged as warnings and not rethrown, so the properties
				// written above stay.
				ScriptExecutionContext.Log.Warn("Error while reading SBA debug properties from the registry.", exception);
			}
		}

		private bool GetAuthenticationType(SBAExecutionDescriptor sbaExecutionDescriptor, bool isMonitor, bool requiresCredentials)
		{
			//if the credentials are delegated to the monitor
			if (requiresCredentials && this.ShouldDelegateCredentials(sbaExecutionDescriptor))
			{
				//and not in monitor, then return false
				//and it's in monitor, return true
				if (!isMonitor)
				{
					// The only case returning false despite required credentials is delegated
					// credentials outside monitor; for example required, delegated and in monitor
					// returns true.
					return false;
				}
			}
			//else return the requirement.
			return requiresCredentials;
		}

		/// <summary>
		/// True only for the built-in network, saved network and environment credential types;
		/// every other type returns false.
		/// </summary>
		private static bool GetNetworkCredentialsOnlyPropertyValue(SBAVersion version)
		{
			//network only credentials are set for these credential types
			if (version.SBADescriptor.ExecutionDescriptor.eAlternativeCredentialsType == AlternativeCredentialsType.BuiltInNetworkCredentialsRequired ||
				version.SBADescriptor.ExecutionDescriptor.eAlternativeCredentialsType == AlternativeCredentialsType.SavedNetworkCredentialsRequired ||
				version.SBADescriptor.ExecutionDescriptor.eAlternativeCredentialsType == AlternativeCredentialsType.EnvironmentCredentialsRequired)
			{
				return true;
			}

			return false;
		}

		public override ISignatureBuilder CreateSignatureBuilder()
		{
			// A new builder for each call; it reads the execution descriptor again for each
			// signature.
			return new SBASignatureBuilder();
		}

		/// <summary>
		/// Called after signature default values are ready
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public override IActionOutputResult WriteOutputParam(UserOutputEventArgs e)
		{
			paAction action = e.Action;
			// Convert.ToInt32 turns a missing status into 0, which is cast to the status enum.
			ScriptExecutionStatus executionStatus = (ScriptExecutionStatus)Convert.ToInt32(action.GetProperty("executionStatus"));
			// A status still NotStarted or Started means the run did not finish: Timeout when the
			// action timed out, otherwise Aborted.
			if (executionStatus == ScriptExecutionStatus.NotStarted || executionStatus == ScriptExecutionStatus.Started)
			{
				if (action.IsTimeout)
				{
					executionStatus = ScriptExecutionStatus.Timeout;
				}
				else
				{
					//This is an abort scenario from the UI itself
					executionStatus = ScriptExecutionStatus.Aborted;
				}
			}

			// A missing exit code becomes 0 and missing stdErr or stdOut become empty strings
			// through Convert.
			return new SbaActionOutputResult()
			{
				ExecutionStatus = executionStatus.ToString(),
				ExitCode = Convert.ToInt32(action.GetProperty("exitCode")),
				ExecutionStartTime = epoch(action.GetProperty("executionStartTime")),
				ExecutionEndTime = epoch(action.GetProperty("executionEndTime")),
				StdErr = Convert.ToString(action.GetProperty("stdErr")),
				StdOut = Convert.ToString(action.GetProperty("stdOut"))
			};
		}

		/// <summary>
		///  Builds the input and output signature of a script action.
		/// </summary>
		private class SBASignatureBuilder : ISignatureBuilder
		{
			/// <summary>
			/// Key arg_N for argument number N, for example arg_3; WriteInputParam reads user
			/// values under the same key.
			/// </summary>
			public static string GetSignatureKey(SBAArgumentDescriptor argument)
			{
				return string.Format("arg_{0}", argument.ArgumentNumber);
			}

			public ActionSignature CreateSignature(string id)
			{
				// Throws InvalidOperationException when the script action can no longer be loaded.
				SBAExecutionDescriptor executionDescriptor = GetSBAVersionFromInstructionid(id).SBADescriptor.ExecutionDescriptor;
				SignatureBuilder builder = new SignatureBuilder();
				// A credentials input is added only when the script requires credentials.
				if (executionDescriptor.RequiresCredentials)
				{
					builder.WithCreds("creds", null);
				}
				// An agentId input, defaulting to the default computer's guid, is added only for
				// the OtherComputer context.
				if (executionDescriptor.eExecutionContext == SBAExecutionContext.OtherComputer)
				{
					builder.In(new ActionParameter()
					{
						Name = "agentId",
						Description = "The remote agent GUID that should run the action.",
						ParameterType = ActionUIParameterType.AgentGuid,
						DefaultValue = executionDescriptor.DefaultComputerParams?.ComputerGuid
					});
				}

				// Each user-input argument becomes a parameter: masked ones use Password, others
				// Text, and each carries its validation regex and message.
				foreach (SBAArgumentDescriptor argument in executionDescriptor.GetArguments().Where(cf => cf.eArgumentType == ScriptArgumentType.UserInput).ToList())
				{
					builder.In(new ActionParameter()
					{
						Caption = argument.Name,
						Name = GetSignatureKey(argument),
						ParameterType = argument.MaskTypedCharacters ? ActionUIParameterType.Password : ActionUIParameterType.Text,
						DefaultValue = argument.DefaultValue,
						Validator = new TextValidator() { ValidationError = argument.ValidationError, ValidationRegex = argument.ValidationString }
					});
				}

				// The outputs match the Output properties of the bag: status limited to the names
				// of ScriptExecutionStatus, exit code, start and end times, stdErr and stdOut.
				builder.Out(new ActionParameter()
					{
						Name = "executionStatus",
						ParameterType = ActionUIParameterType.List,
						Validator = new ListValidator(Enum.GetValues(typeof(ScriptExecutionStatus)).Cast<object>().Select(status => status.ToString()).ToArray())
					})
					.Out(new ActionParameter() { Name = "exitCode", ParameterType = ActionUIParameterType.Number })
					.Out(new ActionParameter() { Name = "executionStartTime", ParameterType = ActionUIParameterType.DateTime })
					.Out(new ActionParameter() { Name = "executionEndTime", ParameterType = ActionUIParameterType.DateTime })
					.Out(new ActionParameter() { Name = "stdErr", ParameterType = ActionUIParameterType.Text })
					.Out(new ActionParameter() { Name = "stdOut", ParameterType = ActionUIParameterType.Text });

				ActionSignature signature = builder.CreateSignature(id);
				// When a default shared credential id exists and the signature has a credentials
				// slot, that slot defaults to the saved keychain key.
				if (executionDescriptor.DefaultSharedCredGuid != null)
				{
					if (signature.Crednetials != null)
					{
						signature.Crednetials.DefaultValue = new CredentialDescriptor() { saved = true, keyId = executionDescriptor.DefaultSharedCredGuid };
					}
				}
				return signature;
			}
		}
	}
}
