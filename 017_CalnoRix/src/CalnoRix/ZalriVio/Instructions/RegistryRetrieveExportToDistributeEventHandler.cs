/*
 * Receives an exported registry file from the remote side as a series of numbered char packets,
 * tracked per operationId in a synchronized dictionary of RetrieveFileRequest objects.
 * OnMessageReceived creates the request on its first message and rejects any packet that is not
 * exactly one past the request's packet count. It writes the data, then either asks the factory
 * for the next packet or, on a "lastRead" message, finishes with the hash check. OnActionDone
 * copies the file path onto the action, disposes the request and removes its entry, then reports
 * failure to the factory. Both methods find the factory stored under "regFactory" and stop when it
 * is absent.
 */
#pragma warning disable CS0618 // Type or member is obsolete

namespace CalnoRix.ZalriVio.Instructions
{
    using System;
    using CalnoRix.RegMasterEngine;
    using CalnoRix.RegMasterShared;

    public class RegistryRetrieveExportToDistributeEventHandler : RegistryWriteRequestEventHandler
    {
        /// <summary>
        /// Per-instance map from operationId to the request being assembled. An entry lives from
        /// the first received packet until OnActionDone removes it.
        /// </summary>
        private CalnoRix.Collections.SynchronizedDictionary<string, RetrieveFileRequest> m_retrieveFilesRequests = new CalnoRix.Collections.SynchronizedDictionary<string, RetrieveFileRequest>();

        public RegistryRetrieveExportToDistributeEventHandler()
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

                var operationIdProp = new ActionProperty("operationId", ActionPropertyType.Inherit, false, "The operation Id.");
                propertyBag.AddOrEdit(operationIdProp);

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

        public override void OnMessageReceived(paAction oMessage)
        {
            // Without the stored factory nothing can be aborted or acknowledged, so the message is
            // ignored.
            ZalriVioRegMasterFactory factory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;
            if (factory == null)
            {
                return;
            }
            var messgaeCode = oMessage.GetProperty("messageCode") as string;
            if (string.IsNullOrEmpty(messgaeCode))
            {
                return;
            }

            var operationId = oMessage.GetProperty("operationId") as string;
            if (string.IsNullOrEmpty(operationId))
            {
                return;
            }

            RetrieveFileRequest request;
            // The first message for an operationId creates and stores the request, and later
            // packets reuse it.
            if (!m_retrieveFilesRequests.TryGetValue(operationId, out request))
            {
                request = new RetrieveFileRequest();
                m_retrieveFilesRequests[operationId] = request;
            }
          
            // Packets must arrive strictly in order. If request.PacketNumber is 3, only
            // packetNumber 4 passes, and 5 aborts the export. A missing packetNumber converts to
            // 0, so it passes only when request.PacketNumber is -1.
            if ((Convert.ToInt32(oMessage.GetProperty("packetNumber")) - 1) != request.PacketNumber)
            {
                factory.AbortGetExport(oMessage, "Failed retrieve packet of read bytes in the correct order.", operationId);
                return;
            }

            // The packet must be a char array; a null or any other type yields null and aborts.
            var packet = oMessage.GetProperty("packet") as char[];

            if (packet == null)
            {
                factory.AbortGetExport(oMessage, "Failed retrieve packet of read bytes.", operationId);
                return;
            }

            int lastRead;
            // The expected content hash is taken from the first message that carries one and is
            // not overwritten afterwards.
            if (string.IsNullOrEmpty(request.FileHash))
            {
                var hash = oMessage.GetProperty("fileContentHash") as string;
                request.FileHash = hash;
            }

            // Comparison is case-insensitive, so "LASTREAD" also ends the transfer; any other code
            // is treated as an intermediate packet.
            if ((string.Compare("lastRead", messgaeCode, true) == 0))
            {
                lastRead = Convert.ToInt32(oMessage.GetProperty("lastRead"));

                // A lastRead of zero writes nothing from this packet but still completes the
                // transfer.
                if (lastRead != 0)
                {
                    request.WriteNextPacket(packet, lastRead);
                }

                // The request is disposed before the hash is validated and the path is read, but
                // its dictionary entry stays until OnActionDone.
                request.DisposeRequest();
                factory.FinishGetExport(oMessage, request.ValidateHashFile(), request.FilePath, operationId);
            }
            else
            {
                lastRead = Convert.ToInt32(oMessage.GetProperty("lastRead"));

                if (lastRead != 0)
                {
                    request.WriteNextPacket(packet, lastRead);
                }

                // The incoming message is reused as the request for the next packet by rewriting
                // its messageCode.
                oMessage.SetProperty("messageCode", "nextPacket");

                factory.GetNextPacketExport(oMessage, operationId);
            }
        }

        public override void OnActionDone(paAction oAction)
        {
            // Cleanup runs before the factory lookup, so the request is disposed and removed even
            // when no factory is stored.
            string operationId = oAction.GetProperty("operationId") as string;
            if (!string.IsNullOrEmpty(operationId))
            {
                RetrieveFileRequest requset;

                // ReSharper disable once AssignNullToNotNullAttribute
                if (m_retrieveFilesRequests.TryGetValue(operationId, out requset))
                {
                    if (requset != null)
                    {
                        oAction.SetProperty("filePath", requset.FilePath);
                    }

                    // ReSharper disable once PossibleNullReferenceException
                    requset.DisposeRequest();

                    bool removedOperation = m_retrieveFilesRequests.Remove(operationId);
                }
            }

            ZalriVioRegMasterFactory factory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;
            if (factory == null)
            {
                return;
            }
            // Only a non-successful result is reported as a failed export. The base handler runs
            // only when the factory was found, because of the early return above.
            if (oAction.eResult != eActionResult.Success)
            {
                factory.FailedRetrievFileExport(oAction, oAction.sMessage, operationId);
            }

            base.OnActionDone(oAction);
        }
    }
}
