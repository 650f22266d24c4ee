/*
 * Handles a remote-assistance action on a single session record. It declares the action's outputs
 * and default properties, rejects selections that are not exactly one record, rejects sessions
 * that are not active, and puts the configured password on the new action. After the action runs,
 * WriteOutputParam turns its result into an output object. OnMessageReceived routes incoming
 * messages to one of three paths: a close request, a group-policy request answered synchronously,
 * or a feature-install request that starts a second action and answers later through an event. The
 * install path passes state through the instruction factory's stored objects, keyed by the
 * request's Key, and static helpers supply the ICA template text.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using libSecureStream;
    using CalnoRix;
    using CalnoRix.ZalriVio;
    using CalnoRix.ZalriVio.Config;
    using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Exceptions;
    using CalnoRix.ZalriVio.Instructions.Abstractions;
    using CalnoRix.ZalriVio.Instructions.Events;
    using CalnoRix.General;
    using System;
    using System.Collections.Generic;
    using System.DirectoryServices;
    using System.Diagnostics;
    using System.IO;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Principal;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Session-scoped action handler whose overrides cover signature, defaults, selection check,
    /// creation, output mapping, completion and incoming messages.
    /// </summary>
    public class RemoteAssistanceEventHandler : EngineActionEventHandler
    {
        /// <summary>
        /// When its text is non-empty, the finish handler reports it as the install error in place
        /// of the install action's own FeatureInstallError property.
        /// </summary>
        private StringBuilder powerShellErrorBuffer = new StringBuilder();

        public RemoteAssistanceEventHandler()
        {
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder builder = new SignatureBuilder();
            // Declares four string outputs in this order: initial-program restrictions,
            // invitation, protocol type and error message. The first three are the properties
            // WriteOutputParam reads back on success.
            return builder.Out(new ActionParameter { Name = RemoteAssistanceProperties.RDPInitialProgramRestrictions, ParameterType = ActionUIParameterType.String }).Out(new ActionParameter { Name = RemoteAssistanceProperties.invitation, ParameterType = ActionUIParameterType.String }).Out(new ActionParameter { Name = RemoteAssistanceProperties.protocolType, ParameterType = ActionUIParameterType.String }).Out(new ActionParameter { Name = RemoteAssistanceProperties.errorMessage, ParameterType = ActionUIParameterType.String });
        }

        /// <summary>
        /// Builds the bag that new actions start from. If any step throws, the exception is logged
        /// as a warning and the partly filled bag is still returned, so callers never see the
        /// failure.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            try
            {
                // Only the password entry passes true as the third argument; every other entry
                // here passes false.
                ActionProperty property = new ActionProperty(RemoteAssistanceProperties.password, ActionPropertyType.String, true, "The remote sssistance password.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.invitation, ActionPropertyType.Object, false, "The invitation.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.protocolType, ActionPropertyType.Object, false, "The protocol type.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.RDPInitialProgramRestrictions, ActionPropertyType.Object, false, "The RDP restrictions.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.closemsrarequest, ActionPropertyType.Boolean, false, "Close request.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.gpOperation, ActionPropertyType.Boolean, false, "Group policy operation.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.FeatureInstall, ActionPropertyType.Boolean, false, "Feature Install.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.closemsraresponse, ActionPropertyType.Boolean, false, "The response to the close request.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.FeatureInstallMsg, ActionPropertyType.Boolean, false, "Feature install message.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.gpOperationSuccess, ActionPropertyType.Int, false, "The response.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.gpOperationError, ActionPropertyType.Int, false, "The error response.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.FeatureInstallSuccess, ActionPropertyType.Int, false, "The response.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.FeatureInstallError, ActionPropertyType.Int, false, "The error response.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.OSVersion, ActionPropertyType.Int, false, "The OS Version.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.OSProductType, ActionPropertyType.Int, false, "The OS type.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.sessionId, ActionPropertyType.Int, false, "The session id.");
                propertyBag.AddOrEdit(property);
                property = new ActionProperty(RemoteAssistanceProperties.machineName, ActionPropertyType.Int, false, "The machine name.");
                propertyBag.AddOrEdit(property);
                // Base defaults are merged in last and only when no entry with the lowercased name
                // exists, so a property defined above wins over a base property of the same name.
                foreach (ActionProperty actionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!propertyBag.ContainsKey(actionProperty.Name.ToLower()))
                    {
                        propertyBag.AddOrEdit(actionProperty);
                    }
                }
            }
            catch (Exception exception)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during create default property bag for remote assitance.\r\nError: {0}", exception.Message), new object[0]);
            }
            return propertyBag;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // The base handler runs before the single-selection check, so any cancellation it sets
            // is in place first.
            base.OnActionInvokedOnSelectedRecords(e);
            // Counts the selected records but stops at two, because only "exactly one" matters.
            // For example, three records give 1, then 2, then break without reading the third; a
            // null or empty selection leaves 0.
            int num = 0;
            if (e.SelectedRecords != null)
            {
                foreach (object selectedRecord in e.SelectedRecords)
                {
                    if (++num > 1)
                    {
                        break;
                    }
                }
            }
            // Any count other than one cancels the action. The reason is stored on the args and
            // shown as an error prompt before Cancel is set.
            if (num != 1)
            {
                e.CancleReason = "Remote assistance on multiple sessions in not allowed. Please select a single session and continue.";
                e.Prompt(e.CancleReason, "ZalriVio", PromptLevel.Error, UserOptions.OK, null);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Requires a session record in the Active or Connected state, then makes sure the
        /// instructions config holds a remote assistance password before copying it onto the new
        /// action.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            object record = e.Record;
            paAction action = e.Action;
            paSessionRecord sessionRecord = record as paSessionRecord;
            if (sessionRecord == null)
            {
                throw new ArgumentException("Invalid record type was passed to create remote assistance action. Atomic entity must be of type Session.");
            }
            if ((sessionRecord.oData.eConnectState != CalnoRix.ZalriVio.e_SessionState.Active) && (sessionRecord.oData.eConnectState != CalnoRix.ZalriVio.e_SessionState.Connected))
            {
                throw new Exception(string.Format("Can not start a remote control session on session #{0} on {1}. Session is not active.", sessionRecord.oData.iSessionID, sessionRecord.oData.sServerName));
            }
            // The config is looked up in the factory's stored objects under the key "config";
            // without it the action cannot be created.
            CalnoRix.ZalriVio.Config.InstructionsConfig storedObject = InstructionFactory.CreateFactory().GetStoredObject("config") as CalnoRix.ZalriVio.Config.InstructionsConfig;
            if (storedObject == null)
            {
                throw new Exception("Instructions configuration was not set.");
            }
            bool isEmpty = storedObject.oRemoteAssistancePassword.IsEmpty;
            if (isEmpty)
            {
                // When no password is configured, the interaction handler is asked for one, but
                // only if it implements the remote-assistance interface. The answer is written
                // back onto the config object itself.
                IRemoteAssistanceActionInteractionHandler handler = base.ActionInteractionHandler as IRemoteAssistanceActionInteractionHandler;
                if (handler != null)
                {
                    storedObject.oRemoteAssistancePassword = handler.GetPassword();
                }
                isEmpty = false;
            }
            if (isEmpty)
            {
                throw new ActionAbortedException();
            }
            // The password reaches the action as a string, taken from the config value's ToString.
            action.SetProperty(RemoteAssistanceProperties.password, storedObject.oRemoteAssistancePassword.ToString());
        }

        /// <summary>
        /// Returns the ICA template text. If TemplateICAFile.ica exists in the persistent folder,
        /// its contents are returned, falling back to the embedded default on a read error. If the
        /// file is missing, the default is written there so later calls read it from disk. A failed
        /// write is only logged, and the default text is still returned.
        /// </summary>
        public static string GetICATemplateFile()
        {
            string templateICAFileContent = "";
            string icaTemplateFile = CalnoRix.ZalriVio.Utils.PersistentFolder + Path.DirectorySeparatorChar.ToString() + "TemplateICAFile.ica";
            if (File.Exists(icaTemplateFile))
            {
                StreamReader streamReader = null;
                try
                {
                    streamReader = SecureStream.GetStreamReader(icaTemplateFile);
                    templateICAFileContent = streamReader.ReadToEnd();
                    return templateICAFileContent;
                }
                catch (Exception exception1)
                {
                    sxTrace.WriteEvent(TraceEventType.Warning, "Remote Assistance", 0, "Failed to read ica template file from {0}.\r\nDefault template will be used.\r\n{1}", new object[] { icaTemplateFile, sxDebug.GetRecursiveException(exception1) });
                    templateICAFileContent = GetDefaultICAFile();
                    return templateICAFileContent;
                }
                finally
                {
                    // The finally block closes the reader on both the normal return and the
                    // fallback return.
                    if (streamReader != null)
                    {
                        streamReader.Close();
                    }
                }
            }
            templateICAFileContent = GetDefaultICAFile();
            StreamWriter streamWriter = null;
            try
            {
                streamWriter = SecureStream.GetStreamWriter(icaTemplateFile, false, Encoding.ASCII);
                // WriteLine appends a line break, so the saved file holds the default text
                // followed by a newline.
                streamWriter.WriteLine(templateICAFileContent);
                return templateICAFileContent;
            }
            catch (Exception exception2)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "Remote Assistance", 0, "Failed to write the default ica template file to {0}.\r\n{1}", new object[] { icaTemplateFile, sxDebug.GetRecursiveException(exception2) });
            }
            finally
            {
                if (streamWriter != null)
                {
                    streamWriter.Close();
                }
            }
            return templateICAFileContent;
        }

        /// <summary>
        /// Decodes the embedded template resource as ASCII; any byte above 0x7F comes out as a
        /// question mark.
        /// </summary>
        public static string GetDefaultICAFile()
        {
            byte[] bytes = FolderTreeSync.ClientResources.TemplateICAFile;
            return Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Maps the finished action to an output object. On success it carries restrictions,
        /// invitation and protocol type, each null if the property is missing or not a string. On
        /// error it carries only the action's message, and any other result gives null.
        /// </summary>
        public override IActionOutputResult WriteOutputParam(UserOutputEventArgs e)
        {
            switch (e.Action.eResult)
            {
                case eActionResult.Success:
                {
                    return new RemoteAssistanceActionOutputResult
                    {
                        Restrictions = e.Action.GetProperty(RemoteAssistanceProperties.RDPInitialProgramRestrictions) as string,
                        InvitationString = e.Action.GetProperty(RemoteAssistanceProperties.invitation) as string,
                        ProtocolType = e.Action.GetProperty(RemoteAssistanceProperties.protocolType) as string
                    };
                }
                case eActionResult.Error:
                {
                    return new RemoteAssistanceActionOutputResult
                    {
                        Message = e.Action.sMessage
                    };
                }
                default:
                {
                    return null;
                }
            }
        }

        public override void OnActionDone(paAction oAction)
        {
            // Passes the finished action straight to the interaction handler with no processing of
            // its own.
            base.ActionInteractionHandler.OnActionDone(oAction);
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Checks three message properties in a fixed order and handles only the first that
        /// applies: a close request whose value is exactly "close", a non-empty group-policy
        /// request, then a non-empty feature-install request. The handler is cast directly, so a
        /// non-null handler of another type throws InvalidCastException before the try block is
        /// entered.
        /// </summary>
        public override void OnMessageReceived(paAction oMessage)
        {
            IRemoteAssistanceActionInteractionHandler actionInteractionHandler = (IRemoteAssistanceActionInteractionHandler)base.ActionInteractionHandler;
            try
            {
                string closeMsraRequestData = oMessage.GetProperty(RemoteAssistanceProperties.closemsrarequest) as string;
                if (closeMsraRequestData == "close")
                {
                    if (actionInteractionHandler != null)
                    {
                        // The message is posted back only when the handler reports success;
                        // otherwise no reply is sent.
                        bool bo = actionInteractionHandler.KillMsraExe(oMessage);
                        if (bo)
                        {
                            InstructionFactory.CreateFactory().PostActionMessage(oMessage);
                        }
                    }
                    return;
                }
                string gpRequestData = oMessage.GetProperty(RemoteAssistanceProperties.gpOperation) as string;
                if (!string.IsNullOrEmpty(gpRequestData))
                {
                    // The group-policy path completes synchronously and writes its outcome onto
                    // the message, including on failure, so the message can be posted right after.
                    OnGpEventReceived(oMessage, gpRequestData, actionInteractionHandler);
                    InstructionFactory.CreateFactory().PostActionMessage(oMessage);
                    return;
                }
                string FeatureInstallRequestData = oMessage.GetProperty(RemoteAssistanceProperties.FeatureInstall) as string;
                if (!string.IsNullOrEmpty(FeatureInstallRequestData))
                {
                    // Nothing is posted here. The reply comes later from the finish event, or at
                    // once from the failure path inside OnInstallFeatureEventReceived.
                    OnInstallFeatureEventReceived(oMessage, FeatureInstallRequestData, actionInteractionHandler);
                }
            }
            catch (Exception exception)
            {
                // Any error from these branches, including a failed post, is logged and not
                // rethrown.
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during recieved message on remote assistance.\r\n" + sxEventLog.GetExceptionDescription(exception, true), new object[0]);
            }
        }

        /// <summary>
        /// Starts a feature-install action on the machine named by the message's target agent and
        /// returns without waiting. The original message is kept inside a stored request so the
        /// finish event can answer it.
        /// </summary>
        private void OnInstallFeatureEventReceived(paAction oMessage, string FeatureInstallRequestData, IRemoteAssistanceActionInteractionHandler actionInteractionHandler)
        {
            try
            {
                // sTargetAgent must parse as a GUID. A malformed value throws FormatException,
                // which lands in the catch below and produces a failure reply.
                Guid actionTargetMachine = new Guid(oMessage.sTargetAgent);
                paMachineRecord machineRecord = repositoryTree.FindRecordByGuid(actionTargetMachine) as paMachineRecord;
                if (machineRecord == null)
                {
                    throw new Exception("Machine was not found in cache.");
                }
                string featureInstallMsg = oMessage.GetProperty(RemoteAssistanceProperties.FeatureInstallMsg) as string;
                if (actionInteractionHandler != null)
                {
                    actionInteractionHandler.PromptUserForFeatureInstall(featureInstallMsg);
                }
                // The request is stored under its Key and subscribed before the operation is
                // added. This order lets the install handler's OnActionDone find it by that key
                // even if the action completes quickly.
                RAInstallFeatureRequest req = new RAInstallFeatureRequest();
                req.OriginalRequestAction = oMessage;
                InstructionFactory.CreateFactory().StoreObject(req.Key, req);
                req.InstallFeatureFinish += InvokeFeatureInstallOnRecord_InstallFeatureFinish;
                List<paRecord> records = new List<paRecord>();
                records.Add(machineRecord);

                // The same action id string is used to fetch the default bag and to add the
                // operation, so the bag matches that action's handler.
                ActionPropertyBag actionProperties = InstructionFactory.CreateFactory().GetActionEventHandler("6d40164f-ef8c-4cc4-bcd1-fd8eeef745dd").CreateDefaultActionPropertyBag();

                actionProperties.TrySetValue(RemoteAssistanceProperties.FeatureInstall, FeatureInstallRequestData);
                actionProperties.TrySetValue(RemoteAssistanceProperties.requestingUser, string.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName));
                // installRequestId carries the stored request's key to
                // RemoteAssistanceFeatureInstallEventHandler.OnActionDone.
                actionProperties.TrySetValue(RemoteAssistanceProperties.installRequestId, req.Key);

                var engine = Engine.ActionManager;

                Operation operation = engine.AddOperation("6d40164f-ef8c-4cc4-bcd1-fd8eeef745dd", records, actionProperties);
                // A failure is raised here only if the operation is already done and reports an
                // error; in every other case the outcome arrives later through
                // InstallFeatureFinish.
                if (operation.eExecutionStatus == eActionState.Done && operation.eResult == eActionResult.Error)
                {
                    throw new Exception(operation.sMessage);
                }
            }
            catch (Exception exception)
            {
                // On failure the original message gets success false and the exception message,
                // and is posted back at once; if that post throws, the error is only logged.
                oMessage.SetProperty(RemoteAssistanceProperties.FeatureInstallSuccess, false);
                oMessage.SetProperty(RemoteAssistanceProperties.FeatureInstallError, exception.Message);
                try
                {
                    InstructionFactory.CreateFactory().PostActionMessage(oMessage);
                }
                catch (Exception exception2)
                {
                    sxTrace.WriteEvent(TraceEventType.Warning, "RemoteAssistance", 0, "An error occurred while trying to Install Feature  remote assistance .\r\nError description: {0}", new object[] { sxDebug.GetRecursiveException(exception2) });
                }
            }
        }
        /// <summary>
        /// Finishes a feature install: copies success or failure onto the original message, posts
        /// it back, then removes the stored request. Both calls share one try block, so if the post
        /// throws, the request stays stored and the error is only logged.
        /// </summary>
        private void InvokeFeatureInstallOnRecord_InstallFeatureFinish(object sender, EventArgs e)
        {
            RAInstallFeatureRequest featureInstallRequest = sender as RAInstallFeatureRequest;
            if (featureInstallRequest == null)
            {
                return;
            }
            // Any result other than Success counts as a failure, and a non-empty PowerShell buffer
            // takes precedence over the action's own error text.
            if (featureInstallRequest.InstallFeatureAction.eResult != eActionResult.Success)
            {
                featureInstallRequest.OriginalRequestAction.SetProperty(RemoteAssistanceProperties.FeatureInstallSuccess, false);
                featureInstallRequest.OriginalRequestAction.SetProperty(RemoteAssistanceProperties.FeatureInstallError,
                    !string.IsNullOrEmpty(powerShellErrorBuffer.ToString())
                        ? powerShellErrorBuffer.ToString()
                        : featureInstallRequest.InstallFeatureAction.GetProperty(RemoteAssistanceProperties.FeatureInstallError) as string);
            }
            else
            {
                featureInstallRequest.OriginalRequestAction.SetProperty(RemoteAssistanceProperties.FeatureInstallSuccess, true);
            }
            try
            {
                InstructionFactory.CreateFactory().PostActionMessage(featureInstallRequest.OriginalRequestAction);
                InstructionFactory.CreateFactory().RemoveStoredObjet(featureInstallRequest.Key);
            }
            catch (Exception exception)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "RemoteAssistance", 0, "An error occurred while trying to Install Feature  remote assistance .\r\nError description: {0}", new object[] { sxDebug.GetRecursiveException(exception) });
            }
        }

        /// <summary>
        /// Runs the group-policy action on the target machine and blocks for up to 20000 ms (20
        /// seconds). The outcome is written onto the message as gpOperationSuccess, plus
        /// gpOperationError on failure, and the caller does the posting. Every failure, including a
        /// timeout, is caught here and never reaches the caller.
        /// </summary>
        private void OnGpEventReceived(paAction oMessage, string gpRequestData, IRemoteAssistanceActionInteractionHandler actionInteractionHandler)
        {
            try
            {
                Guid actionTargetMachine = new Guid(oMessage.sTargetAgent);
                paMachineRecord machineRecord = repositoryTree.FindRecordByGuid(actionTargetMachine) as paMachineRecord;
                if (machineRecord == null)
                {
                    throw new Exception("Machine was not found in cache.");
                }
                if (actionInteractionHandler != null)
                {
                    // The user is prompted before the action is queued.
                    actionInteractionHandler.PromptUserForGroupPolicyRemoval(machineRecord);
                }
                string actionId = "87ffe693-97a7-4cce-937c-99d09896e22e";
                List<paRecord> records = new List<paRecord>();
                records.Add(machineRecord);
                ActionPropertyBag actionProperties = InstructionFactory.CreateFactory().GetActionEventHandler("87ffe693-97a7-4cce-937c-99d09896e22e").CreateDefaultActionPropertyBag();
                actionProperties.TrySetValue(RemoteAssistanceProperties.gpOperation, gpRequestData);
                actionProperties.TrySetValue(RemoteAssistanceProperties.requestingUser, string.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName));
                Operation operation = Engine.ActionManager.AddOperation(actionId, records, actionProperties);
                // A false return means the operation did not finish within the wait; the error
                // names the requested operation text.
                if (!operation.WaitForCompletion(20000))
                {
                    throw new Exception(string.Format("Error while invoking remote assistance group policy action '{0}'. Operation Timeout.", gpRequestData));
                }
                if (operation.eResult == eActionResult.Error)
                {
                    throw new Exception(operation.sMessage);
                }
                // Success is recorded only after the operation finished without an Error result.
                oMessage.SetProperty(RemoteAssistanceProperties.gpOperationSuccess, true);
            }
            catch (Exception exception)
            {
                oMessage.SetProperty(RemoteAssistanceProperties.gpOperationSuccess, false);
                // The error holds the full recursive exception text rather than only the top-level
                // message.
                oMessage.SetProperty(RemoteAssistanceProperties.gpOperationError, sxDebug.GetRecursiveException(exception));
            }
        }
    }
}
