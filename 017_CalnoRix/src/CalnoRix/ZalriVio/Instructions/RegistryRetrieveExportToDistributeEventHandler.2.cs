/*
 * Receives an exported registry file as a series of numbered packets and writes them through a
 * per-transfer RetrieveFileRequest. Requests are kept in a synchronized pool keyed by operation
 * id. Each incoming message is checked for order and for a packet payload, then either written and
 * answered with a request for the next packet, or, when its message code is "lastRead", written,
 * closed and reported to the registry factory together with the hash check result. When the action
 * completes, the request's file path is copied onto the action, and the request is disposed and
 * removed from the pool. Failed results are reported to the factory, and the inherited completion
 * step runs for every result.
 */
using System;
using System.Collections.Generic;
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.General;
using CalnoRix.RegMasterEngine;
using CalnoRix.RegMasterShared;

namespace CalnoRix.ZalriVio.Instructions
{
    public partial class RegistryRetrieveExportToDistributeEventHandler : RegistryWriteRequestEventHandler
    {
        public RegistryRetrieveExportToDistributeEventHandler()
        {
            // The pool is per handler instance and holds one request for each operation id whose
            // transfer is in progress.
            m_oRetrieveExportFileRequestsPool = new SynchronizedDictionary<string, RetrieveFileRequest>();
        }

        /// <summary>
        /// Create the default fields.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Created outside the try block so that a partly built bag can still be returned after
            // an exception.
            var oProperties = new ActionPropertyBag();

            try
            {
                var providerHash = new ActionProperty("providerhash", ActionPropertyType.SByte, false, "The provider Hash.");
                oProperties.AddOrEdit(providerHash);

                var packetProperties = new ActionProperty("packet", ActionPropertyType.SByte, false, "Packet of byte array.");
                oProperties.AddOrEdit(packetProperties);

                var lastRead = new ActionProperty("lastRead", ActionPropertyType.SByte, false, "Last read bytes array.");
                oProperties.AddOrEdit(lastRead);

                var failureReason = new ActionProperty("failureReason", ActionPropertyType.SByte, false, "Failure reason.");
                oProperties.AddOrEdit(failureReason);

                var packetNumber = new ActionProperty("packetNumber", ActionPropertyType.SByte, false, "The Packet number.");
                oProperties.AddOrEdit(packetNumber);

                var fileHash = new ActionProperty("fileContentHash", ActionPropertyType.SByte, false, "The file content hash.");
                oProperties.AddOrEdit(fileHash);

                var filePath = new ActionProperty("filePath", ActionPropertyType.SByte, false, "The file path.");
                oProperties.AddOrEdit(filePath);

                var operationId = new ActionProperty("operationId", ActionPropertyType.SByte, false, "The operation Id.");
                oProperties.AddOrEdit(operationId);

                // Inherited write-request and registry-request defaults are added only where no
                // property with the same lowercased name was defined above.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oProperties.ContainsKey(oProp.Name.ToLower()))
                        oProperties.AddOrEdit(oProp);
                }
            }

            catch (Exception ex)
            {
                // Failures while building the bag are traced as warnings and are not rethrown.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, $"Unexpected error occurred during create propety bag for registry write request./r/nError: {ex.Message}");
            }

