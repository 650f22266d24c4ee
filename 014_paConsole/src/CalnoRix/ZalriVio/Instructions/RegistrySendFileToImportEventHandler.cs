/*
 * Streams a local file to one or more agents for a registry import. A packet goes out only after
 * the agents acknowledge the previous one. All instances share a static dictionary of
 * SendFileRequest objects keyed by operation id. OnActionCreated creates the request for the first
 * target and adds each further target as a provider. OnMessageReceived records acknowledgements
 * and calls sendNextPacket when ReciveACK returns true. OnActionDone and the reevaluation-failed
 * handler remove providers and dispose the request once none remain.
 */
using CalnoRix.Collections;
using log4net;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.General;
using CalnoRix.RegMasterEngine;
using CalnoRix.RegMasterShared;

using System;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
	#region RegistrySendFileToImportEventHandler

	/// <summary>
	/// Define <see cref="RegistrySendFileToImportEventHandler"/> for instructions of ZalriVio console.
	/// </summary>
	public class RegistrySendFileToImportEventHandler : RegistryWriteRequestEventHandler
	{
		#region C'Tor

		/// <summary>
		/// Initializes new instance of <see cref="RegistrySendFileToImportEventHandler"/> class.
		/// </summary>
		public RegistrySendFileToImportEventHandler()
		{
		}

		private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.Instructions"); // ZalriVio logger used to log the instruction stuff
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
				oActionProperty = new ActionProperty("fileSize", ActionPropertyType.Int32, false,
																		 "The file Size.");
				oPropertyBag.AddOrEdit(oActionProperty);
				oActionProperty = new ActionProperty("sourceUserSid", ActionPropertyType.Int32, false,
																		 "The source user sid.");
				oPropertyBag.AddOrEdit(oActionProperty);
				oActionProperty = new ActionProperty("isUserType", ActionPropertyType.Int32, false,
																		 "Is user type.");
				oPropertyBag.AddOrEdit(oActionProperty);
				oActionProperty = new ActionProperty("operationId", ActionPropertyType.Int32, false,
																		 "Operation Id.");
				oPropertyBag.AddOrEdit(oActionProperty);
				oActionProperty = new ActionProperty("uniqueName", ActionPropertyType.Int32, false,
																		 "Target unique name.");
				oPropertyBag.AddOrEdit(oActionProperty);
				oActionProperty = new ActionProperty("targetNumbers", ActionPropertyType.Int32, false,
																		 "Target numbers.");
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
		/// Raise when Console action created.
		/// </summary>
		/// <param name="e">Argument that pass to event handler.</param>
		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			// The delayed task executer is taken from the factory's engine here. sendNextPacket,
			// the reevaluation handler and OnActionDone use that field, so this method must have
			// run on the instance first.
			RegMasterEngine.ZalriVioRegMasterFactory factory = (InstructionFactory.CreateFactory() as InstructionFactory).GetStoredObject("regFactory") as RegMasterEngine.ZalriVioRegMasterFactory;

			if(null == factory) { return; }

			this.delayedTasksExecuter = factory.Engine.DelayedExecuter;

			int providerHash = Convert.ToInt32(e.Action.GetProperty("providerhash"));
			var operationId = e.Action.GetProperty("operationId") as String;
			var uniqueName = e.Action.GetProperty("uniqueName") as String;

			log.Info(String.Format("Started send file to import operation to '{0}'.", uniqueName));

			int targetNumbers = Convert.ToInt32(e.Action.GetProperty("targetNumbers"));

			// A null operationId ends the method after the start has been logged; no abort is
			// sent.
			if (null == operationId) { return; }

			SendFileRequest request;
			// Only the first target of an operation creates the request. The file must exist, and
			// a FileNotFoundException from the constructor is also turned into an abort for this
			// provider.
			if(!importRequestsByOperatioId.TryGetValue(operationId, out request))
			{
				var filePath = e.Action.GetProperty("filePath") as String;
				if (String.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
				{
					sxTrace.WriteEvent(TraceEventType.Error, String.Format("Could not found the file '{0}' inorder to send it to '{1}'.", filePath, uniqueName));
					factory.AbortSendImport(providerHash, "Could not found file to send.", operationId);
					return;
				}
				try
				{
					request = new SendFileRequest(filePath, operationId, targetNumbers);
				}
				catch (System.IO.FileNotFoundException)
				{
					factory.AbortSendImport(providerHash, String.Format("Failed to find the file '{0}' to import registry key.", filePath), operationId);
					return;
				}
				
				// The handler is attached once, when the request is created. It is detached when
				// the last provider is removed.
				request.ReevaluationFailed += new EventHandler(request_ReevaluationFailed);
				request.AddProvider(uniqueName, providerHash);
				importRequestsByOperatioId[operationId] = request;
			}
			else
			{
				request.AddProvider(uniqueName, providerHash);
			}

			log.Info(String.Format("Added '{0}' as provider on 'send file to import operation'.", uniqueName));
		}

		/// <summary>
		/// Aborts every provider that still has a hash code with "Operation timeout." and removes
		/// it. When the count reaches zero, the request is disposed, its pending timeout task
		/// removed, the handler detached and the entry dropped.
		/// </summary>
		void request_ReevaluationFailed(object sender, EventArgs e)
		{
			RegMasterEngine.ZalriVioRegMasterFactory factory = (InstructionFactory.CreateFactory() as InstructionFactory).GetStoredObject("regFactory") as RegMasterEngine.ZalriVioRegMasterFactory;

			if (null == factory) { return; }

			var request = sender as SendFileRequest;
			if (null == request) { return; }

			foreach (var uniqueName in request.ProvidersUniqueNames)
			{
				int providerHashCode;
				if (request.TryGetProviderHashCode(uniqueName, out providerHashCode))
				{
					sxTrace.WriteEvent(TraceEventType.Error, String.Format("Reevaluation failed. The provider '{0}' has timed out.", uniqueName, request.FilePath));
					factory.AbortSendImport(providerHashCode, "Operation timeout.", request.OperationId);
					bool empty;
					request.RemoveProvider(uniqueName, out empty);
					if(request.ProvidersCount == 0)
					{
						request.DisposeRequest();
						this.delayedTasksExecuter.Remove(new Action(request.ReevaluateRequestTimeout));
						request.ReevaluationFailed -= request_ReevaluationFailed;
						importRequestsByOperatioId.Remove(request.OperationId);
					}
				}
			}
		}

		/// <summary>
		/// Raise when Console get a message from a provider.
		/// </summary>
		/// <param name="oMessage">The message that console get from provider.</param>
		public override void OnMessageReceived(paAction oMessage)
		{
			var operationId = oMessage.GetProperty("operationId") as String;
			if (null == operationId) { return; }

			SendFileRequest request;
			if (!importRequestsByOperatioId.TryGetValue(operationId, out request)) { return; }

			// The log shows packetNumber minus one, the number of the packet the agent is
			// acknowledging.
			int currentPacket = Convert.ToInt32(oMessage.GetProperty("packetNumber"));
			string uniqueName = oMessage.GetProperty("uniqueName") as String;

			log.Info(String.Format("'{0}' got packet number '{1}.", uniqueName, currentPacket-1));

			// The next packet is sent only when ReciveACK returns true for this provider and
			// packet number.
			if (request.ReciveACK(uniqueName, currentPacket))
			{
				sendNextPacket(request);
			}
		}

		private void sendNextPacket(SendFileRequest request)
		{
			try
			{
				// Each packet sent schedules ReevaluateRequestTimeout to run 60 seconds later.
				const int timeoutSeconds = 60;
				string operationId = request.OperationId;

				int currentPacketNumber = request.PacketNumber;
				RegMasterEngine.ZalriVioRegMasterFactory factory = (InstructionFactory.CreateFactory() as InstructionFactory).GetStoredObject("regFactory") as RegMasterEngine.ZalriVioRegMasterFactory;
				if (null == factory) { return; }

				int lastRead = request.LastRead;
				char[] packet = request.Packet;
				int packetNumber = request.PacketNumber;

				
				// The case is chosen from PacketNumber and LastRead. With 0 and 0 there is no
				// content, and every provider is aborted. With -1 and 0 the timeout task is
				// removed and the providers are told to start importing. With, for example, 3 and
				// 0, LastSendImport goes out. With 3 and 4096, SendNextPacketImport goes out with
				// the file hash.
				if (currentPacketNumber == 0 && lastRead == 0 )
				{
					foreach(var uniqueName in request.ProvidersUniqueNames)
					{
						int providerHashCode;
						if (request.TryGetProviderHashCode(uniqueName, out providerHashCode))
						{
							factory.AbortSendImport(providerHashCode, "Could not found file content to send.", operationId);
						}
					}
					return;
				}
				else if (currentPacketNumber == -1 && lastRead == 0 )
				{
					foreach(var uniqueName in request.ProvidersUniqueNames)
					{
						int providerHashCode;
						if (request.TryGetProviderHashCode(uniqueName, out providerHashCode))
						{
							this.delayedTasksExecuter.Remove(new Action(request.ReevaluateRequestTimeout));
							factory.StartImportingNotify(providerHashCode, operationId);
						}
					}
					return;
				}
				else if (currentPacketNumber != 0 && lastRead == 0)
				{
					
					foreach (var uniqueName in request.ProvidersUniqueNames)
					{
						int providerHashCode;
						if (request.TryGetProviderHashCode(uniqueName, out providerHashCode))
						{
							factory.LastSendImport(providerHashCode, lastRead, packet, packetNumber, operationId);
							// A timeout task is scheduled for each provider that is sent the last
							// packet.
							this.delayedTasksExecuter.Add(new DelayedTask(DateTime.Now.AddSeconds(timeoutSeconds), new Action(request.ReevaluateRequestTimeout)));
						}
					}
					return;
				}

				foreach (var uniqueName in request.ProvidersUniqueNames)
				{
					int providerHashCode;
					if(request.TryGetProviderHashCode(uniqueName, out providerHashCode))
					{
						factory.SendNextPacketImport(providerHashCode, lastRead, packet, packetNumber, request.FileHash, operationId);
						this.delayedTasksExecuter.Add(new DelayedTask(DateTime.Now.AddSeconds(timeoutSeconds), new Action(request.ReevaluateRequestTimeout)));
					}
				}

			}
			finally
			{
				// Runs in finally, so the request's timestamp is updated even after an early
				// return or an exception.
				request.UpateLastTimestamp();
			}
			
		}

		/// <summary>
		/// raise when Console action is finished.
		/// </summary>
		/// <param name="oAction">The finished Console action.</param>
		public override void OnActionDone(paAction oAction)
		{
			var operationId = oAction.GetProperty("operationId") as String;
			var uniqueName = oAction.GetProperty("uniqueName") as String;

			if (null != operationId)
			{
				SendFileRequest request;
				if(importRequestsByOperatioId.TryGetValue(operationId, out request))
				{
					bool emptyUniqueName;
					// The finished provider leaves the request. If providers remain and
					// RemoveProvider reports emptyUniqueName, the next packet is pushed to those
					// that remain.
					request.RemoveProvider(uniqueName, out emptyUniqueName);
					// The last provider out disposes the request, cancels its timeout task,
					// detaches the handler and removes the entry.
					if(request.ProvidersCount == 0)
					{
						request.DisposeRequest();
						this.delayedTasksExecuter.Remove(new Action(request.ReevaluateRequestTimeout));
						request.ReevaluationFailed -= request_ReevaluationFailed;
						importRequestsByOperatioId.Remove(operationId);
					}
					else if(emptyUniqueName)
					{
						this.sendNextPacket(request);
					}
				}
			}

			RegMasterEngine.ZalriVioRegMasterFactory factory = (InstructionFactory.CreateFactory() as InstructionFactory).GetStoredObject("regFactory") as RegMasterEngine.ZalriVioRegMasterFactory;

			if (null == factory) { return; }

			

			// The factory is told the import has ended either way: with the action's message on
			// failure, or with an empty string on success.
			if (oAction.eResult != eActionResult.Success)
			{
				log.Info(String.Format("Ended send file to import operation to '{0}' with error '{1}'.", uniqueName, oAction.sMessage));
				factory.FinishSendImport(oAction, oAction.sMessage, operationId);
			}
			else
			{
				log.Info(String.Format("Ended send file to import operation to '{0}' successfully.", uniqueName));
				factory.FinishSendImport(oAction, String.Empty, operationId);
			}


		}				

		#endregion

		#region Private Members

		private DelayedTaskExecuter delayedTasksExecuter;
		/// <summary>
		/// Static, so a request created by one handler instance can be found by any other instance
		/// through its operation id.
		/// </summary>
		private static SynchronizedDictionary<string, SendFileRequest> importRequestsByOperatioId = new SynchronizedDictionary<string, SendFileRequest>();
		private object sendingNextPacketLock = new object();
		#endregion
	}

	#endregion RegistrySendFileToImportEventHandler
}
