/*
 * Builds the default action property bags for several registry request handlers, and reassembles a
 * file that an agent sends back to the console in numbered packets. Each
 * CreateDefaultActionPropertyBag override first adds its own properties to a new bag. It then
 * copies in any property from the base class's bag whose lowercased name is not already a key. The
 * retrieve-export handler keeps one RetrieveFileRequest per operation id. OnMessageReceived checks
 * packet order, writes each packet and asks the stored factory for the next one until a "lastRead"
 * message closes the file. OnActionDone copies the file path onto the finished action and drops
 * the request.
 */
using CalnoRix.Collections;
using CalnoRix.ZalriVio;
using CalnoRix.General;
using CalnoRix.RegMasterShared;

using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
	#region RegistryReadRequestEventHandler

	/// <summary>
	/// Define <see cref="RegistryReadRequestEventHandler"/> for instructions of ZalriVio console.
	/// </summary>
	public class RegistryReadRequestEventHandler : RegistryRequestsEventHandler
	{
		#region C'Tor

		/// <summary>
		/// Initializes new instance of <see cref="RegistryReadRequestEventHandler"/> class.
		/// </summary>
		public RegistryReadRequestEventHandler()
		{
		}

		#endregion C'Tor

		#region Public Methods

		/// <summary>
		///	Create default <see cref="ActionPropertyBag"/>.
		/// </summary>
		/// <returns>An <see cref="ActionPropertyBag"/> instance.</returns>
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			// A new bag is built on every call, so callers never share one instance.
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();

			try
			{
				// Added before the merge loop so that a base property stored under the same
				// lowercased key is not copied over it. The value is set to true to mark a read;
				// the write handler sets the same property to false.
				ActionProperty isReadProperty = new ActionProperty("IsRead", ActionPropertyType.Int32, false,
																		 "Request read or write operation.");
				oPropertyBag.AddOrEdit(isReadProperty);
				isReadProperty.SetValue(true);

				// The base bag is built fresh here. A base property is copied only when this bag
				// has no key equal to its lowercased name, so properties added above take
				// precedence as long as the bag stores keys in lower case.
				foreach (ActionProperty property in base.CreateDefaultActionPropertyBag().Values)
				{
					if (!oPropertyBag.ContainsKey(property.Name.ToLower()))
					{
						oPropertyBag.AddOrEdit(property);
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception is traced as a warning and not rethrown, so the caller gets
				// whatever part of the bag was filled before the failure.
				sxTrace.WriteEvent(TraceEventType.Warning,
					String.Format("Unexpected error occurred during create propety bag for registry read request./r/nError: {0}", ex.Message));
			}

			return oPropertyBag;
		}

		#endregion
	}

	#endregion RegistryReadRequestEventHandler

	#region RegistryRenameKeyRequestEventHandler

	/// <summary>
	/// Define <see cref="RegistryRenameKeyRequestEventHandler"/> for instructions of ZalriVio console.
	/// </summary>
	public class RegistryRenameKeyRequestEventHandler : RegistryWriteRequestEventHandler
	{

		#region C'Tor

		/// <summary>
		/// Initializes new instance of <see cref="RegistryRenameKeyRequestEventHandler"/> class.
		/// </summary>
		public RegistryRenameKeyRequestEventHandler()
		{}

		#endregion C'Tor

		#region Public Methods

		/// <summary>
		///	Create default <see cref="ActionPropertyBag"/>.
		/// </summary>
		/// <returns>An <see cref="ActionPropertyBag"/> instance.</returns>
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();

			try
			{
				// The base is the write handler, so after the merge this bag also carries IsRead
				// set to false.
				ActionProperty oActionProperty = new ActionProperty("newName", ActionPropertyType.String, false,
																		 "The key new name.");
				oPropertyBag.AddOrEdit(oActionProperty);

				foreach (ActionProperty property in base.CreateDefaultActionPropertyBag().Values)
				{
					if (!oPropertyBag.ContainsKey(property.Name.ToLower()))
					{
						oPropertyBag.AddOrEdit(property);
					}
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Warning,
					String.Format("Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: {0}", ex.Message));
			}

			return oPropertyBag;
		}

		#endregion
	}

	#endregion RegistryRenameKeyRequestEventHandler

	#region RegistryRenameValueRequestEventHandler

	/// <summary>
	/// Define <see cref="RegistryRenameValueRequestEventHandler"/> for instructions of ZalriVio console.
	/// </summary>
	public class RegistryRenameValueRequestEventHandler : RegistryWriteRequestEventHandler
	{

		#region C'Tor

		/// <summary>
		/// Initializes new instance of <see cref="RegistryRenameValueRequestEventHandler"/> class.
		/// </summary>
		public RegistryRenameValueRequestEventHandler()
		{}

		#endregion C'Tor

		#region Public Methods

		/// <summary>
		///	Create default <see cref="ActionPropertyBag"/>.
		/// </summary>
		/// <returns>An <see cref="ActionPropertyBag"/> instance.</returns>
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();

			try
			{
				// A value rename needs both names: newName here and oldName just below.
				ActionProperty oActionProperty = new ActionProperty("newName", ActionPropertyType.String, false,
																		 "The value new name.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("oldName", ActionPropertyType.String, false,
																		 "The old value name.");
				oPropertyBag.AddOrEdit(oActionProperty);


				foreach (ActionProperty property in base.CreateDefaultActionPropertyBag().Values)
				{
					if (!oPropertyBag.ContainsKey(property.Name.ToLower()))
					{
						oPropertyBag.AddOrEdit(property);
					}
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Warning,
					String.Format("Unexpected error occurred during create propety bag for Create new subKey registry Controller./r/nError: {0}", ex.Message));
			}

			return oPropertyBag;
		}

		#endregion
	}

	#endregion RegistryRenameValueRequestEventHandler

	#region RegistryRetrieveExportToDistributeEventHandler

	/// <summary>
	/// Define <see cref="RegistryRetrieveExportToDistributeEventHandler"/> for instructions of ZalriVio console.
	/// </summary>
	public class RegistryRetrieveExportToDistributeEventHandler : RegistryWriteRequestEventHandler
	{

		#region C'Tor

		/// <summary>
		/// Initializes new instance of <see cref="RegistryRetrieveExportToDistributeEventHandler"/> class.
		/// </summary>
		public RegistryRetrieveExportToDistributeEventHandler()
		{
		}

		#endregion C'Tor

		#region Public Methods

		/// <summary>
		///	Create default <see cref="ActionPropertyBag"/>.
		/// </summary>
		/// <returns>An <see cref="ActionPropertyBag"/> instance.</returns>
		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			// Besides the transfer fields added here, the merged bag includes the write handler's
			// IsRead set to false.
			ActionPropertyBag oPropertyBag = new ActionPropertyBag();

			try
			{
				// These names match the properties that OnMessageReceived and OnActionDone read
				// from the agent's messages.
				ActionProperty oActionProperty = new ActionProperty("providerhash", ActionPropertyType.Int32, false,
																		 "The provider Hash.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("packet", ActionPropertyType.Int32, false,
																		 "Packet of byte array.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("lastRead", ActionPropertyType.Int32, false,
																		 "Last read bytes array.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("failureReason", ActionPropertyType.Int32, false,
																		 "Failure reason.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("packetNumber", ActionPropertyType.Int32, false,
																		 "The Packet number.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("fileContentHash", ActionPropertyType.Int32, false,
																		 "The file content hash.");
				oPropertyBag.AddOrEdit(oActionProperty);

				oActionProperty = new ActionProperty("filePath", ActionPropertyType.Int32, false,
																		 "The file path.");
				oPropertyBag.AddOrEdit(oActionProperty);
				oActionProperty = new ActionProperty("operationId", ActionPropertyType.Int32, false,
																		 "The operation Id.");
				oPropertyBag.AddOrEdit(oActionProperty);

				foreach (ActionProperty property in base.CreateDefaultActionPropertyBag().Values)
				{
					if (!oPropertyBag.ContainsKey(property.Name.ToLower()))
					{
						oPropertyBag.AddOrEdit(property);
					}
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Warning,
					String.Format("Unexpected error occurred during create propety bag for registry write request./r/nError: {0}", ex.Message));
			}

			return oPropertyBag;
		}

		/// <summary>
		/// Called when console receive message action.
		/// </summary>
		/// <param name="oMessage">The message action that received.</param>
		public override void OnMessageReceived(paAction oMessage)
		{
			// The factory is taken from the instruction factory's stored "regFactory" object. When
			// none is stored, the message is dropped without aborting the export.
			RegMasterEngine.ZalriVioRegMasterFactory factory = (InstructionFactory.CreateFactory() as InstructionFactory).GetStoredObject("regFactory") as RegMasterEngine.ZalriVioRegMasterFactory;

			if (null == factory) { return; }

			// A missing messageCode or operationId also ends handling silently; no abort is sent,
			// because there would be no operation to address it to.
			var messageCode = oMessage.GetProperty("messageCode") as string;

			if (String.IsNullOrEmpty(messageCode)) { return; }

			var operationId = oMessage.GetProperty("operationId") as string;

			if (String.IsNullOrEmpty(operationId)) { return; }

			RetrieveFileRequest request;
			// The first message for an operation id creates the request; later messages reuse it
			// from the synchronized dictionary.
			if (!exportsToImportRequests.TryGetValue(operationId, out request))
			{
				request = new RetrieveFileRequest();
				this.exportsToImportRequests[operationId] = request;
			}

			// The message's packetNumber is one higher than the request's current PacketNumber.
			// For example, when request.PacketNumber is 0, the message must carry 1. Any other
			// value aborts the export, so packets are accepted only in order.
			int currentPacketNumber = Convert.ToInt32(oMessage.GetProperty("packetNumber")) - 1;

			if (currentPacketNumber != request.PacketNumber)
			{
				factory.AbortGetExport(oMessage, "Failed retrieve packet of read bytes in the correct order.", operationId);
				return;
			}

			// The packet must arrive as a char array; anything else aborts the export.
			var packet = oMessage.GetProperty("packet") as char[];
			if (null == packet)
			{
				factory.AbortGetExport(oMessage, "Failed retrieve packet of read bytes.", operationId);
				return;
			}

			// The expected hash is taken from the first message that supplies one. If a message
			// lacks it, the next message tries again.
			if (String.IsNullOrEmpty(request.FileHash))
			{
				var fileHash = oMessage.GetProperty("fileContentHash") as string;
				request.FileHash = fileHash;
			}

			int lastReadLen;
			// The comparison ignores case. On the final message, any remaining bytes are written
			// and the request is disposed. Then the factory is told whether ValidateHashFile
			// passed and where the file is.
			if (String.Compare("lastRead", messageCode, true) == 0)
			{
				lastReadLen = Convert.ToInt32(oMessage.GetProperty("lastRead"));

				// A lastRead of 0 means the packet carries no bytes to write.
				if (0 != lastReadLen)
				{
					request.WriteNextPacket(packet, lastReadLen);
				}

				request.DisposeRequest();
				factory.FinishGetExport(oMessage, request.ValidateHashFile(), request.FilePath, operationId);
				return;
			}

			// For an ordinary packet, the bytes are written and the same message object is sent
			// back with its code changed to "nextPacket", which requests the following packet.
			lastReadLen = Convert.ToInt32(oMessage.GetProperty("lastRead"));
			if (0 != lastReadLen)
			{
				request.WriteNextPacket(packet, lastReadLen);
			}


			//send next packet message by console.

			oMessage.SetProperty("messageCode", "nextPacket");
			factory.GetNextPacketExport(oMessage, operationId);

		}


		/// <summary>
		/// raise when Console action is finished.
		/// </summary>
		/// <param name="oAction">The finished Console action.</param>
		public override void OnActionDone(paAction oAction)
		{
			// Runs whether the transfer ended normally or not, so the operation's entry is always
			// removed from the dictionary when it exists.
			RetrieveFileRequest request = null;

			string operationId = oAction.GetProperty("operationId") as string;
			if(!String.IsNullOrEmpty(operationId) && exportsToImportRequests.TryGetValue(operationId, out request))
			{
				if(null != request) 
				{
					// The local path of the reassembled file is copied onto the finished action
					// for its consumers.
					oAction.SetProperty("filePath", request.FilePath);
				}

				request.DisposeRequest();
				this.exportsToImportRequests.Remove(operationId);
			}
			
			RegMasterEngine.ZalriVioRegMasterFactory factory = (InstructionFactory.CreateFactory() as InstructionFactory).GetStoredObject("regFactory") as RegMasterEngine.ZalriVioRegMasterFactory;
			if (null == factory) { return; }

			// A failed action is reported to the factory with the action's message. When no
			// factory is stored, the method returns before base.OnActionDone is called.
			if (oAction.eResult != eActionResult.Success)
			{
				factory.FailedRetrievFileExport(oAction, oAction.sMessage, operationId);
			}

			base.OnActionDone(oAction);
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Keyed by operation id and held per handler instance. Entries are added by
		/// OnMessageReceived and removed by OnActionDone.
		/// </summary>
		private SynchronizedDictionary<string, RetrieveFileRequest> exportsToImportRequests = new SynchronizedDictionary<string, RetrieveFileRequest>();

		#endregion
	}

	#endregion RegistryRetrieveExportToDistributeEventHandler
}
