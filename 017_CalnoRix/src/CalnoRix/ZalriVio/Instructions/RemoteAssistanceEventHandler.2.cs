/*
 * Handles remote assistance actions on a single user session, along with the follow-up messages
 * those actions produce. The selection is checked to hold exactly one record. OnActionCreated
 * validates the session and puts the configured password on the action. WriteOutputParam turns the
 * finished action's output properties into a RemoteAssistanceActionOutputResult. OnMessageReceived
 * sends incoming messages to one of three routes: closing msra.exe, a group policy removal that
 * runs as a separate awaited operation, or a feature install whose result arrives later through
 * onFeatureInstallComplete. Results go back by posting the received message action again with its
 * result properties set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Instructions;
using System.IO;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using System.Diagnostics;
using libSecureStream;
using System.Text;

namespace CalnoRix.ZalriVio.Instructions
{
    public class RemoteAssistanceEventHandler : EngineActionEventHandler
    {
        /// <summary>
        /// Error text that, when not empty, onFeatureInstallComplete reports instead of the install
        /// action's own FeatureInstallError property. Marked NonSerialized so it is left out when
        /// the handler is serialized.
        /// </summary>
        [NonSerialized]
        private StringBuilder installFeatureError = new StringBuilder();

        public RemoteAssistanceEventHandler()
            : base()
        {
        }

        /// <summary>
        /// Declares the four literal outputs of this action. RDPInitialProgramRestrictions,
        /// invitation and protocolType match the PROVIDER_OUT properties of the default bag and the
        /// properties read back in WriteOutputParam.
        /// </summary>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder builder = new SignatureBuilder();

            return builder
              .Out(new ActionParameter { Name = "RDPInitialProgramRestrictions", ParameterType = ActionUIParameterType.LITERAL })
              .Out(new ActionParameter { Name = "invitation", ParameterType = ActionUIParameterType.LITERAL })
              .Out(new ActionParameter { Name = "protocolType", ParameterType = ActionUIParameterType.LITERAL })
              .Out(new ActionParameter { Name = "errorMessage", ParameterType = ActionUIParameterType.LITERAL });
        }

        /// <summary>
        /// Builds the property bag for a new action: the password input, the three provider
        /// outputs, and the internal and flag properties used by the close, group policy and
        /// feature install message exchanges.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();
            try
            {
                ActionProperty property = new ActionProperty("password", ActionPropertyType.STRING, true, "The remote sssistance password.");
                bag.AddOrEdit(property);

                ActionProperty invitationProperty = new ActionProperty("invitation", ActionPropertyType.PROVIDER_OUT, false, "The invitation.");
                bag.AddOrEdit(invitationProperty);

                ActionProperty protocolTypeProperty = new ActionProperty("protocolType", ActionPropertyType.PROVIDER_OUT, false, "The protocol type.");
                bag.AddOrEdit(protocolTypeProperty);

                ActionProperty restrictionsProperty = new ActionProperty("RDPInitialProgramRestrictions", ActionPropertyType.PROVIDER_OUT, false, "The RDP restrictions.");
                bag.AddOrEdit(restrictionsProperty);

                // The properties from here on carry the messages handled in OnMessageReceived.
                // closemsrarequest, gpOperation and FeatureInstall select the route, and the
                // success, error and message properties carry results back.
                ActionProperty closeRequestProperty = new ActionProperty("closemsrarequest", ActionPropertyType.INTERNAL, false, "Close request.");
                bag.AddOrEdit(closeRequestProperty);

                ActionProperty gpOperationProperty = new ActionProperty("gpOperation", ActionPropertyType.INTERNAL, false, "Group policy operation.");
                bag.AddOrEdit(gpOperationProperty);
                
                ActionProperty featureInstallProperty = new ActionProperty("FeatureInstall", ActionPropertyType.INTERNAL, false, "Feature Install.");
                bag.AddOrEdit(featureInstallProperty);                             

                ActionProperty closeResponseProperty = new ActionProperty("closemsraresponse", ActionPropertyType.INTERNAL, false, "The response to the close request.");
                bag.AddOrEdit(closeResponseProperty);

                ActionProperty featureInstallMessageProperty = new ActionProperty("FeatureInstallMsg", ActionPropertyType.INTERNAL, false, "Feature install message.");
                bag.AddOrEdit(featureInstallMessageProperty);

                ActionProperty gpSuccessProperty = new ActionProperty("gpOperationSuccess", ActionPropertyType.BOOLEAN, false, "The response.");
                bag.AddOrEdit(gpSuccessProperty);
                
                ActionProperty gpErrorProperty = new ActionProperty("gpOperationError", ActionPropertyType.BOOLEAN, false, "The error response.");
                bag.AddOrEdit(gpErrorProperty);

                ActionProperty featureInstallSuccessProperty = new ActionProperty("FeatureInstallSuccess", ActionPropertyType.BOOLEAN, false, "The response.");
                bag.AddOrEdit(featureInstallSuccessProperty);

                ActionProperty featureInstallErrorProperty = new ActionProperty("FeatureInstallError", ActionPropertyType.BOOLEAN, false, "The error response.");
                bag.AddOrEdit(featureInstallErrorProperty);

                ActionProperty osVersionProperty = new ActionProperty("OSVersion", ActionPropertyType.BOOLEAN, false, "The OS Version.");
                bag.AddOrEdit(osVersionProperty);

                ActionProperty osTypeProperty = new ActionProperty("OSProductType", ActionPropertyType.BOOLEAN, false, "The OS type.");
                bag.AddOrEdit(osTypeProperty);

                ActionProperty sessionIdProperty = new ActionProperty("sessionId", ActionPropertyType.BOOLEAN, false, "The session id.");
                bag.AddOrEdit(sessionIdProperty);

                ActionProperty machineNameProperty = new ActionProperty("machineName", ActionPropertyType.BOOLEAN, false, "The machine name.");
                bag.AddOrEdit(machineNameProperty);     

                // Base defaults are merged last, and only for names not already present, checked
                // by lower-cased name. A property defined above therefore wins over a base
                // property with the same name.
                foreach (ActionProperty attr in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!bag.ContainsKey(attr.Name.ToLower()))
                        bag.AddOrEdit(attr);
                }

            }
            catch (Exception e)
            {
                // Any failure is logged as a warning and the bag built so far is returned, so
                // callers may get a partial bag rather than an exception.
                sxTrace.WriteEvent(TraceEventType.Warning, String.Format("Unexpected error occurred during create default property bag for remote assitance.\r\nError: {0}", e.Message));
            }

            return bag;
        }

        /// <summary>
        /// Lets the base handler run first, then counts the selection up to two and stops early.
        /// Example: three selected sessions give a count of 2 and the loop stops; a null or empty
        /// selection gives 0.
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);
            int sessionsCount = 0;
            if (e.SelectedRecords != null)
            {
                foreach (object item in e.SelectedRecords)
                {
                    sessionsCount++;
                    if (sessionsCount > 1)
                        break;
                }
            }

            // Anything but exactly one selected session shows an error prompt with the reason and
            // cancels the action.
            if (sessionsCount != 1)
            {
                e.CancleReason = "Remote assistance on multiple sessions in not allowed. Please select a single session and continue.";
                e.Prompt(e.CancleReason, "ZalriVio", PromptLevel.Error, UserOptions.OK);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs for each created action. The record must be a session in the Active or Disconnected
        /// state, and the instructions configuration must be stored under "config"; otherwise an
        /// exception stops creation.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {           
            object sessionRecord = e.Record;
            paAction action = e.Action;

            paSessionRecord record = sessionRecord as paSessionRecord;
            if (record == null)
                throw new ArgumentException("Invalid record type was passed to create remote assistance action. Atomic entity must be of type Session.");

            if (record.oData.eConnectState != e_SessionState.Active && record.oData.eConnectState != e_SessionState.Disconnected)
                throw new Exception(String.Format("Can not start a remote control session on session #{0} on {1}. Session is not active.", record.oData.iSessionID, record.oData.sServerName));

            Config.InstructionsConfig config = InstructionFactory.CreateFactory().GetStoredObject("config") as Config.InstructionsConfig;

            if (config == null)
                throw new Exception("Instructions configuration was not set.");

            // An empty stored password triggers a request for one from the interaction handler,
            // provided that handler implements IRemoteAssistanceActionInteractionHandler. The
            // answer is written into the config object, so later actions that read the same object
            // find it set.
            bool retry = config.oRemoteAssistancePassword.IsEmpty;

            if (retry == true)
            {
                IRemoteAssistanceActionInteractionHandler raIActionInteractionHandler = this.ActionInteractionHandler as IRemoteAssistanceActionInteractionHandler;
                if (raIActionInteractionHandler != null) config.oRemoteAssistancePassword = raIActionInteractionHandler.GetPassword();
                retry = false;
            }

            if (retry == true)
            {
                throw new ActionAbortedException();
            }

            // The password in the config, whether stored earlier or just asked for, is set on the
            // action as a string.
            action.SetProperty("password", config.oRemoteAssistancePassword.ToString());
        }

        /// <summary>
        /// Returns the ICA template text. If a file exists in the persistent folder it is read and
        /// used as is; if reading fails, the embedded default is returned instead. When no file
        /// exists, the default is returned and also written to that path in ASCII, so later calls
        /// read it from disk; a failed write is only logged.
        /// </summary>
        public static String GetICATemplateFile()
        {
            String sICAFile = "";
            String sICATemplateFilePath = Utils.PersistentFolder + "\\TemplateICAFile.ica";
            StreamReader oSR = null;
            StreamWriter oSW = null;
            if (File.Exists(sICATemplateFilePath))
            {
                try
                {
                    oSR = SecureStream.GetStreamReader(sICATemplateFilePath);
                    sICAFile = oSR.ReadToEnd();
                }
                catch (Exception e)
                {
                    sxTrace.WriteEvent(TraceEventType.Warning, "Remote Assistance", 0, "Failed to read ica template file from {0}.\r\nDefault template will be used.\r\n{1}", sICATemplateFilePath, sxDebug.GetRecursiveException(e));
                    sICAFile = GetDefaultICAFile();
                }
                finally
                {
                    // Closing in finally releases the file handle even when reading throws.
                    if (oSR != null)
                        oSR.Close();
                }
            }
            else
            {
                sICAFile = GetDefaultICAFile();
                try
                {
                    oSW = SecureStream.GetStreamWriter(sICATemplateFilePath, false, Encoding.ASCII);
                    // WriteLine appends a line break, so text read back from the seeded file ends
                    // with one more line break than the resource text.
                    oSW.WriteLine(sICAFile);
                }
                catch (Exception e)
                {
                    sxTrace.WriteEvent(TraceEventType.Warning, "Remote Assistance", 0, "Failed to write the default ica template file to {0}.\r\n{1}", sICATemplateFilePath, sxDebug.GetRecursiveException(e));
                }
                finally
                {
                    if (oSW != null)
                        oSW.Close();
                }
            }
            return sICAFile;
        }

        /// <summary>
        /// Decodes the embedded TemplateICAFile resource as ASCII; any byte above 127 becomes '?'.
        /// </summary>
        public static string GetDefaultICAFile()
        {
            byte[] bytes = Properties.Resources.TemplateICAFile;
            return Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Maps the finished action to an output result. Success copies the three provider outputs,
        /// Error copies the action message, and any other result returns null.
        /// </summary>
        public override IActionOutputResult WriteOutputParam(UserOutputEventArgs e)
        {
            RemoteAssistanceActionOutputResult result = null;

            switch (e.Action.eResult)
            {
                case eActionResult.Success:
                    result = new RemoteAssistanceActionOutputResult();
                    result.Restrictions = e.Action.GetProperty("RDPInitialProgramRestrictions") as String;
                    result.InvitationString = e.Action.GetProperty("invitation") as String;
                    result.ProtocolType = e.Action.GetProperty("protocolType") as String;
                    break;
                case eActionResult.Error:
                    result = new RemoteAssistanceActionOutputResult();
                    result.Message = e.Action.sMessage;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Completion is passed straight to the interaction handler.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
            this.ActionInteractionHandler.OnActionDone(oAction);
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Dispatches a received message by checking its properties in order: a close request, then
        /// a group policy operation, then a feature install. The first match handles the message
        /// and the later checks are skipped; a message matching none is ignored. Errors in any
        /// route are logged at Error level and not rethrown.
        /// </summary>
        public override void OnMessageReceived(paAction oMessage)
        {
            IRemoteAssistanceActionInteractionHandler oEventHandler = (IRemoteAssistanceActionInteractionHandler)(object)this.ActionInteractionHandler;

            try
            {
                // Check if received msra close message
                if ((oMessage.GetProperty("closemsrarequest") as String) == "close")
                {
                    // Kill msra.exe
                    if (oEventHandler != null)
                    {
                        // The message is posted back only when killing the process reports
                        // success; otherwise no reply is sent.
                        if (oEventHandler.KillMsraExe(oMessage))
                        {
                            InstructionFactory.CreateFactory().PostActionMessage(oMessage);
                        }
                    }
                    return;
                }

                string gpOperation = oMessage.GetProperty("gpOperation") as string;
                if (!string.IsNullOrEmpty(gpOperation))
                {                    
                    // Group policy removal runs until it completes or times out. The message, now
                    // carrying gpOperationSuccess and on failure gpOperationError, is then posted
                    // back.
                    ExecuteGroupPolicyRemoval(oMessage, gpOperation, oEventHandler);
                    InstructionFactory.CreateFactory().PostActionMessage(oMessage);                    
                    return;
                }
                string featureInstall =oMessage.GetProperty("FeatureInstall") as string;
                if (!string.IsNullOrEmpty(featureInstall))
                {
                    // No post happens here. The reply comes from ExecuteFeatureInstall on an early
                    // failure, or later from onFeatureInstallComplete.
                    ExecuteFeatureInstall(oMessage, featureInstall, oEventHandler);                    
                }
            }
            catch (Exception exc)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during recieved message on remote assistance.\r\n" + sxEventLog.GetExceptionDescription(exc, true));
            }
        }

        /// <summary>
        /// Starts the feature install on the target machine and returns without waiting for it. The
        /// target agent id must parse as a Guid naming a machine in the repository cache. The
        /// request is stored under its key and its completion event is wired before the operation
        /// is added, so the request is in place and listening before the install can finish.
        /// </summary>
        private void ExecuteFeatureInstall(paAction oMessage, string featureInstall, IRemoteAssistanceActionInteractionHandler oEventHandler)
        {            
            try
            {                
                Guid machineGuid = new Guid(oMessage.sTargetAgent);
                paMachineRecord machineRecord = repositoryTree.FindRecordByGuid(machineGuid) as paMachineRecord;
                if (machineRecord == null)
                    throw new Exception("Machine was not found in cache.");

                string featureInstallMessage = oMessage.GetProperty("FeatureInstallMsg") as string;

                if (oEventHandler != null)
                {
                    oEventHandler.PromptUserForFeatureInstall(featureInstallMessage);
                }

                RAInstallFeatureRequest request = new RAInstallFeatureRequest();                
                request.OriginalRequestAction = oMessage;
                InstructionFactory.CreateFactory().StoreObject(request.Key, request);
                request.InstallFeatureFinish += new EventHandler(onFeatureInstallComplete);

                List<paRecord> records = new List<paRecord>();
                records.Add(machineRecord);

                ActionPropertyBag bag = InstructionFactory.CreateFactory().GetActionEventHandler("6d40164f-ef8c-4cc4-bcd1-fd8eeef745dd").CreateDefaultActionPropertyBag();
                bag.TrySetValue("FeatureInstall", featureInstall);
                bag.TrySetValue("requestingUser", String.Format(@"{0}\{1}", Environment.UserDomainName, Environment.UserName));
                bag.TrySetValue("installRequestId", request.Key);

                Operation operation = Engine.ActionManager.AddOperation("6d40164f-ef8c-4cc4-bcd1-fd8eeef745dd", records, bag);

                // An operation that is already Done with an Error result fails at once. Any other
                // state is left to complete through onFeatureInstallComplete.
                if (operation.eExecutionStatus == eActionState.Done && operation.eResult == eActionResult.Error)
                    throw new Exception(operation.sMessage);                
            }
            catch (Exception exc)
            {
                // On any failure the original message is marked unsuccessful with the exception
                // text and posted back; a failed post is only logged.
                oMessage.SetProperty("FeatureInstallSuccess", false);
                oMessage.SetProperty("FeatureInstallError", exc.Message);                
                try
                {                    
                    InstructionFactory.CreateFactory().PostActionMessage(oMessage);
                }
                catch (Exception except)
                {
                    sxTrace.WriteEvent(TraceEventType.Warning, "RemoteAssistance", 0, "An error occurred while trying to Install Feature  remote assistance .\r\nError description: {0}", sxDebug.GetRecursiveException(except));
                }
            }
        }

        /// <summary>
        /// Runs when an RAInstallFeatureRequest raises InstallFeatureFinish; other senders are
        /// ignored. The install action's result is copied onto the original message, the message is
        /// posted back, and the request is then removed from the factory store.
        /// </summary>
        private void onFeatureInstallComplete(object sender, EventArgs e)
        {
            RAInstallFeatureRequest request = sender as RAInstallFeatureRequest;
            if (request == null)
                return;

            if (request.InstallFeatureAction.eResult != eActionResult.Success)
            {
                request.OriginalRequestAction.SetProperty("FeatureInstallSuccess", false);
                // The handler's installFeatureError text is used when not empty; otherwise the
                // install action's FeatureInstallError property is passed through.
                request.OriginalRequestAction.SetProperty("FeatureInstallError", string.IsNullOrEmpty(installFeatureError.ToString()) ? request.InstallFeatureAction.GetProperty("FeatureInstallError") as string : installFeatureError.ToString());
            }
            else
            {
                request.OriginalRequestAction.SetProperty("FeatureInstallSuccess", true);
            }

            try
            {
                InstructionFactory.CreateFactory().PostActionMessage(request.OriginalRequestAction);
                InstructionFactory.CreateFactory().RemoveStoredObjet(request.Key);
            }
            catch (Exception exc)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, "RemoteAssistance", 0, "An error occurred while trying to Install Feature  remote assistance .\r\nError description: {0}", sxDebug.GetRecursiveException(exc));
            }
        }

        /// <summary>
        /// Runs the group policy action on the target machine and waits for it. The outcome is
        /// recorded on the message as gpOperationSuccess and, on failure, as gpOperationError with
        /// the full exception text. Nothing is thrown to the caller, which posts the message
        /// afterwards.
        /// </summary>
        private void ExecuteGroupPolicyRemoval(paAction oMessage, string gpActionRequest, IRemoteAssistanceActionInteractionHandler oEventHandler)
        {            
            try
            {                
                Guid machineGuid = new Guid(oMessage.sTargetAgent);
                paMachineRecord machineRecord = repositoryTree.FindRecordByGuid(machineGuid) as paMachineRecord;
                if (machineRecord == null)
                    throw new Exception("Machine was not found in cache.");

                if (oEventHandler != null)
                {
                    // The user is prompted first, when an interaction handler exists, before the
                    // action is queued.
                    oEventHandler.PromptUserForGroupPolicyRemoval(machineRecord);
                }

                string gpActionGuid = "87ffe693-97a7-4cce-937c-99d09896e22e";

                List<paRecord> records = new List<paRecord>();
                records.Add(machineRecord);

                ActionPropertyBag bag = InstructionFactory.CreateFactory().GetActionEventHandler(gpActionGuid).CreateDefaultActionPropertyBag();
                bag.TrySetValue("gpOperation", gpActionRequest);
                bag.TrySetValue("requestingUser", String.Format(@"{0}\{1}", Environment.UserDomainName, Environment.UserName));                

                Operation operation = Engine.ActionManager.AddOperation(gpActionGuid, records, bag);

                // Waits up to 20000 ms, that is 20 seconds; a timeout counts as failure.
                if (operation.WaitForCompletion(20000) == false)
                    throw new Exception(String.Format("Error while invoking remote assistance group policy action '{0}'. Operation Timeout.", gpActionRequest));

                // Only an Error result fails; any other completed result is treated as success.
                if (operation.eResult == eActionResult.Error)
                    throw new Exception(operation.sMessage);

                oMessage.SetProperty("gpOperationSuccess", true);
            }
            catch (Exception e)
            {
                oMessage.SetProperty("gpOperationSuccess", false);
                oMessage.SetProperty("gpOperationError", sxDebug.GetRecursiveException(e));
            }
        }
    }
}