            return oProperties;
        }

        public override void OnMessageReceived(paAction oMessage)
        {
            // If no usable factory is stored, the message is ignored before the pool is touched.
            ZalriVioRegMasterFactory oRegFactory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;

            if (oRegFactory == null)
            {
                return;
            }
   
            string messageCode = oMessage.GetProperty("messageCode") as string;

            // A message without a code, or without an operation id below, cannot be matched to a
            // transfer and is dropped silently.
            if (string.IsNullOrEmpty(messageCode))
            {
                return;
            }

            string sOperationId = oMessage.GetProperty("operationId") as string;

            if (string.IsNullOrEmpty(sOperationId))
            {
                return;
            }
          
            RetrieveFileRequest oRetrieveFileRequest;

            // The first message for an operation id creates and stores a new request. Later
            // messages with the same id continue that request.
            if (!m_oRetrieveExportFileRequestsPool.TryGetValue(sOperationId, out oRetrieveFileRequest))
            {
                oRetrieveFileRequest = new RetrieveFileRequest();
                m_oRetrieveExportFileRequestsPool[sOperationId] = oRetrieveFileRequest;
            }

            // Message packet numbers run one ahead of the request's PacketNumber. A message
            // numbered 3 is accepted only when the request's PacketNumber is 2. Convert.ToInt32
            // turns a missing value into 0, which becomes -1 here.
            int iPacketRead = Convert.ToInt32(oMessage.GetProperty("packetNumber")) - 1;

            if (iPacketRead != oRetrieveFileRequest.PacketNumber)
            {
                // An out-of-order packet aborts the export through the factory, and nothing is
                // written. The request stays in the pool; OnActionDone removes it.
                oRegFactory.AbortGetExport(oMessage, "Failed retrieve packet of read bytes in the correct order.", sOperationId);
                return;
            }

            // The payload must arrive as a char array. Any other type, or no payload at all,
            // aborts the export.
            char[] arrayBits = oMessage.GetProperty("packet") as char[];

            if (arrayBits == null)
            {
                oRegFactory.AbortGetExport(oMessage, "Failed retrieve packet of read bytes.", sOperationId);
                return;
            }

            // The expected content hash is captured once, from the first message that finds the
            // request without one. Hashes on later messages are ignored after that.
            if (string.IsNullOrEmpty(oRetrieveFileRequest.FileHash))
            {
                var fileHash = oMessage.GetProperty("fileContentHash") as string;
                oRetrieveFileRequest.FileHash = fileHash;
            }

            // The message code is compared case-insensitively; "lastRead" marks the final packet
            // of the transfer.
            if (string.Compare("lastRead", messageCode, true) == 0)
            {
                int iPacket = Convert.ToInt32(oMessage.GetProperty("lastRead"));

                // The lastRead value is passed to WriteNextPacket as its second argument. A zero
                // value skips the write, so an empty final packet only closes the request.
                if (iPacket != 0)
                {
                    oRetrieveFileRequest.WriteNextPacket(arrayBits, iPacket);
                }

                // The request is disposed before its hash is validated and the result is reported
                // to the factory. It remains in the pool until OnActionDone removes it.
                oRetrieveFileRequest.DisposeRequest();
                oRegFactory.FinishGetExport(oMessage, oRetrieveFileRequest.ValidateHashFile(), oRetrieveFileRequest.FilePath, sOperationId);
            }

            else
            {
                int iLastPacket = Convert.ToInt32(oMessage.GetProperty("lastRead"));

                if (iLastPacket != 0)
                {
                    oRetrieveFileRequest.WriteNextPacket(arrayBits, iLastPacket);
                }

                // The same message object is reused as the reply: its code is rewritten to
                // "nextPacket" before it is passed back to the factory to ask for the following
                // packet.
                oMessage.SetProperty("messageCode", "nextPacket");
                oRegFactory.GetNextPacketExport(oMessage, sOperationId);
            }
        }

        public override void OnActionDone(paAction oAction)
        {
            RetrieveFileRequest oRetrieveRequest;
            // Cleanup runs before the factory lookup, so the pool entry is removed even when no
            // factory is stored.
            string sOperationId = oAction.GetProperty("operationId") as string;

            if (!string.IsNullOrEmpty(sOperationId))
            {
                if (m_oRetrieveExportFileRequestsPool.TryGetValue(sOperationId, out oRetrieveRequest))
                {
                    if (oRetrieveRequest != null)
                    {
                        // The path the request wrote to is copied onto the completed action, so
                        // later consumers of the action can find the file.
                        oAction.SetProperty("filePath", oRetrieveRequest.FilePath);
                    }

                    oRetrieveRequest.DisposeRequest();
                    // Removing the entry means a later message with the same operation id starts a
                    // new request.
                    m_oRetrieveExportFileRequestsPool.Remove(sOperationId);
                }
            }


            ZalriVioRegMasterFactory oRegFactory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;

            if (oRegFactory == null)
            {
                return;
            }

            // Only non-success results are reported as a failed export, using the action's own
            // message as the reason.
            if (oAction.eResult != eActionResult.Success)
            {
                oRegFactory.FailedRetrievFileExport(oAction, oAction.sMessage, sOperationId);
            }

            // The inherited completion step runs for successful and failed actions alike, and
            // passes the action to the factory's GetResponse.
            base.OnActionDone(oAction);
        }
    }
}
