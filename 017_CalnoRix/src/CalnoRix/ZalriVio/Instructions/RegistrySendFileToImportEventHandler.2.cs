using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.General;
using CalnoRix.RegMasterEngine;
using CalnoRix.RegMasterShared;

namespace CalnoRix.ZalriVio.Instructions
{
    public partial class RegistrySendFileToImportEventHandler : RegistryWriteRequestEventHandler
    {
        public RegistrySendFileToImportEventHandler()
        {
            m_oObjectLock = new object();
        }

        /// <summary>
        /// The logger and the request dictionary are created once for the type. Because the
        /// dictionary is static, a request outlives the handler instance that created it.
        /// </summary>
        static RegistrySendFileToImportEventHandler()
        {
            s_oLog = LogManager.GetLogger("CalnoRix.ZalriVio.Instructions");
            s_oSendImportSyncDictionary = new SynchronizedDictionary<string, SendFileRequest>();
        }

        /// <summary>
        /// Create the default fields.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Built before the try block so that a partly filled bag survives an exception.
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

                var fileSize = new ActionProperty("fileSize", ActionPropertyType.SByte, false, "The file Size.");
                oProperties.AddOrEdit(fileSize);

                var sourceUserSid = new ActionProperty("sourceUserSid", ActionPropertyType.SByte, false, "The source user sid.");
                oProperties.AddOrEdit(sourceUserSid);

                var isUserType = new ActionProperty("isUserType", ActionPropertyType.SByte, false, "Is user type.");
                oProperties.AddOrEdit(isUserType);

                var operationId = new ActionProperty("operationId", ActionPropertyType.SByte, false, "Operation Id.");
                oProperties.AddOrEdit(operationId);

                var uniqueName = new ActionProperty("uniqueName", ActionPropertyType.SByte, false, "Target unique name.");
                oProperties.AddOrEdit(uniqueName);

                var targetNumbers = new ActionProperty("targetNumbers", ActionPropertyType.SByte, false, "Target numbers.");
                oProperties.AddOrEdit(targetNumbers);

