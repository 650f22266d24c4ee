/*
 * Sends a local file to one or more providers in packets and coordinates acknowledgements per
 * operation. Requests live in a static synchronized dictionary keyed by operationId and shared by
 * all instances. OnActionCreated creates the request from filePath the first time an operationId
 * is seen and registers each provider under its uniqueName and providerhash. OnMessageReceived
 * records each provider's ACK. When ReciveACK returns true, SendingNextPacket pushes the request's
 * current packet state to every provider and queues a 60-second reevaluation task. OnActionDone
 * and the reevaluation-failed handler remove providers and tear the request down once none remain.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;
    using log4net;
    using CalnoRix.General;
    using CalnoRix.Collections;
    using CalnoRix.RegMasterEngine;
    using CalnoRix.RegMasterShared;
    using CalnoRix.ZalriVio.Miscellaneous;

    public class RegistrySendFileToImportEventHandler : RegistryWriteRequestEventHandler
    {
        private static readonly ILog m_log = LogManager.GetLogger("CalnoRix.ZalriVio.Instructions");

        /// <summary>
        /// Static, so every handler instance sees the same operations; entries are removed only
        /// when a request's provider count drops to zero.
        /// </summary>
        private static SynchronizedDictionary<string, SendFileRequest> m_sendFilesRequests = new SynchronizedDictionary<string, SendFileRequest>();

        /// <summary>
        /// Taken from the factory engine in OnActionCreated. It stays null until that method has
        /// run with a factory present, and the later methods use it.
        /// </summary>
        private DelayedTaskExecuter m_delayedTask;
        private object m_locker = new object();

        public RegistrySendFileToImportEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            try
            {
                var providerHashProp = new ActionProperty("providerhash", ActionPropertyType.Inherit, false, "The provider Hash.");
                propertyBag.AddOrEdit(providerHashProp);

                var packetProp = new ActionProperty("packet", ActionPropertyType.Inherit, false, "Packet of byte array.");
                propertyBag.AddOrEdit(packetProp);

                var lastReadProp = new ActionProperty("lastRead", ActionPropertyType.Inherit, false, "Last read bytes array.");
                propertyBag.AddOrEdit(lastReadProp);

                var failureReasonProp = new ActionProperty("failureReason", ActionPropertyType.Inherit, false, "Failure reason.");
                propertyBag.AddOrEdit(failureReasonProp);

                var packetNumProp = new ActionProperty("packetNumber", ActionPropertyType.Inherit, false, "The Packet number.");
                propertyBag.AddOrEdit(packetNumProp);

                var contentHashProp = new ActionProperty("fileContentHash", ActionPropertyType.Inherit, false, "The file content hash.");
                propertyBag.AddOrEdit(contentHashProp);

                var filePathProp = new ActionProperty("filePath", ActionPropertyType.Inherit, false, "The file path.");
                propertyBag.AddOrEdit(filePathProp);

                var fileSizeProp = new ActionProperty("fileSize", ActionPropertyType.Inherit, false, "The file Size.");
                propertyBag.AddOrEdit(fileSizeProp);

                var userTrusteeProp = new ActionProperty("sourceUserSid", ActionPropertyType.Inherit, false, "The source user sid.");
                propertyBag.AddOrEdit(userTrusteeProp);

                var isUserTypeProp = new ActionProperty("isUserType", ActionPropertyType.Inherit, false, "Is user type.");
                propertyBag.AddOrEdit(isUserTypeProp);

                var operationIdProp = new ActionProperty("operationId", ActionPropertyType.Inherit, false, "Operation Id.");
                propertyBag.AddOrEdit(operationIdProp);

                var uniqueNameProp = new ActionProperty("uniqueName", ActionPropertyType.Inherit, false, "Target unique name.");
                propertyBag.AddOrEdit(uniqueNameProp);

                var targetNumbersProp = new ActionProperty("targetNumbers", ActionPropertyType.Inherit, false, "Target numbers.");
                propertyBag.AddOrEdit(targetNumbersProp);

                foreach (var item in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!propertyBag.ContainsKey(item.Name.ToLower()))
                    {
                        propertyBag.AddOrEdit(item);
                    }
                }
            }
            catch (Exception eX)
            {
                General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for registry write request.\r\nError: " + eX.Message);
            }

            return propertyBag;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            ZalriVioRegMasterFactory factory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;
            if (factory == null)
            {
                return;
            }

            m_delayedTask = factory.Engine.DelayedExecuter;

            // A missing providerhash or targetNumbers converts to 0 rather than failing.
            var providerHash = Convert.ToInt32(e.Action.GetProperty("providerhash"));
            var operationId = e.Action.GetProperty("operationId") as string;
            var uniqueName = e.Action.GetProperty("uniqueName") as string;
            m_log.Info(string.Format("Started send file to import operation to '{0}'.", uniqueName));
            var target = Convert.ToInt32(e.Action.GetProperty("targetNumbers"));
            // The start is logged before this check, so an operation without an id is logged and
            // then ignored.
            if (operationId == null)
            {
                return;
            }

            SendFileRequest request;
            if (!m_sendFilesRequests.TryGetValue(operationId, out request))
            {
                var filePath = e.Action.GetProperty("filePath") as string;
                // A missing or nonexistent file aborts only this provider's part, and no request
                // is stored.
                if (string.IsNullOrEmpty(filePath) || !System.IO.File.Exists(filePath))
                {
                    sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, string.Format("Could not found the file '{0}' inorder to send it to '{1}'.", filePath, uniqueName));
                    factory.AbortSendImport(providerHash, "Could not found file to send.", operationId);
                    return;
                }

                try
                {
                    request = new SendFileRequest(filePath, operationId, target);
                }
                catch (System.IO.FileNotFoundException)
                {
                    factory.AbortSendImport(providerHash, string.Format("Failed to find the file '{0}' to import registry key.", filePath), operationId);
                }

                // The timeout handler is subscribed once, when the request is created, and
                // unsubscribed during teardown.
                request.ReevaluationFailed += Request_ReevaluationFailed;
                request.AddProvider(uniqueName, providerHash);
                m_sendFilesRequests[operationId] = request;
            }
            else
            {
                // A later action for the same operation joins the existing request as another
                // provider without checking the file again.
                request.AddProvider(uniqueName, providerHash);
            }
            m_log.Info(string.Format("Added '{0}' as provider on 'send file to import operation'.", uniqueName));
        }

        /// <summary>
        /// Runs when a request's reevaluation reports a timeout. Every provider with a known hash
        /// gets an abort and is removed. When the count reaches zero, the request is disposed, its
        /// queued task is removed, the handler is unsubscribed, and the operation is dropped.
        /// </summary>
        private void Request_ReevaluationFailed(object sender, EventArgs e)
        {
            ZalriVioRegMasterFactory factory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;
            if (factory == null)
            {
                return;
            }
            SendFileRequest request = sender as SendFileRequest;
            if (request == null)
            {
                return;
            }
            foreach (string item in request.ProvidersUniqueNames)
            {
                int hash;
                if (request.TryGetProviderHashCode(item, out hash))
                {
                    sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, string.Format("Reevaluation failed. The provider '{0}' has timed out.", item, request.FilePath));
                    factory.AbortSendImport(hash, "Operation timeout.", request.OperationId);
                    bool hashRemoved;
                    request.RemoveProvider(item, out hashRemoved);
                    if (request.ProvidersCount == 0)
                    {
                        request.DisposeRequest();
                        // The delegate passed here is newly built but points to the same request
                        // method as the one queued in SendingNextPacket.
                        m_delayedTask.Remove(new Action(request.ReevaluateRequestTimeout));
                        request.ReevaluationFailed -= Request_ReevaluationFailed;
                        bool removedOperation = m_sendFilesRequests.Remove(request.OperationId);
                    }
                }
            }
        }

        public override void OnMessageReceived(paAction oMessage)
        {
            var operationId = oMessage.GetProperty("operationId") as string;
            if (operationId == null)
            {
                return;
            }

            SendFileRequest request;
            // ACKs for operations no longer tracked are ignored.
            if (!m_sendFilesRequests.TryGetValue(operationId, out request))
            {
                return;
            }

            var messageCode = Convert.ToInt32(oMessage.GetProperty("packetNumber"));
            var uniqueName = oMessage.GetProperty("uniqueName") as string;
            // The logged number is one less than the received packetNumber.
            m_log.Info(string.Format("'{0}' got packet number '{1}.", uniqueName, messageCode - 1));
            // Every ACK is recorded, but the next packet goes out only on the ACK for which
            // ReciveACK returns true.
            var reciveLast = request.ReciveACK(uniqueName, messageCode);
            if (reciveLast)
            {
                SendingNextPacket(request);
            }
        }

        /// <summary>
        /// Picks one of four actions from the request's PacketNumber and LastRead, both read once
        /// at the start. 0 and 0 aborts every provider. -1 and 0 cancels the pending timeout and
        /// starts importing. Any other number with LastRead 0, such as 5 and 0, sends the last
        /// packet and arms a timeout. A nonzero LastRead, such as 5 and 4096 or 0 and 4096, sends a
        /// data packet with the file hash.
        /// </summary>
        private void SendingNextPacket(SendFileRequest request)
        {
            try
            {
                var operationId = request.OperationId;
                var messageCode = request.PacketNumber;

                var factory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;
                if (factory == null)
                {
                    return;
                }

                var lastRead = request.LastRead;
                var packet = request.Packet;
                var packetNum = request.PacketNumber;

                if (messageCode == 0 && lastRead == 0) // First packet generating failed
                {
                    foreach (string item in request.ProvidersUniqueNames)
                    {
                        int hash;
                        if (request.TryGetProviderHashCode(item, out hash))
                        {
                            factory.AbortSendImport(hash, "Could not found file content to send.", operationId);
                        }
                    }
                }
                else if (messageCode == -1 && lastRead == 0) // First packet generated
                {
                    foreach (string item in request.ProvidersUniqueNames)
                    {
                        int hash;
                        if (request.TryGetProviderHashCode(item, out hash))
                        {
                            m_delayedTask.Remove(new Action(request.ReevaluateRequestTimeout));
                            factory.StartImportingNotify(hash, operationId);
                        }
                    }
                }
                else if (messageCode != 0 && lastRead == 0) // Last packet recieved, start importing and remove file.
                {
                    foreach (string item in request.ProvidersUniqueNames)
                    {
                        int hash;
                        if (request.TryGetProviderHashCode(item, out hash))
                        {
                            // In order to set file name.
                            factory.LastSendImport(hash, lastRead, packet, packetNum, operationId);

                            // One task is queued per provider in the loop, so three providers
                            // queue three reevaluations, each 60 seconds ahead.
                            m_delayedTask.Add(new DelayedTask(DateTime.Now.AddSeconds(60), new Action(request.ReevaluateRequestTimeout)));
                        }
                    }
                }
                else // Send packet.
                {
                    foreach (string item in request.ProvidersUniqueNames)
                    {
                        int hash;
                        if (request.TryGetProviderHashCode(item, out hash))
                        {
                            factory.SendNextPacketImport(hash, lastRead, packet, packetNum, request.FileHash, operationId);
                            // As in the last-packet branch, each provider that receives the packet
                            // adds its own 60-second reevaluation.
                            m_delayedTask.Add(new DelayedTask(DateTime.Now.AddSeconds(60), new Action(request.ReevaluateRequestTimeout)));
                        }
                    }
                }
            }
            finally
            {
                // The timestamp is updated even when the factory is missing or a send throws.
                request.UpateLastTimestamp();
            }
        }

        /// <summary>
        /// Removes the finished provider from its request. When none remain, the request is torn
        /// down. When a provider was actually removed but others remain, the current packet state
        /// is pushed to them again. The finish is always reported once the factory is found.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
            string operationId = oAction.GetProperty("operationId") as string;
            var uniqueName = oAction.GetProperty("uniqueName") as string;
            if (operationId != null)
            {
                SendFileRequest request;
                if (m_sendFilesRequests.TryGetValue(operationId, out request))
                {
                    bool isProviderRemoved;
                    request.RemoveProvider(uniqueName, out isProviderRemoved);
                    if (request.ProvidersCount == 0)
                    {
                        request.DisposeRequest();
                        m_delayedTask.Remove(new Action(request.ReevaluateRequestTimeout));
                        request.ReevaluationFailed -= Request_ReevaluationFailed;
                        bool removedOperation = m_sendFilesRequests.Remove(operationId);
                    }
                    else if (isProviderRemoved)
                    {
                        SendingNextPacket(request);
                    }
                }
            }

            // The factory is looked up only after cleanup, so a missing factory still leaves the
            // request cleaned up but skips the finish notification.
            ZalriVioRegMasterFactory factory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;
            if (factory == null)
            {
                return;
            }
            if (oAction.eResult != eActionResult.Success)
            {
                m_log.Info(string.Format("Ended send file to import operation to '{0}' with error '{1}'.", uniqueName, oAction.sMessage));
                factory.FinishSendImport(oAction, oAction.sMessage, operationId);
            }
            else
            {
                m_log.Info(string.Format("Ended send file to import operation to '{0}' successfully.", uniqueName));
                // Success is reported with an empty message; failure passes the action's sMessage.
                factory.FinishSendImport(oAction, string.Empty, operationId);
            }
        }
    }
}
