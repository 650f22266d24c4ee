/*
 * Acts as a client-side proxy for registry operations on one remote machine, against either its
 * local-machine hive or a user's hive, by turning each call into an instruction sent through the
 * RegMaster factory. Each operation starts from the instruction's default parameter bag. The two
 * FillParameters overloads add the key path, the hive and an opCode, and then the method either
 * waits for the reply (the synchronous methods) or passes the caller's AsyncOperationRequest
 * along, so that ParseResponse later converts the reply. Search, export-to-distribute and
 * send-to-import are conversations: the action returned when the instruction is sent is kept, and
 * later calls set a "messageCode" property on that same action and post it again. Actions and
 * workers for these conversations are held in synchronized dictionaries keyed by operation id and
 * are removed when the conversation finishes or fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Text;

using Microsoft.Win32;

using CalnoRix.General;
using CalnoRix.Collections;
using CalnoRix.RegMasterShared;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Controllers;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.Core.Actions;

using DBShared=Dashboards.Shared;
using ActionResultValue = Dashboards.Shared.ActionResultValue;

namespace CalnoRix.RegMasterEngine
{
	/// <summary>
	/// Implements the remote hive and dashboard provider contracts. Each send or post goes through
	/// CheckMachineIsReady first. The synchronous reads report failure through null, an empty list
	/// or an empty array, and the writes report it through an ActionResultValue with IsSuccess
	/// false. A machine that is not ready, or a timeout, surfaces to the synchronous caller as an
	/// exception.
	/// </summary>
	public class paRegistryProvider : IRemoteHiveProvider, IDisposable, DBShared.IDashboardProvider
	{
		/// <summary>
		/// Describes the hive this provider serves. Its Type selects the hive and user SID in
		/// FillParameters, and its UniqueName, UserName and UserSid are copied into several
		/// requests.
		/// </summary>
		private DBShared.ProviderDescriptor		m_oProviderDescription;
		/// <summary>
		/// Target machine: its IsReady gates every send and post, its sName goes into the not-ready
		/// message, and its CommunicationBroken event is subscribed from construction until
		/// Dispose.
		/// </summary>
		private paMachineRecord m_oMachine;
		/// <summary>
		/// Carries every instruction to the machine. Depending on the overload, the pending request
		/// it returns is awaited with a time limit, read through Result, or not kept.
		/// </summary>
		private ZalriVioRegMasterFactory		m_oZalriVioRegMasterFactory;
		/// <summary>
		/// Cached factory, created on first read by the oInstructionFactory property.
		/// </summary>
		private InstructionFactory				m_oInstructionFactory;
		/// <summary>
		/// Action of the running search, written by StartSearch when its instruction is sent.
		/// StopSearch and FindNext post messages on it, and FireSearchEnded sets it back to null.
		/// </summary>
		private paAction							m_oSearchAction;
		/// <summary>
		/// Request of the most recent search; FireSearchResultFound uses its session id and Aborted
		/// flag to decide whether a result is passed on.
		/// </summary>
		private RegistrySearchRequest			m_oSearchRequest;

		/// <summary>
		/// Backing delegates for the public events; the public accessors add and remove handlers
		/// here and the Fire methods invoke them.
		/// </summary>
		private event EventHandler<SearchResultFoundEventArgs>	m_oSearchResultFound;
		private event EventHandler										m_oDisposed;
		private event EventHandler										m_oMachineUnavailable;
		private event EventHandler<SearchEndedEventArgs>						m_oSearchEnded;

		/// <summary>
		/// True from the moment StartSearch claims the search until FireSearchEnded, so a second
		/// StartSearch on this provider returns without sending.
		/// </summary>
		private bool m_isSearching;
		/// <summary>
		/// Set once Dispose has run its steps, so later calls skip them.
		/// </summary>
		private bool m_isDisposed;

		/// <summary>
		/// Guards the test-and-set of m_isSearching in StartSearch and its reads and writes in
		/// StopSearch and FireSearchEnded.
		/// </summary>
		private object m_lockObject = new object();
		/// <summary>
		/// Import conversations in progress, keyed by operation id; SendFileToImport adds them and
		/// FinishSendImport removes them.
		/// </summary>
		private readonly SynchronizedDictionary<string, PendingImport> m_oKeysInfoDictionary = new SynchronizedDictionary<string, PendingImport>();
		/// <summary>
		/// Export-to-distribute workers keyed by operation id, so FailedRetrievFileExport can abort
		/// the right worker and FinishedRetrievFileExport can drop it.
		/// </summary>
		private readonly SynchronizedDictionary<string, SendFileToImportWorker> m_oExportToDistributeDictionary = new SynchronizedDictionary<string, SendFileToImportWorker>();
		/// <summary>
		/// Export-to-distribute actions keyed by operation id. The export messaging methods look
		/// them up here to post further messages on the same action.
		/// </summary>
		private readonly SynchronizedDictionary<string, paAction> m_oActionDictionary = new SynchronizedDictionary<string, paAction>();
		/// <summary>
		/// Guards Dispose so concurrent calls do not both run the unsubscribe and the Disposed
		/// event.
		/// </summary>
		private object m_lockObject5 = new object();

		/// <summary>
		/// Pairs the action that carries import packets and control messages to the machine with
		/// the descriptor that receives progress, importing and error notifications for the same
		/// operation id.
		/// </summary>
		private class PendingImport
		{
			private paAction m_oAction;

			private SendFileToImportDescriptor m_oDescriptor;

			public PendingImport(paAction oAction, SendFileToImportDescriptor oDescriptor)
			{
				Action = oAction;
				Descriptor = oDescriptor;
			}

			public paAction Action
			{
				get { return m_oAction; }
				 set { m_oAction = value; }
			}

			public SendFileToImportDescriptor Descriptor
			{
				get { return m_oDescriptor; }
				 set { m_oDescriptor = value; }
			}
		}

		/// <summary>
		/// Subscribes to the machine's CommunicationBroken event so a broken link reaches this
		/// provider's MachineUnavailable listeners; Dispose removes the subscription again.
		/// </summary>
		internal paRegistryProvider( ZalriVioRegMasterFactory oFactory, paMachineRecord oMachine, DBShared.ProviderDescriptor oDescription )
		{
			m_oZalriVioRegMasterFactory = oFactory;
			m_oMachine = oMachine;
			m_oProviderDescription = oDescription;

			oMachine.CommunicationBroken += OnMachineUnavailable;
		}

		private void OnMachineUnavailable(object sender, EventArgs e)
		{
			FireMachineUnavailable();
		}

		/// <summary>
		/// Creates the factory on first read and returns the same one afterwards. Only
		/// CreateInstructionCommunication reads this property; the messaging methods call
		/// InstructionFactory.CreateFactory directly for each post.
		/// </summary>
		public InstructionFactory oInstructionFactory
		{
			get
			{
				{
					if (m_oInstructionFactory  == null)
					{
						m_oInstructionFactory = InstructionFactory.CreateFactory	();
					}
				}
				return m_oInstructionFactory;
			}
		}

		/// <summary>
		/// Looks up the instruction by its id and asks its action event handler for a default
		/// property bag, so each request starts from fresh defaults that the caller then fills. The
		/// same id has to be passed again to SendInstructionCommunication for the send.
		/// </summary>
		private ActionPropertyBag CreateInstructionCommunication(string sInstructionID)
		{
			var instruction = oInstructionFactory.GetInstruction(sInstructionID);
			var handler = instruction.GetActionEventHandler();
			return handler.CreateDefaultActionPropertyBag();
		}

		/// <summary>
		/// Sets the key path and the hive selection. A Machine provider targets the LocalMachine
		/// hive with isMachine true. A User provider targets the Users hive with the provider's
		/// user SID and isMachine false. Any other provider type gets the path alone.
		/// </summary>
		private void FillParameters(ActionPropertyBag oParameters, string sPath)
		{
			bool fSet = oParameters.TrySetValue("path", sPath);
			switch (m_oProviderDescription.Type)
			{
				case DBShared.ProviderType.Machine:
					// The hive is sent as the integer value of the RegistryHive enum, not as its
					// name.
					bool fSet1 = oParameters.TrySetValue("hive", Convert.ToInt32(RegistryHive.LocalMachine));
					oParameters.TrySetValue("isMachine", true);
					break;
				case DBShared.ProviderType.User:
					bool fSet2 = oParameters.TrySetValue("hive", Convert.ToInt32(RegistryHive.Users));
					bool fSet3 = oParameters.TrySetValue("userSid", m_oProviderDescription.UserSid);
					bool fSet4 = oParameters.TrySetValue("isMachine", false);
					break;
			}

		}

		/// <summary>
		/// The opcode goes in as the decimal string of the enum's integer value, and ParseResponse
		/// reads it back with Convert.ToInt32. For a member whose value is 5, the bag holds "5" and
		/// the reply is dispatched on 5 again, so the two methods have to stay in step.
		/// </summary>
		private void FillParameters(ActionPropertyBag oParameters, eRegRequests opCode)
		{
			bool fSet = oParameters.TrySetValue("opCode", Convert.ToInt32(opCode).ToString());
		}

		/// <summary>
		/// if machine is connected other wise throw exception 
		/// </summary>
		private void CheckMachineIsReady()
		{
			// Throws before anything is sent when the machine is not ready. Synchronous operations
			// let this exception reach their caller, the Async methods hand it to the request
			// through SetProviderResponse, and the messaging methods catch it and write it to the
			// trace.
			if (!m_oMachine.IsReady)
			{
				throw new Exception(string.Format("{0} is not available.", m_oMachine.sName));
			}
		}

		/// <summary>
		/// Synchronous send: waits at most 5000 ms for the pending request and then returns its
		/// action. A reply that takes, say, 6 seconds makes this throw "Operation timeout", and
		/// that exception passes through GetSubKeysNames and the other synchronous operations to
		/// their caller.
		/// </summary>
		private paAction SendInstructionCommunication(string sInstructionID, ActionPropertyBag oParameters)
		{
			CheckMachineIsReady();
			var pending_request = m_oZalriVioRegMasterFactory.SendInstructionCommunication(sInstructionID, m_oMachine, oParameters);
			// method for checking whether the respond came on time
			if (!pending_request.Wait(5000))
			{
				//respond didnt come on time
				throw new Exception("Operation timeout");
			}
			// when no timeouts, set the response
			return pending_request.Result;
		}

		/// <summary>
		/// Send with auditing information. It returns the result action and, through the out
		/// parameter, the log-creation action that later messages are posted on. It reads Result
		/// with no time limit, so the caller blocks until the factory's pending request completes.
		/// </summary>
		private paAction SendInstructionCommunication(string sInstructionID, ActionPropertyBag oParameters, AuditingInformationBag oAuditingInformation, out paAction oLogCreationAction)
		{
			CheckMachineIsReady();
			return m_oZalriVioRegMasterFactory.SendInstructionCommunication(sInstructionID, m_oMachine, oParameters, oAuditingInformation, out oLogCreationAction).Result;
		}

		/// <summary>
		/// Asynchronous send: passes this provider and the caller's request to the factory and does
		/// not keep the returned pending object, so the method returns without waiting for a reply.
		/// </summary>
		private void SendInstructionCommunication( DBShared.AsyncOperationRequest<IRemoteHiveProvider> oRequest, string sInstructionID, ActionPropertyBag oParameters )
		{
			CheckMachineIsReady();
			var pending_request = m_oZalriVioRegMasterFactory.SendInstructionCommunication(this, oRequest, sInstructionID, m_oMachine, oParameters);
		}

		/// <summary>
		/// Asynchronous send that still reads Result in order to hand back the log-creation action.
		/// RetrieveExportToDistribute uses it and stores that action for the later export messages.
		/// </summary>
		private paAction SendInstructionCommunication( DBShared.AsyncOperationRequest<IRemoteHiveProvider> oRequest, string sInstructionID, ActionPropertyBag oParameters, out paAction oLogCreationAction )
		{
			CheckMachineIsReady();
			return m_oZalriVioRegMasterFactory.SendInstructionCommunication(this, oRequest, sInstructionID, m_oMachine, oParameters, out oLogCreationAction).Result;
		}

		/// <summary>
		/// Gets the description of this hive provider associates
		/// this provider.
		/// </summary>
		public DBShared.ProviderDescriptor HiveDescription
		{
			get { return m_oProviderDescription; }
		}

		#region IRemoteHiveProvider Interface Methods
		/// <summary>
		/// Enumerates the sub key names (null on failure).
		/// </summary>
		/// <param name="keyName">The sub key to enumerate its names.</param>
		/// <returns>Array of sub key names.</returns>
		public string[] GetSubKeysNames(string keyName)
		{
			// Returns null when the remote action does not succeed or when its response is not a
			// string array. A timeout or a machine that is not ready throws instead.
			var oParameters = CreateInstructionCommunication("bfac1ae8-418b-4562-a04a-2131e4312dbf");

			FillParameters(oParameters, keyName);
			FillParameters(oParameters, eRegRequests.GetSubKeysNames);
			var oResult = SendInstructionCommunication("bfac1ae8-418b-4562-a04a-2131e4312dbf", oParameters);

			if (oResult.eResult != eActionResult.Success)
				return (null);

			var subKeys = (oResult.GetProperty("response") as string[]);
			if (subKeys == null)
				return (null);

			// Decode Names to use dealing '\' chars
			subKeys = DecodeNamesArray(subKeys);
			return (subKeys);
		}

		/// <summary>
		/// Each entry is turned into bytes by Utils.HexStringToBytes, and those bytes are read as
		/// UTF-16 little-endian text (Encoding.Unicode), so every two bytes give one character; for
		/// example, 0x41 0x00 gives "A". An entry that fails to decode becomes an empty string, so
		/// the output keeps the input's length and order.
		/// </summary>
		private string[] DecodeNamesArray(string[] encodedNames)
		{
			var subKeys = new string[encodedNames.Length];
			for (int i = 0; i < encodedNames.Length; i ++)
			{
				try
				{
					byte[] decodingBytes = Utils.HexStringToBytes(encodedNames[i]);
					subKeys[i] = Encoding.Unicode.GetString(decodingBytes);
				}
				catch (Exception)
				{
					subKeys[i] = "";
				}
			}
			return(subKeys);
		}

		/// <summary>
		/// Gets sub key Values
		/// </summary>
		/// <returns>Array of sub key Values</returns>
		public RegMasterRegistryValue[] GetValues( string keyName )
		{
			// Returns null when the remote action fails but an empty array when it succeeds
			// without a record list, so callers can tell the two cases apart.
			var oParameters = CreateInstructionCommunication("f6739e95-22bc-4cb5-a682-854f82a62169");

			FillParameters(oParameters, keyName);
			FillParameters(oParameters, eRegRequests.GetValues);
			var oResult = SendInstructionCommunication("f6739e95-22bc-4cb5-a682-854f82a62169", oParameters);

			if (oResult.eResult != eActionResult.Success)
				return null;

			var regRecords = oResult.GetProperty("response") as List<paRegistryValueDetails>;

			var res = new List<RegMasterRegistryValue>();

			if (regRecords != null)
			{
				foreach (var regRecord in regRecords)
				{
					// DecodeName restores the record's Name in place, so it has to run before Name
					// is copied into the result.
					regRecord.DecodeName();
					object oValue = regRecord.GetValue();
					res.Add(new RegMasterRegistryValue() { Name = regRecord.Name, Kind = regRecord.ValueKind, Value = oValue });
				}
			}
			return(res.ToArray());
		}
		
		/// <summary>
		/// Creates sub key
		/// </summary>
		/// <param name="newKeyName">New key name</param>
		public ActionResultValue CreateSubKey( string keyName, string newKeyName )
		{
			// Sends the parent path and the new key name. On failure the result has IsSuccess
			// false and the remote message as ErrorDescription.
			var oParameters = CreateInstructionCommunication("1a9a7448-0cbb-4542-8786-59f072aafbf8");

			FillParameters(oParameters, keyName);
			bool fSet = oParameters.TrySetValue("newKeyName", newKeyName);
			FillParameters(oParameters, eRegRequests.CreateSubKey);
			var oResult = SendInstructionCommunication("1a9a7448-0cbb-4542-8786-59f072aafbf8", oParameters);

			if (oResult.eResult == eActionResult.Success)
				return new ActionResultValue() { IsSuccess = true };
			return new ActionResultValue() { IsSuccess = false, ErrorDescription = oResult.sMessage }; 
		}

		/// <summary>
		/// Deletes sub key
		/// </summary>
		public ActionResultValue DeleteSubKey( string keyName )
		{
			// The key at keyName is itself the target, so no separate name parameter is sent.
			var oParameters = CreateInstructionCommunication("e460722c-46c9-484b-9a57-329dc302bb79");

			FillParameters(oParameters, keyName);
			FillParameters(oParameters, eRegRequests.DeleteSubKey);
			var oResult = SendInstructionCommunication("e460722c-46c9-484b-9a57-329dc302bb79", oParameters);

			if (oResult.eResult == eActionResult.Success)
				return new ActionResultValue() { IsSuccess = true };
			return new ActionResultValue() { IsSuccess = false, ErrorDescription = oResult.sMessage };
		}

		/// <summary>
		/// Copies sub key tree 
		/// </summary>
		/// <param name="sourceKey">The name of the key to copy</param>
		/// <param name="targetParentKeyName">Target key name</param>
		public ActionResultValue CopySubKeyTree(string sourceKey, string targetParentKeyName, bool isOverwrite)
		{
			// The source key goes in as the path, and the destination parent goes in as targetKey.
			var oParameters = CreateInstructionCommunication("a2243c3f-c5d8-4679-afd7-574113e419c5");

			FillParameters(oParameters, sourceKey);
			bool fSet1 = oParameters.TrySetValue("targetKey", targetParentKeyName);
			// Here isOverwrite is sent as the bool's string form, "True" or "False", whereas the
			// other copy and move methods send the bool itself.
			bool fSet2 = oParameters.TrySetValue("isOverwrite", isOverwrite.ToString());
			FillParameters(oParameters, eRegRequests.CopySubKeyTree);
			var oResult = SendInstructionCommunication("a2243c3f-c5d8-4679-afd7-574113e419c5", oParameters);

			if (oResult.eResult == eActionResult.Success)
				return new ActionResultValue() { IsSuccess = true };
			return new ActionResultValue() { IsSuccess = false, ErrorDescription = oResult.sMessage };
		}

		/// <summary>
		/// Moves sub key tree 
		/// </summary>
		/// <param name="sourceKey">The name of the key to move</param>
		/// <param name="targetParentKeyName">Target key name</param>
		public ActionResultValue MoveSubKeyTree(string sourceKey, string targetParentKeyName, bool isOverwrite)
		{
			// Takes the same parameters as CopySubKeyTree plus the provider's username, with
			// isOverwrite sent as a bool.
			var oParameters = CreateInstructionCommunication("38613b96-0f94-47d5-8d8e-f495a1d8a3c2");

			FillParameters(oParameters, sourceKey);
			bool fSet1 = oParameters.TrySetValue("targetKey", targetParentKeyName);
			bool fSet2 = oParameters.TrySetValue("isOverwrite", isOverwrite);
			// Because of the null-conditional operator, the username is null when the provider has
			// no description.
			bool fSet3 = oParameters.TrySetValue("username", HiveDescription?.UserName);
			FillParameters(oParameters, eRegRequests.CopySubKeyTree);
			var oResult = SendInstructionCommunication("38613b96-0f94-47d5-8d8e-f495a1d8a3c2", oParameters);

			if (oResult.eResult == eActionResult.Success)
				return new ActionResultValue() { IsSuccess = true };
			return new ActionResultValue() { IsSuccess = false, ErrorDescription = oResult.sMessage };
		}

		/// <summary>
		/// Gets registry value
		/// </summary>
		/// <param name="keyName">Key name</param>
		/// <param name="valueName">value name</param>
		/// <returns>Registry value</returns>
		public RegMasterRegistryValue GetValue( string keyName, string valueName )
		{
			// Returns null on a failed action, on a response that is missing or of the wrong type,
			// or on any exception while decoding the record or reading its value.
			var oParameters = CreateInstructionCommunication("a8a2e1e6-22f6-43e6-af71-6fafce4aa7b5");

			FillParameters(oParameters, keyName);
			bool fSet = oParameters.TrySetValue("valueName", valueName);
			FillParameters(oParameters, eRegRequests.CopySubKeyTree);
			var oResult = SendInstructionCommunication("a8a2e1e6-22f6-43e6-af71-6fafce4aa7b5", oParameters);

			if (oResult.eResult != eActionResult.Success)
				return null;

			try
			{
				var oValueRecord = oResult.GetProperty("response") as paRegistryValueDetails;
				if (oValueRecord == null)
					return null;
				oValueRecord.DecodeName();
				object oValue = oValueRecord.GetValue();
				return new RegMasterRegistryValue() { Name = oValueRecord.Name, Kind = oValueRecord.ValueKind, Value = oValue };
			}
			catch
			{
				return null;
			}			
		}


		/// <summary>
		/// Creates registry value
		/// </summary>
		/// <param name="keyName">Key name</param>
		/// <param name="val">Registry value</param>
		public ActionResultValue CreateValue( string keyName, RegMasterRegistryValue val )
		{
			var oParameters = CreateInstructionCommunication("fc1cecbb-8afd-45c9-9f4a-b9994e1eb8b2");

			FillParameters(oParameters, keyName);
			// Wraps the value in a value-details record whose name is encoded before sending, the
			// reverse of the DecodeName step used on reads. SetValue is called only after Name and
			// ValueKind are set.
			var record = new paRegistryValueDetails()
			{
				Name = val.Name,
				ValueKind = val.Kind
			};
			record.EncodeName();
			record.SetValue(val.Value);
			bool fSet = oParameters.TrySetValue("value", record);
			FillParameters(oParameters, eRegRequests.CreateValue);
			var oResult = SendInstructionCommunication("fc1cecbb-8afd-45c9-9f4a-b9994e1eb8b2", oParameters);

			if (oResult.eResult == eActionResult.Success)
				return new ActionResultValue() { IsSuccess = true };
			return new ActionResultValue() { IsSuccess = false, ErrorDescription = oResult.sMessage };
		}

		/// <summary>
		/// Copies one named value from sourceKey into targetParentKeyName, with isOverwrite sent as
		/// a bool.
		/// </summary>
		public ActionResultValue CopyValue(string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
		{
			var oParameters = CreateInstructionCommunication("3b2a079c-9bf8-4668-ab89-e0655866f928");

			FillParameters(oParameters, sourceKey);
			bool fSet1 = oParameters.TrySetValue("valueName", valueName);
			bool fSet2 = oParameters.TrySetValue("targetParentKeyName", targetParentKeyName);
			bool fSet3 = oParameters.TrySetValue("isOverwrite", isOverwrite);
			FillParameters(oParameters, eRegRequests.COPY_VALUE);
			var oResult = SendInstructionCommunication("3b2a079c-9bf8-4668-ab89-e0655866f928", oParameters);

			if (oResult.eResult == eActionResult.Success)
				return new ActionResultValue() { IsSuccess = true };
			return new ActionResultValue() { IsSuccess = false, ErrorDescription = oResult.sMessage };
		}

		/// <summary>
		/// Takes the same parameters as CopyValue but uses its own instruction id and the
		/// MOVE_VALUE opcode.
		/// </summary>
		public ActionResultValue MoveValue(string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
		{
			var oParameters = CreateInstructionCommunication("821962b8-06f5-4e56-9ddb-2eac8fd82b43");

			FillParameters(oParameters, sourceKey);
			bool fSet1 = oParameters.TrySetValue("valueName", valueName);
			bool fSet2 = oParameters.TrySetValue("targetParentKeyName", targetParentKeyName);
			bool fSet3 = oParameters.TrySetValue("isOverwrite", isOverwrite);
			FillParameters(oParameters, eRegRequests.MOVE_VALUE);
			var oResult = SendInstructionCommunication("821962b8-06f5-4e56-9ddb-2eac8fd82b43", oParameters);

			if (oResult.eResult == eActionResult.Success)
				return new ActionResultValue() { IsSuccess = true };
			return new ActionResultValue() { IsSuccess = false, ErrorDescription = oResult.sMessage };
		}
		
		/// <summary>
		/// Deletes registry value
		/// </summary>
		/// <param name="keyName">Key name</param>
		/// <param name="valueName">value name</param>
		public ActionResultValue DeleteValue( string keyName, string valueName )
		{
			// The key path together with the value name identifies the value to delete.
			var oParameters = CreateInstructionCommunication("1c01da17-d134-496c-89cc-2b039ea7a2eb");

			FillParameters(oParameters, keyName);
			bool fSet = oParameters.TrySetValue("valueName", valueName);
			FillParameters(oParameters, eRegRequests.DeleteValue);
			var oResult = SendInstructionCommunication("1c01da17-d134-496c-89cc-2b039ea7a2eb", oParameters);

			if (oResult.eResult == eActionResult.Success)
				return new ActionResultValue() { IsSuccess = true };
			return new ActionResultValue() { IsSuccess = false, ErrorDescription = oResult.sMessage };
		}

		/// <summary>
		/// Renames Key
		/// </summary>
		public ActionResultValue RenameKey(string oldName, string newName)
		{
			// The old key name is sent as the path, and the new name as newName.
			var oParameters = CreateInstructionCommunication("b7a56978-8ede-4767-bbcf-cd2b87fabbb4");

			FillParameters(oParameters, oldName);
			bool fSet = oParameters.TrySetValue("newName", newName);
			FillParameters(oParameters, eRegRequests.RenameKey);
			var oResult = SendInstructionCommunication("b7a56978-8ede-4767-bbcf-cd2b87fabbb4", oParameters);

			if (oResult.eResult == eActionResult.Success)
				return new ActionResultValue() { IsSuccess = true };
			return new ActionResultValue() { IsSuccess = false, ErrorDescription = oResult.sMessage };
		}

		/// <summary>
		/// Renames Value
		/// </summary>
		public ActionResultValue RenameValue(string sourceKey, string oldName, string newName)
		{
			// Renames a value inside sourceKey from oldName to newName.
			var oParameters = CreateInstructionCommunication("4c7ae3e3-0dee-4c92-b035-1fc1760ae5b9");

			FillParameters(oParameters, sourceKey);
			bool fSet1 = oParameters.TrySetValue("oldName", oldName);
			bool fSet2 = oParameters.TrySetValue("newName", newName);
			FillParameters(oParameters, eRegRequests.RenameValue);
			var oResult = SendInstructionCommunication("4c7ae3e3-0dee-4c92-b035-1fc1760ae5b9", oParameters);

			if (oResult.eResult == eActionResult.Success)
				return new ActionResultValue() { IsSuccess = true };
			return new ActionResultValue() { IsSuccess = false, ErrorDescription = oResult.sMessage };
		}

		/// <summary>
		/// Loads user accounts
		/// </summary>
		public List<LoadedUserInfo> GetAccountsNames()
		{
			// Sends only the opcode, with no path or hive fields. A failed action or an exception
			// while reading the response gives an empty list, while a successful reply whose
			// response is not a List<LoadedUserInfo> gives null. The send sits outside the try, so
			// a timeout still throws.
			var oParameters = CreateInstructionCommunication("1b249af9-bb4d-488d-b947-cbad1d9f7018");

			FillParameters(oParameters, eRegRequests.GET_ACCOUNTS);
			var oResult = SendInstructionCommunication("1b249af9-bb4d-488d-b947-cbad1d9f7018", oParameters);

			try
			{
				if (oResult.eResult != eActionResult.Success)
					return new List<LoadedUserInfo>();

				return (oResult.GetProperty("response") as List<LoadedUserInfo>);	
			}
			catch
			{
				return new List<LoadedUserInfo>();
			}	
		}

		/// <summary>
		/// Do async registry search
		/// </summary>
		public void StartSearch(RegistrySearchRequest request)
		{
			// The test-and-set under the lock lets only one search run per provider; a call made
			// while m_isSearching is true returns without sending anything.
			lock (m_lockObject)
			{
				if (m_isSearching)
				{
					return;
				}

				m_isSearching = true;
			}

			// Stored before sending so FireSearchResultFound can match incoming results against
			// this request's session id.
			m_oSearchRequest = request;

			var oParameters = CreateInstructionCommunication("543110ca-a8e9-4cfc-b941-184bf919a45e");

			FillParameters(oParameters, request.PathUnderHKey);
			bool fSet = oParameters.TrySetValue("searchrequest", request);
			// Tags the search with this provider's hash code and the request's session id.
			bool fSet3 = oParameters.TrySetValue("providerhash", GetHashCode());
			bool fSet4 = oParameters.TrySetValue("searchSessionId", request.SearchSessionId);
			FillParameters(oParameters, eRegRequests.StartSearch);
			// The auditing overload blocks until the factory completes and writes the log-creation
			// action straight into m_oSearchAction, which is the action StopSearch and FindNext
			// later post on.
			SendInstructionCommunication("543110ca-a8e9-4cfc-b941-184bf919a45e", oParameters, new AuditingInformationBag(), out m_oSearchAction);
		}

		/// <summary>
		/// Stops async registry search
		/// </summary>
		public void StopSearch()
		{
			try
			{
				// Reads the field once, so a concurrent FireSearchEnded setting it to null cannot
				// change the action used below.
				var oAction = m_oSearchAction;
				if (oAction == null)
					return;

				// Once the search has ended, no abort message is posted.
				lock (m_lockObject)
				{
					if (!m_isSearching)
					{
						return;
					}
				}

				// The remote side is steered by the messageCode property of the same action, which
				// is then posted again.
				oAction.SetProperty("messageCode", "abort");
				CheckMachineIsReady();
				InstructionFactory.CreateFactory().PostActionMessage(oAction);
			}
			catch (Exception ex)
			{
				// Failures, including a machine that is not ready, are written to the trace rather
				// than thrown to the caller.
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during stop search operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Finds next search result
		/// </summary>
		public void FindNext()
		{
			// Asks the running search for its next result by posting "continue" on the search
			// action. Unlike StopSearch, it does not check m_isSearching; it only needs an action
			// to exist.
			try
			{
				var oAction = m_oSearchAction;
				if (oAction == null)
					return;

				oAction.SetProperty("messageCode", "continue");
				CheckMachineIsReady();
				InstructionFactory.CreateFactory().PostActionMessage(oAction);
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during find next search result operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Raised when a search result found
		/// </summary>
		public event EventHandler<SearchResultFoundEventArgs> SearchResultFound
		{
			// The explicit accessors store handlers in the private delegate field so the Fire
			// methods can invoke it directly.
			add { m_oSearchResultFound += value; }
			remove { m_oSearchResultFound -= value; }
		}

		/// <summary>
		/// Raised when the registry provider has diposed
		/// </summary>
		public event EventHandler Disposed
		{
			add { m_oDisposed += value; }
			remove { m_oDisposed -= value; }
		}

		/// <summary>
		/// Raised when the machine becomes unavailable
		/// </summary>
		public event EventHandler MachineUnavailable
		{
			add { m_oMachineUnavailable += value; }
			remove { m_oMachineUnavailable -= value; }
		}

		/// <summary>
		/// Raised when an async search has ended
		/// </summary>
		public event EventHandler<SearchEndedEventArgs> SearchEnded
		{
			add { m_oSearchEnded += value; }
			remove { m_oSearchEnded -= value; }
		}
		#endregion

		#region Inter process events handling
		/// <summary>
		/// Fires the SearchResultFound event
		/// </summary>
		/// <param name="e">Event arguments</param>
		public void FireSearchResultFound( SearchResultFoundEventArgs e )
		{
			// Passes a result on only when a search request exists, its session id equals the
			// event's, and it is not aborted. Results that carry an older session id are dropped.
			if (m_oSearchRequest != null)
			{
				if (m_oSearchRequest.SearchSessionId == e.SearchSessionId)
				{
					if (!m_oSearchRequest.Aborted)
					{
						if (m_oSearchResultFound != null)
						{
							m_oSearchResultFound(this, e);
						}
					}
				}
			}
		}

		/// <summary>
		/// Fires the SearchEnded event
		/// </summary>
		public void FireSearchEnded()
		{
			// Clears the searching flag under the lock and drops the search action, so StopSearch
			// and FindNext do nothing afterwards. It then raises SearchEnded with the last
			// request, which is null if no search was ever started.
			lock (m_lockObject)
			{
				m_isSearching = false;
			}

			m_oSearchAction = null;
			
			if (m_oSearchEnded != null)
			{
				m_oSearchEnded(this, new SearchEndedEventArgs(m_oSearchRequest));
			}
		}
		#endregion

		/// <summary>
		/// Gets if the registry provider is doing an async search operation
		/// </summary>
		public bool IsSearching
		{
			// The setter writes the flag without taking m_lockObject.
			get { return m_isSearching; }
			set { m_isSearching = value; }
		}

		/// <summary>
		/// Gets the unique name of the registry provider
		/// </summary>
		public string UniqueName
		{
			// Gives an empty string when there is no description or when its UniqueName is null.
			get { return HiveDescription?.UniqueName ?? string.Empty; }
		}

		/// <summary>
		/// Sends the same request as GetSubKeysNames, but the reply arrives later and ParseResponse
		/// turns it into a string array or an exception object. Send failures, including a machine
		/// that is not ready, are passed to the request through SetProviderResponse instead of
		/// being thrown.
		/// </summary>
		public void GetSubKeysNamesAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string keyName)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("bfac1ae8-418b-4562-a04a-2131e4312dbf");

				FillParameters(oParameters, keyName);
				FillParameters(oParameters, eRegRequests.GetSubKeysNames);

				SendInstructionCommunication(request, "bfac1ae8-418b-4562-a04a-2131e4312dbf", oParameters); // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Asynchronous form of GetValues; ParseResponse converts the reply into a
		/// RegMasterRegistryValue array or an exception object.
		/// </summary>
		public void GetValuesAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string keyName)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("f6739e95-22bc-4cb5-a682-854f82a62169");

				FillParameters(oParameters, keyName);
				FillParameters(oParameters, eRegRequests.GetValues);
				
				SendInstructionCommunication(request, "f6739e95-22bc-4cb5-a682-854f82a62169", oParameters); // *** Response will be sent via different event
			
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Asynchronous form of CreateSubKey; ParseResponse turns the reply into an
		/// ActionResultValue.
		/// </summary>
		public void CreateSubKeyAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string newKeyName)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("1a9a7448-0cbb-4542-8786-59f072aafbf8");

				FillParameters(oParameters, keyName);
				bool fSet = oParameters.TrySetValue("newKeyName", newKeyName);
				FillParameters(oParameters, eRegRequests.CreateSubKey);

				SendInstructionCommunication(request, "1a9a7448-0cbb-4542-8786-59f072aafbf8", oParameters); // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Asynchronous form of DeleteSubKey, with the same error handling as the other Async
		/// methods.
		/// </summary>
		public void DeleteSubKeyAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string keyName)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("e460722c-46c9-484b-9a57-329dc302bb79");

				FillParameters(oParameters, keyName);
				FillParameters(oParameters, eRegRequests.DeleteSubKey);

				SendInstructionCommunication(request, "e460722c-46c9-484b-9a57-329dc302bb79", oParameters); // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Unlike CopySubKeyTree, this method sends isOverwrite as a bool.
		/// </summary>
		public void CopySubKeyTreeAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, bool isOverwrite)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("a2243c3f-c5d8-4679-afd7-574113e419c5");

				FillParameters(oParameters, sourceKey);
				bool fSet1 = oParameters.TrySetValue("targetKey", targetParentKeyName);
				bool fSet2 = oParameters.TrySetValue("isOverwrite", isOverwrite);
				FillParameters(oParameters, eRegRequests.CopySubKeyTree);

				SendInstructionCommunication(request, "a2243c3f-c5d8-4679-afd7-574113e419c5", oParameters); // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Sends the same parameters as MoveSubKeyTree, including the username taken from the
		/// description.
		/// </summary>
		public void MoveSubKeyTreeAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, bool isOverwrite)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("38613b96-0f94-47d5-8d8e-f495a1d8a3c2");

				FillParameters(oParameters, sourceKey);
				bool fSet1 = oParameters.TrySetValue("targetKey", targetParentKeyName);
				bool fSet2 = oParameters.TrySetValue("isOverwrite", isOverwrite);
				bool fSet3 = oParameters.TrySetValue("username", HiveDescription?.UserName);
				FillParameters(oParameters, eRegRequests.CopySubKeyTree);

				SendInstructionCommunication(request, "38613b96-0f94-47d5-8d8e-f495a1d8a3c2", oParameters); // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Asynchronous form of GetValue; ParseResponse turns a failed reply into null rather than
		/// an exception object.
		/// </summary>
		public void GetValueAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string valueName)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("a8a2e1e6-22f6-43e6-af71-6fafce4aa7b5");

				FillParameters(oParameters, keyName);
				bool fSet = oParameters.TrySetValue("valueName", valueName);
				FillParameters(oParameters, eRegRequests.GetValue);

				SendInstructionCommunication(request, "a8a2e1e6-22f6-43e6-af71-6fafce4aa7b5", oParameters); // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Builds the value record the same way CreateValue does and also sends the provider's
		/// username, which the synchronous CreateValue does not send.
		/// </summary>
		public void CreateValueAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, RegMasterRegistryValue val)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("fc1cecbb-8afd-45c9-9f4a-b9994e1eb8b2");

				FillParameters(oParameters, keyName);

				var record = new paRegistryValueDetails()
				{
					Name = val.Name,
					ValueKind = val.Kind
				};
				record.EncodeName();
				record.SetValue(val.Value);
				bool fSet = oParameters.TrySetValue("value", record);
				oParameters.TrySetValue("username", HiveDescription?.UserName);
				FillParameters(oParameters, eRegRequests.CreateValue);

				SendInstructionCommunication(request, "fc1cecbb-8afd-45c9-9f4a-b9994e1eb8b2", oParameters);  // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// ParseResponse maps the reply to this and to the other write operations onto an
		/// ActionResultValue.
		/// </summary>
		public void DeleteValueAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, string valueName)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("1c01da17-d134-496c-89cc-2b039ea7a2eb");

				FillParameters(oParameters, keyName);
				bool fSet = oParameters.TrySetValue("valueName", valueName);
				FillParameters(oParameters, eRegRequests.DeleteValue);

				SendInstructionCommunication(request, "1c01da17-d134-496c-89cc-2b039ea7a2eb", oParameters);
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Same parameters as CopyValue, delivered asynchronously.
		/// </summary>
		public void CopyValueAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("3b2a079c-9bf8-4668-ab89-e0655866f928");

				FillParameters(oParameters, sourceKey);
				bool fSet1 = oParameters.TrySetValue("valueName", valueName);
				bool fSet2 = oParameters.TrySetValue("targetParentKeyName", targetParentKeyName);
				bool fSet3 = oParameters.TrySetValue("isOverwrite", isOverwrite);
				FillParameters(oParameters, eRegRequests.COPY_VALUE);

				SendInstructionCommunication(request, "3b2a079c-9bf8-4668-ab89-e0655866f928", oParameters); // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Same parameters as MoveValue, delivered asynchronously.
		/// </summary>
		public void MoveValueAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string targetParentKeyName, string valueName, bool isOverwrite)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("821962b8-06f5-4e56-9ddb-2eac8fd82b43");

				FillParameters(oParameters, sourceKey);
				bool fSet1 = oParameters.TrySetValue("valueName", valueName);
				bool fSet2 = oParameters.TrySetValue("targetParentKeyName", targetParentKeyName);
				bool fSet3 = oParameters.TrySetValue("isOverwrite", isOverwrite);
				FillParameters(oParameters, eRegRequests.MOVE_VALUE);

				SendInstructionCommunication(request, "821962b8-06f5-4e56-9ddb-2eac8fd82b43", oParameters); // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// The old key name is sent as the path, as in RenameKey.
		/// </summary>
		public void RenameKeyAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string oldName, string newName)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("b7a56978-8ede-4767-bbcf-cd2b87fabbb4");

				FillParameters(oParameters, oldName);
				bool fSet = oParameters.TrySetValue("newName", newName);
				FillParameters(oParameters, eRegRequests.RenameKey);

				SendInstructionCommunication(request, "b7a56978-8ede-4767-bbcf-cd2b87fabbb4", oParameters); // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Imports a registry file. No path or hive is set; the request carries only the file
		/// content, the file name and the opcode.
		/// </summary>
		public void ImportSubKeyAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string fileName, byte[] fileByteArr)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("ce392127-eccd-4f95-bc4a-878cf0bc6cac");

				// The bytes are carried as a string by reading them as UTF-16, two bytes per
				// character, so 0x41 0x00 becomes "A". The receiver needs the same encoding to get
				// the bytes back.
				string sFileByteArr = Encoding.Unicode.GetString(fileByteArr);
				bool fSet1 = oParameters.TrySetValue("fileByteArr", sFileByteArr);
				bool fSet2 = oParameters.TrySetValue("fileName", fileName);
				FillParameters(oParameters, eRegRequests.ImportSubKey);

				SendInstructionCommunication(request, "ce392127-eccd-4f95-bc4a-878cf0bc6cac", oParameters); // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Same parameters as RenameValue, delivered asynchronously.
		/// </summary>
		public void RenameValueAsync(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string sourceKey, string oldName, string newName)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("4c7ae3e3-0dee-4c92-b035-1fc1760ae5b9");

				FillParameters(oParameters, sourceKey);
				bool fSet1 = oParameters.TrySetValue("oldName", oldName);
				bool fSet2 = oParameters.TrySetValue("newName", newName);
				FillParameters(oParameters, eRegRequests.RenameValue);

				SendInstructionCommunication(request, "4c7ae3e3-0dee-4c92-b035-1fc1760ae5b9", oParameters); // *** Response will be sent via different event
			}
			catch (Exception ex)
			{
				request.SetProviderResponse(this, ex);
			}
		}

		/// <summary>
		/// Starts a send-to-import conversation for request.OperationId. It sends the file size,
		/// the file path, the source user SID, this provider's hive details and the number of
		/// targets, waits for the auditing send, and registers a PendingImport for the later
		/// packets. Errors are written to the trace, not thrown.
		/// </summary>
		public void SendFileToImport(SendFileToImportRequest request)
		{
			try
			{
				SendFileToImportDescriptor oDescriptor = request.ImportDescriptor;
				var oParameters = CreateInstructionCommunication("5A806B6E-5E82-4659-A07C-60C87FE4855D");
				FillParameters(oParameters, eRegRequests.SendFileToImport);
				bool fSet1 = oParameters.TrySetValue("fileSize", request.FileSize);
				bool providerHashCodeSet = oParameters.TrySetValue("providerhash", GetHashCode());
				bool fSet2 = oParameters.TrySetValue("filePath", request.FilePath);
				bool fSet3 = oParameters.TrySetValue("sourceUserSid", request.SourceUserSid);
				// isUserType and usersid describe this provider's hive, while sourceUserSid comes
				// from the request.
				bool fSet5 = oParameters.TrySetValue("isUserType", HiveDescription.Type == DBShared.ProviderType.User);
				bool fSet6 = oParameters.TrySetValue("usersid", HiveDescription.UserSid);
				bool fSet7 = oParameters.TrySetValue("operationId", request.OperationId);
				bool fSet8 = oParameters.TrySetValue("uniqueName", HiveDescription.UniqueName);
				bool fSet9 = oParameters.TrySetValue("targetNumbers", request.TargetsNumber);

				paAction oLogCreationAction;
				paAction oResult = SendInstructionCommunication("5A806B6E-5E82-4659-A07C-60C87FE4855D", oParameters, request.ImportDescriptor.AuditInfo, out oLogCreationAction);
				// Registered before the done check below, because FinishSendImport looks this
				// entry up and removes it; without the entry the completion handling would find
				// nothing.
				m_oKeysInfoDictionary[request.OperationId] = new PendingImport(oLogCreationAction, oDescriptor);
				
				// If the log-creation action has already finished, the conversation is closed at
				// once with a message that names the target and, on failure, the remote error.
				if (oLogCreationAction.eExecutionStatus == eActionState.Done)
				{
					string sMessge;
					if (oLogCreationAction.eResult != eActionResult.Success)
					{
						sMessge = string.Format("Ended send file to import operation to '{0}' with error '{1}'.", HiveDescription.UniqueName, oLogCreationAction.sMessage);
					}
					else
					{
						sMessge = string.Format("Ended send file to import operation to '{0}' successfully.", HiveDescription.UniqueName);
					}
					FinishSendImport(sMessge, request.OperationId);
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during Retrieve Export To Distribute operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Posts the next file packet on the pending import's action and then reports progress to
		/// the descriptor. Operation ids with no pending entry are ignored.
		/// </summary>
		public void SendNextPacketToImport(int lastRead, char[] packet, int packetNumber, string hashFile, string operationId)
		{
			try
			{
				PendingImport oWrapObj;
				if (m_oKeysInfoDictionary.TryGetValue(operationId, out oWrapObj))
				{
					object fileSize;
					oWrapObj.Action.SetProperty("lastRead", lastRead);
					oWrapObj.Action.SetProperty("packet", packet);
					oWrapObj.Action.SetProperty("packetNumber", packetNumber);
					oWrapObj.Action.SetProperty("fileContentHash", hashFile);
					oWrapObj.Action.SetProperty("messageCode", "nextImportPacket");
					// The total size is read back from the action's fileSize property and
					// converted to long. A value that cannot be converted throws before the post,
					// so the packet is not sent and the error goes to the trace.
					fileSize = oWrapObj.Action.GetProperty("fileSize");
					long lSize = Convert.ToInt64(fileSize);
					CheckMachineIsReady();
					InstructionFactory.CreateFactory().PostActionMessage(oWrapObj.Action);
					// Progress is reported after the post, with this packet's lastRead count and
					// the total size.
					oWrapObj.Descriptor.OnDataRead(new DistributeKeyInfoEventArgs(operationId) {LastBytesRead = lastRead, TotalSize = lSize});
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during find next search result operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Tells the machine to abort the import and gives the reason. The pending entry stays in
		/// place until FinishSendImport removes it.
		/// </summary>
		public void AbortSendImport(string failureReason, string operationId)
		{
			try
			{
				PendingImport oWrapObj;
				if (m_oKeysInfoDictionary.TryGetValue(operationId, out oWrapObj))
				{
					oWrapObj.Action.SetProperty("messageCode", "abortImport");
					oWrapObj.Action.SetProperty("failureReason", failureReason);
					CheckMachineIsReady();
					InstructionFactory.CreateFactory().PostActionMessage(oWrapObj.Action);
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during find next search result operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Only notifies the descriptor that importing has begun; nothing is sent to the machine.
		/// </summary>
		public void StartImportingNotify(string operationId)
		{
			try
			{
				PendingImport oWrapObj;
				if (m_oKeysInfoDictionary.TryGetValue(operationId, out oWrapObj))
				{
					oWrapObj.Descriptor.OnImporting(new DistributeKeyInfoEventArgs(operationId));
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during find next search result operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Final packet: works like SendNextPacketToImport but uses messageCode "lastRead", sends
		/// no content hash, and leaves TotalSize out of the progress report.
		/// </summary>
		public void LastSendImport(int lastRead, char[] packet, int packetNumber, string operationId)
		{
			try
			{
				PendingImport oWrapObj;
				if (m_oKeysInfoDictionary.TryGetValue(operationId, out oWrapObj))
				{
					oWrapObj.Action.SetProperty("lastRead", lastRead);
					oWrapObj.Action.SetProperty("packet", packet);
					oWrapObj.Action.SetProperty("packetNumber", packetNumber);
					oWrapObj.Action.SetProperty("messageCode", "lastRead");
					CheckMachineIsReady();
					InstructionFactory.CreateFactory().PostActionMessage(oWrapObj.Action);
					oWrapObj.Descriptor.OnDataRead(new DistributeKeyInfoEventArgs(operationId) { LastBytesRead = lastRead });
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during find next search result operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Closes an import. A non-empty failureReason is reported through OnCopyError, and a null
		/// or empty one through OnFillManuallyProgressBar. The entry is then removed, so later
		/// messages for this id are ignored.
		/// </summary>
		public void FinishSendImport(string failureReason, string operationId)
		{
			try
			{
				PendingImport oWrapObj;
				if (m_oKeysInfoDictionary.TryGetValue(operationId, out oWrapObj))
				{
					SendFileToImportDescriptor oDescriptor = oWrapObj.Descriptor;
					if (!string.IsNullOrEmpty(failureReason))
					{
						oDescriptor.OnCopyError(new DistributeKeyInfoEventArgs(operationId, failureReason));
					}
					else
					{
						oDescriptor.OnFillManuallyProgressBar(new DistributeKeyInfoEventArgs(operationId));
					}
					m_oKeysInfoDictionary.Remove(operationId);
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during find next search result operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// abort the distribute operation in the UI machine. 
		/// </summary>
		/// <param name="operationId"></param>
		public void StopDistributeOperation(string operationId)
		{
			// Each abort does nothing when its dictionary lacks the id, so calling both covers
			// whichever phase the operation is in.
			AbortRetrieveExport("User aborted operation.", operationId);
			AbortSendImport("User aborted operation.", operationId);
		}

		/// <summary>
		/// for getting export unique operation will send instruction
		/// </summary>
		/// <param name="request"></param>
		/// <param name="keyName"></param>
		/// <param name="worker"></param>
		public void RetrieveExportToDistribute(DBShared.AsyncOperationRequest<IRemoteHiveProvider> request, string keyName, SendFileToImportWorker worker)
		{
			try
			{
				var oParameters = CreateInstructionCommunication("089C9AE4-42AB-4530-A121-AD33200BEF72");

				FillParameters(oParameters, keyName);
				FillParameters(oParameters, eRegRequests.ExportToDistribute);
				bool fSet1 = oParameters.TrySetValue("providerhash", GetHashCode());

				string sOperationId = worker.OperationId;

				bool fSet2 = oParameters.TrySetValue("operationId", sOperationId);
				// Registered before sending, so FailedRetrievFileExport can find the worker.
				m_oExportToDistributeDictionary[worker.OperationId] = worker;

				worker.State = SendFileToImportState.PrepareCopyProcess;

				paAction oLogCreationAction;
				SendInstructionCommunication(request, "089C9AE4-42AB-4530-A121-AD33200BEF72", oParameters, out oLogCreationAction);
				// RetrieveNextPacketOfExport, AbortRetrieveExport, FinishedRetrievFileExport and
				// FailedRetrievFileExport each act only when this entry exists.
				m_oActionDictionary[sOperationId] = oLogCreationAction;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during Retrieve Export To Distribute operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Requests the next packet of the export
		/// </summary>
		/// <param name="operationId"></param>
		public void RetrieveNextPacketOfExport(string operationId)
		{
			try
			{
				paAction oAction;
				if (m_oActionDictionary.TryGetValue(operationId, out oAction))
				{
					oAction.SetProperty("messageCode", "nextPacket");
					CheckMachineIsReady();
					InstructionFactory.CreateFactory().PostActionMessage(oAction);
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during find next search result operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}
        
		/// <summary>
		/// Abort the retrieve
		/// </summary>
		public void AbortRetrieveExport(string failureReason, string operationId)
		{
			try
			{
				paAction oAction;
				if (m_oActionDictionary.TryGetValue(operationId, out oAction))
				{
					oAction.SetProperty("messageCode", "abortExport");
					oAction.SetProperty("failureReason", failureReason);
					CheckMachineIsReady();
					InstructionFactory.CreateFactory().PostActionMessage(oAction);
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during find next search result operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// finish the xml file retrieving process
		/// </summary>
		/// <param name="isSucceeded">true if there were no errors during the process </param>
		/// <param name="filePath">path of the copied file</param>
		public void FinishedRetrievFileExport(bool isSucceeded, string filePath, string operationId)
		{
			try
			{
				paAction oAction;
				if (m_oActionDictionary.TryGetValue(operationId, out oAction))
				{
					oAction.SetProperty("filePath", filePath);
					if (isSucceeded)
						oAction.SetProperty("messageCode", "SucceededExport");
					else
						oAction.SetProperty("messageCode", "FailedExport");

					CheckMachineIsReady();
					InstructionFactory.CreateFactory().PostActionMessage(oAction);
					bool fRemove1 = m_oActionDictionary.Remove(operationId);
					bool fRemove2 = m_oExportToDistributeDictionary.Remove(operationId);
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during Finished Retriev File Export operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// send error message recieptly when error arises. 
		/// </summary>
		/// <param name="msg">error message </param>
		public void FailedRetrievFileExport(string msg, string operationId)
		{
			try
			{
				paAction oAction;
				if (m_oActionDictionary.TryGetValue(operationId, out oAction))
				{
					bool fRemove = m_oActionDictionary.Remove(operationId);
					SendFileToImportWorker oWorker;
					if (m_oExportToDistributeDictionary.TryGetValue(operationId, out oWorker))
					{
						oWorker.Abort(msg);
					}
					bool fRemove2 = m_oExportToDistributeDictionary.Remove(operationId);
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during Failed Retriev File Export operation on registry provider.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Turns the reply to an Async request into a result object, dispatching on the opCode
		/// echoed in the reply. For GetSubKeysNames and GetValues a failure is returned as an
		/// exception object rather than thrown. A non-numeric opCode string makes Convert.ToInt32
		/// throw to the caller.
		/// </summary>
		public object ParseResponse(paAction result)
		{
			var opCode = (eRegRequests) Convert.ToInt32(result.GetProperty("opCode"));

			switch (opCode)
			{
				case eRegRequests.GetSubKeysNames:
					// There are no braces, so the else pairs with the inner if and the whole
					// choice runs only on failure. The reason "unavalilableUserHive" gives a
					// UserHiveUnavailableException, and any other reason gives a plain Exception;
					// each carries the remote message.
					if (result.eResult != eActionResult.Success)
						if ((result.GetProperty("exceptionReason") as string) == "unavalilableUserHive")
							return new UserHiveUnavailableException(result.sMessage);
						else
							return new Exception(result.sMessage);

					var subKeys = (result.GetProperty("response") as string[]);
					if (subKeys == null)
						return (null);

					// Decode Names to use dealing '\' chars
					subKeys = DecodeNamesArray(subKeys);
					return (subKeys);

				case eRegRequests.GetValues:
					// As for subkey names, a failure returns an exception object chosen by
					// exceptionReason.
					if (result.eResult != eActionResult.Success)
						if ((result.GetProperty("exceptionReason") as string) == "unavalilableUserHive")
							return new UserHiveUnavailableException(result.sMessage);
						else
							return new Exception(result.sMessage);
                    
					// Same conversion as the synchronous GetValues: each record's name is decoded
					// before its value is read.
					var regRecords = result.GetProperty("response") as List<paRegistryValueDetails>;

					var res = new List<RegMasterRegistryValue>();

					if (regRecords != null)
					{
						foreach (var regRecord in regRecords)
						{
							regRecord.DecodeName();
							object oValue = regRecord.GetValue();
							res.Add(new RegMasterRegistryValue()
							{ Name = regRecord.Name, Kind = regRecord.ValueKind, Value = oValue });
						}
					}
					return (res.ToArray());
				// All the write operations and ImportSubKey map to an ActionResultValue, with the
				// remote message attached on failure.
				case eRegRequests.CreateSubKey:
				case eRegRequests.DeleteSubKey:
				case eRegRequests.CopySubKeyTree:
				case eRegRequests.MoveSubKeyTree:
				case eRegRequests.CreateValue:
				case eRegRequests.DeleteValue:
				case eRegRequests.RenameKey:
				case eRegRequests.RenameValue:
				case eRegRequests.COPY_VALUE:
				case eRegRequests.MOVE_VALUE:
				case eRegRequests.ImportSubKey:
					if (result.eResult == eActionResult.Success)
						return new ActionResultValue() { IsSuccess = true };
					return new ActionResultValue() { IsSuccess = false, ErrorDescription = result.sMessage };

				// Unlike the list operations, a failed GetValue gives null rather than an
				// exception object.
				case eRegRequests.GetValue:
					if (result.eResult != eActionResult.Success)
						return null;

					try
					{
						var oValueRecord = result.GetProperty("response") as paRegistryValueDetails;
						if (oValueRecord == null)
							return null;
						oValueRecord.DecodeName();
						object oValue = oValueRecord.GetValue();
						return new RegMasterRegistryValue() { Name = oValueRecord.Name, Kind = oValueRecord.ValueKind, Value = oValue };
					}
					catch
					{
						return null;
					}
				// Follows the same rules as GetAccountsNames: an empty list on failure or
				// exception, and null when the response is not a list.
				case eRegRequests.GET_ACCOUNTS:
					try
					{
						if (result.eResult != eActionResult.Success)
							return new List<LoadedUserInfo>();

						return (result.GetProperty("response") as List<LoadedUserInfo>);
					}
					catch
					{
						return new List<LoadedUserInfo>();
					}
				// Export replies carry the file path in both outcomes, so the caller gets Path
				// even when IsSuccess is false.
				case eRegRequests.ExportToDistribute:
					if (result.eResult == eActionResult.Success)
						return new ActionResultValue() { IsSuccess = true, Path = result.GetProperty("filePath") as string };
					return new ActionResultValue() { IsSuccess = false, ErrorDescription = result.sMessage, Path = result.GetProperty("filePath") as string };
				// Any opcode not listed above, such as StartSearch, gives null.
				default:
					return null;
			}
		}

		#region Private methods
		/// <summary>
		/// Called from the CommunicationBroken handler and raised with this provider as sender;
		/// nothing happens when no listener is attached.
		/// </summary>
		private void FireMachineUnavailable()
		{
			if (m_oMachineUnavailable != null)
			{
				m_oMachineUnavailable(this, EventArgs.Empty);
			}
		}
		#endregion

		#region Implementation of IDisposable
		/// <summary>
		/// Under m_lockObject5 it unsubscribes from the machine, raises Disposed and sets
		/// m_isDisposed. If a Disposed handler throws, the exception is swallowed and the flag is
		/// not yet set, so a later call runs the steps again.
		/// </summary>
		public void Dispose()
		{
			try
			{
				lock (m_lockObject5)
				{
					if (m_isDisposed == false)
					{
						m_oMachine.CommunicationBroken -= OnMachineUnavailable;
						if (m_oDisposed != null)
						{
							m_oDisposed(this, EventArgs.Empty);
						}
						m_isDisposed = true;
					}
				}
			}
			catch { 	}
		}
		#endregion
	}

}