                // Inherited write-request defaults are added only for names not already defined
                // above, which keeps the local property entries.
                foreach (ActionProperty oProp in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oProperties.ContainsKey(oProp.Name.ToLower()))
                        oProperties.AddOrEdit(oProp);
                }
            }

            catch (Exception ex)
            {
                // Errors are only traced as warnings; the caller still gets the bag.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, $"Unexpected error occurred during create propety bag for registry write request./r/nError: {ex.Message}");
            }

            return oProperties;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            ZalriVioRegMasterFactory oRegFactory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;

            if (oRegFactory == null)
            {
                return;
            }

            // The executer is captured from the factory's engine for later use by
            // ImportExportPackets, OnReevaluationFailed and OnActionDone.
            m_oDelayedExecuter = oRegFactory.Engine.DelayedExecuter;

            // Convert.ToInt32 yields 0 for a missing provider hash, so such a provider is
            // registered under hash 0.
            int iProvicerHash = Convert.ToInt32(e.Action.GetProperty("providerhash"));

            string sOperationId = e.Action.GetProperty("operationId") as string;

            string sUniqueName = e.Action.GetProperty("uniqueName") as string;
                // The start is logged before the operation id is checked, so it is logged even for
                // actions that are then ignored.
                s_oLog.Info(string.Format("Started send file to import operation to '{0}'.", sUniqueName));

            int iTargetNumbers = Convert.ToInt32(e.Action.GetProperty("targetNumbers"));

            // Without an operation id no request is created and nothing is aborted.
            if (sOperationId == null)
            {
                return;
            }

            SendFileRequest oSendFileRequest;

            // Only the first action for an operation id creates a request. The file must exist at
            // that moment, and a later action's file path is never read.
            if (!s_oSendImportSyncDictionary.TryGetValue(sOperationId, out oSendFileRequest))
            {
                string sFilePath = e.Action.GetProperty("filePath") as string;

                if (string.IsNullOrEmpty(sFilePath) || !File.Exists(sFilePath))
                {
                    sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, $"Could not found the file '{sFilePath}' inorder to send it to '{sUniqueName}'.");
                    // A missing file aborts only the provider of this action; no request is
                    // stored.
                    oRegFactory.AbortSendImport(iProvicerHash, "Could not found file to send.", sOperationId);
                    return;
                }

                try
                {
                    // A FileNotFoundException from the constructor aborts this provider. Any other
                    // exception propagates to the caller.
                    oSendFileRequest = new SendFileRequest(sFilePath, sOperationId, iTargetNumbers);
                }
                catch (FileNotFoundException)
                {
                    oRegFactory.AbortSendImport(iProvicerHash, string.Format(
                        "Failed to find the file '{0}' to import registry key.", sFilePath), sOperationId);
                    return;
                }

                // The timeout handler is subscribed before the request is stored. It is bound to
                // this handler instance, so OnReevaluationFailed runs here even for providers
                // added through other instances.
                oSendFileRequest.ReevaluationFailed += new EventHandler(OnReevaluationFailed);
                oSendFileRequest.AddProvider(sUniqueName, iProvicerHash);
                s_oSendImportSyncDictionary[sOperationId] = oSendFileRequest;
            }
            else
            {
                // Later actions with the same operation id add their provider to the existing
                // request.
                oSendFileRequest.AddProvider(sUniqueName, iProvicerHash);
            }

            s_oLog.Info(string.Format("Added '{0}' as provider on 'send file to import operation'.", sUniqueName));
        }

        private void OnReevaluationFailed(object sender, EventArgs e)
        {
            // Called when a request's timeout check fails. Without a factory, or when the sender
            // is not a SendFileRequest, nothing is done.
            ZalriVioRegMasterFactory oRegFactory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;

            if (oRegFactory == null)
            {
                return;
            }

            SendFileRequest oSendFileRequest = sender as SendFileRequest;

            if (oSendFileRequest == null)
            {
                return;
            }

            int providerHashCode;

            bool bProviderRemoved;

            // Try retrieve a failed provider.
            foreach (string sProviderUniqueName in oSendFileRequest.ProvidersUniqueNames)
            {
                // Every provider whose hash can still be resolved is aborted with an "Operation
                // timeout." reason and then removed from the request.
                if(oSendFileRequest.TryGetProviderHashCode(sProviderUniqueName, out providerHashCode))
                {
                    sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error,
                        $"Reevaluation failed. The provider '{sProviderUniqueName}' has timed out.");

                    oRegFactory.AbortSendImport(providerHashCode, "Operation timeout.", oSendFileRequest.OperationId);
                    oSendFileRequest.RemoveProvider(sProviderUniqueName, out bProviderRemoved);

                    // Once the last provider is removed, the request is disposed, its pending
                    // timeout check is removed, the handler is unsubscribed and the entry is
                    // dropped, so the operation id can start over.
                    if (oSendFileRequest.ProvidersCount == 0)
                    {
                        oSendFileRequest.DisposeRequest();
                        // A new delegate for the same method on the same request is passed to
                        // remove the pending timeout check.
                        m_oDelayedExecuter.Remove(new Action(oSendFileRequest.ReevaluateRequestTimeout));
                        oSendFileRequest.ReevaluationFailed -= OnReevaluationFailed;
                        s_oSendImportSyncDictionary.Remove(oSendFileRequest.OperationId);
                    }
                }
            }
        }

        public override void OnMessageReceived(paAction oMessage)
        {
            string sOperationId = oMessage.GetProperty("operationId") as string;

            // Acknowledgments without an operation id, or for an operation with no stored request,
            // are ignored.
            if (sOperationId == null)
            {
                return;
            }

            SendFileRequest oSendFileRequest;

            if (!s_oSendImportSyncDictionary.TryGetValue(sOperationId, out oSendFileRequest))
            {
                return;
            }

            // The acknowledged number is one past the packet received. An acknowledgment of 5 is
            // logged as packet 4 received.
            int iPacketAck = Convert.ToInt32(oMessage.GetProperty("packetNumber"));
            string sUniqueName = oMessage.GetProperty("uniqueName") as string;

            s_oLog.Info(string.Format("'{0}' got packet number '{1}.", sUniqueName, iPacketAck - 1));

            // The next step is sent only when ReciveACK returns true for this acknowledgment;
            // otherwise the request just records it.
            if (oSendFileRequest.ReciveACK(sUniqueName, iPacketAck))
            {
                ImportExportPackets(oSendFileRequest);
            }
        }

        /// <summary>
        /// Chooses the next step from the request's PacketNumber and LastRead. The cases are
        /// checked in this order: 0 and 0 aborts every provider; -1 and 0 starts the import; any
        /// other number with 0 sends the last packet; everything else sends a regular packet. For
        /// example, PacketNumber 4 with LastRead 0 sends the last packet, while PacketNumber 4 with
        /// LastRead 512 sends packet 4.
        /// </summary>
        private void ImportExportPackets(SendFileRequest oSendFileRequest)
        {
            // Every sent packet schedules a timeout check this many seconds ahead.
            int iTimeReevaluateSeconds = 60;
            string sOperationId = oSendFileRequest.OperationId;
            int iPacketNumber = oSendFileRequest.PacketNumber;

            try
            {
                ZalriVioRegMasterFactory oRegFactory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;

                if (oRegFactory == null)
                {
                    return;
                }

                int last = oSendFileRequest.LastRead;
                char[] array = oSendFileRequest.Packet;
                int packetNumber = oSendFileRequest.PacketNumber;

                int hashCode;

                // Check for not found file content.
                if (iPacketNumber == 0 && last == 0)
                {
                    // Notify all providers that the content is file not found.
                    foreach (string uniqueName in oSendFileRequest.ProvidersUniqueNames)
                    {
                        if (oSendFileRequest.TryGetProviderHashCode(uniqueName, out hashCode))
                        {
                            // The 0 and 0 case means no file content was read, so every resolvable
                            // provider is aborted. The request itself is left in the dictionary.
                            oRegFactory.AbortSendImport(hashCode, "Could not found file content to send.", sOperationId);
                        }
                    }

                    return;
                }

                // Check if import finished successfully.
                if (iPacketNumber == -1 && last == 0)
                {
                    // Send all providers to start import the file.
                    foreach (string uniqueName in oSendFileRequest.ProvidersUniqueNames)
                    {
                        if (oSendFileRequest.TryGetProviderHashCode(uniqueName, out hashCode))
                        {
                            // On completion the pending timeout check is removed once for each
                            // resolvable provider before it is told to start importing.
                            m_oDelayedExecuter.Remove(new Action(oSendFileRequest.ReevaluateRequestTimeout));
                            oRegFactory.StartImportingNotify(hashCode, sOperationId);
                        }
                    }

                    return;
                }

                // End of packets.
                if (iPacketNumber != 0 && last == 0)
                {
                    // Import the last packet with LastRead = 0 indicates the end of packets.
                    foreach (string uniqueName in oSendFileRequest.ProvidersUniqueNames)
                    {
                        if (oSendFileRequest.TryGetProviderHashCode(uniqueName, out hashCode))
                        {
                            // The last packet goes out with its zero LastRead, which providers use
                            // to detect the end of the data.
                            oRegFactory.LastSendImport(hashCode, last, array, packetNumber, sOperationId);
                            // One timeout task is added for each provider and each packet. The
                            // request's ReevaluateRequestTimeout decides whether the transfer has
                            // stalled.
                            m_oDelayedExecuter.Add(new DelayedTask(DateTime.Now.AddSeconds(iTimeReevaluateSeconds), new Action(oSendFileRequest.ReevaluateRequestTimeout)));
                        }
                    }

                    return;
                }

                // Transfer a packet.
                foreach (string uniqueName in oSendFileRequest.ProvidersUniqueNames)
                {
                    if (oSendFileRequest.TryGetProviderHashCode(uniqueName, out hashCode))
                    {
                        // Regular packets also carry the file hash, which the final import can
                        // check against.
                        oRegFactory.SendNextPacketImport(hashCode, last, array, packetNumber, oSendFileRequest.FileHash, sOperationId);
                        m_oDelayedExecuter.Add(new DelayedTask(DateTime.Now.AddSeconds(iTimeReevaluateSeconds), new Action(oSendFileRequest.ReevaluateRequestTimeout)));
                    }
                }
            }

            finally
            {
                // The timestamp is updated in the finally block, so it also moves on an early
                // return (such as a missing factory) and when an exception is thrown.
                oSendFileRequest.UpateLastTimestamp();
            }
        }

        public override void OnActionDone(paAction oAction)
        {
            // Removes the completing provider from its request before reporting the result to the
            // factory.
            string sOperationId = oAction.GetProperty("operationId") as string;
            string sUniqueName = oAction.GetProperty("uniqueName") as string;

            if (sOperationId != null)
            {
                SendFileRequest oSendFileRequest;

                if (s_oSendImportSyncDictionary.TryGetValue(sOperationId, out oSendFileRequest))
                {
                    bool bProviderRemoved;
                    oSendFileRequest.RemoveProvider(sUniqueName, out bProviderRemoved);

                    // Removing the last provider tears the request down as in
                    // OnReevaluationFailed. This happens before the factory lookup, so it runs
                    // even without a factory.
                    if (oSendFileRequest.ProvidersCount == 0)
                    {
                        oSendFileRequest.DisposeRequest();
                        m_oDelayedExecuter.Remove(new Action(oSendFileRequest.ReevaluateRequestTimeout));
                        oSendFileRequest.ReevaluationFailed -= OnReevaluationFailed;
                        s_oSendImportSyncDictionary.Remove(sOperationId);
                    }

                    //Check if have go back empty content from provider.
                    else if (bProviderRemoved)
                    {
                        // When other providers remain and RemoveProvider reported a removal, the
                        // current step is re-run, so the remaining providers are not left waiting
                        // on the one that finished.
                        ImportExportPackets(oSendFileRequest);
                    }
                }
            }

            ZalriVioRegMasterFactory oRegFactory = InstructionFactory.CreateFactory().GetStoredObject("regFactory") as ZalriVioRegMasterFactory;

            if (oRegFactory == null)
            {
                return;
            }

            // Handled errors.
            if (oAction.eResult != eActionResult.Success)
            {              
                    s_oLog.Info(string.Format("Ended send file to import operation to '{0}' with error '{1}'.", sUniqueName, oAction.sMessage));
                oRegFactory.FinishSendImport(oAction, oAction.sMessage, sOperationId);
                return;
            }

            s_oLog.Info(string.Format("Ended send file to import operation to '{0}' successfully.", sUniqueName));

            // Handled succcessfull.
            oRegFactory.FinishSendImport(oAction, string.Empty, sOperationId);
        }
    }
}
