/*
 * Drives a shadow of a single user session. It declares the action's properties and output
 * parameters and blocks the action unless exactly one record is selected. On creation it checks
 * that the record is an active or shadowed session that is not a system session, then stores the
 * session type and machine name on the action. After the run, the shadow data read back from the
 * action becomes an RDP or ICA output result, and the interaction handler is told of completion
 * only when the action succeeded.
 */
using libCalnoRixCommonGUI.DialogBoxes.InputBoxes;
using libCalnoRixCommonGUI.DialogBoxes;
using libCalnoRixCommonLIB.LocalMachineZalriVioProcess;
using log4net;
using System;
using System.Windows.Forms;
using System.Linq;
using System.Diagnostics;
using libSecureStream;
using paCommon.Core.Artifactory;
using paCommon.Client.Core.Helpers;
using CalnoRix.ZalriVio.Client;
using CalnoRix.PowerShell;
using Newtonsoft.Json;
using Grpc.Core;
using libCalnoRixCommonGUI.DialogBoxes.ModalDialogs;
using ProtosMessages;
using CalnoRix.ConfigurationGrpcService;
using ZalriVio.Client.Base;
using ZalriVio.Configuration.Common.Client;
using CalnoRix.ZalriVio.Instructions;
using ZalriVio.Common.Enums;
using EventLog = System.Diagnostics.EventLog;
using System.ServiceModel.Channels;
using libCalnoRixCommonGUI.DialogHelpers;
using CalnoRix.ZalriVio.Client.Common.Shadow;
using CalnoRix.ZalriVio.Client.Common.Shadow.JoinSession;
using CalnoRix.ZalriVio.Client.Common.API.Shadow;
using Grpc.Core.Interceptors;
using CalnoRix.ZalriVio.Client.Common.Logging;
using Polly;
using System.Net.Http;

namespace CalnoRix.ZalriVio.Instructions
{
    #region ShadowEventHandler

    /// <summary>
    /// ShadowEventHandler
    /// </summary>
    public class ShadowEventHandler : ActionEventHandler
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShadowEventHandler"/> class.
        /// </summary>
        public ShadowEventHandler()
        {
        }

        #endregion

        #region CreateDefaultActionPropertyBag

        /// <summary>
        /// Creates the default action property bag.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Starts from the inherited bag, so AddOrEdit below replaces an inherited entry of the
            // same name instead of skipping it as the other handlers do.
            ActionPropertyBag ret = base.CreateDefaultActionPropertyBag();
            try
            {
                // The value is written in OnActionCreated and is derived from the session name.
                ActionProperty prop = new ActionProperty("sessionType", ActionPropertyType.String, false, "Session type, 'ica' or 'rdp'.");
                ret.AddOrEdit(prop);

                prop = new ActionProperty("machineFQDN", ActionPropertyType.String, false, "The Machine FQDN.");
                ret.AddOrEdit(prop);

                prop = new ActionProperty("sessionId", ActionPropertyType.String, false, "The session id.");
                ret.AddOrEdit(prop);

                prop = new ActionProperty("osVersion", ActionPropertyType.Number, false, "The os version.");
                ret.AddOrEdit(prop);

                prop = new ActionProperty("osProductType", ActionPropertyType.Number, false, "The os type.");
                ret.AddOrEdit(prop);

                // Every error entry here is optional, like the other entries in this bag.
                prop = new ActionProperty("shadowError", ActionPropertyType.Number, false, "Error message.");
                ret.AddOrEdit(prop);

                prop = new ActionProperty("systemSingleAppModeError", ActionPropertyType.Error, false, "Error message.");
                ret.AddOrEdit(prop);

                prop = new ActionProperty("policiesSingleAppModeError", ActionPropertyType.Error, false, "Error message.");
                ret.AddOrEdit(prop);

                prop = new ActionProperty("allowListError", ActionPropertyType.Error, false, "Error message.");
                ret.AddOrEdit(prop);
            }
            catch (Exception x)
            {
                // Failures are traced as a warning, and the bag built so far is still returned.
                General.sxTrace.WriteEvent(TraceEventType.Warning, "Unexpected error occurred during create propety bag for ping worker./r/nError: " + x.Message);
            }

            return ret;
        }

        #endregion

        #region OnActionInvokedOnSelectedRecords

        /// <summary>
        /// Called when [action invoked on selected records].
        /// </summary>
        /// <param name="e">The <see cref="CalnoRix.ZalriVio.Instructions.ActionInvokedOnSelectedRecordsEventArgs"/> instance containing the event data.</param>
        public override void OnActionInvokedOnSelectedRecords(CalnoRix.ZalriVio.Instructions.ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // The base runs first; the selection check below can still cancel the action
            // afterwards.
            base.OnActionInvokedOnSelectedRecords(e);
            // Counting stops at two, which is enough to tell one record from many without walking
            // a large selection; with three selected records the loop exits at 2.
            int selectedItemsCount = 0;
            if (e.SelectedRecords != null)
                foreach (var item in e.SelectedRecords)
                {
                    selectedItemsCount++;

                    if (selectedItemsCount > 1)
                        break;
                }

            // A null selection, zero records or more than one record all cancel the action; the
            // reason is kept on the event and also shown to the user as a warning.
            if (selectedItemsCount != 1)
            {
                e.CancleReason = "Shadow operation is not allowed on multiple sessions. Please select a single session and continue.";
                e.Prompt(e.CancleReason, "ZalriVio", PromptLevel.Warning);
                e.Cancel = true;
            }
        }

        #endregion

        #region OnActionCreated

        /// <summary>
        /// Called when [action created].
        /// </summary>
        /// <param name="e">The e.</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Base handling runs before the record checks, so it has already run even when the
            // action is cancelled or rejected below.
            base.OnActionCreated(e);
            var sessionRec = e.Record as CalnoRix.ZalriVio.Client.Records.paSessionRecord;

            // A record that is not a session record cancels the action silently, with no message.
            if (sessionRec == null)
            {
                e.Cancel = true;
                return;
            }
            
            if (sessionRec.IsSystemSession)
            {
                // System sessions and inactive sessions are rejected by throwing, unlike the
                // silent cancel above, so the message reaches whoever created the action.
                throw new Exception("Shadow operation is not allowed on system sessions.");
            }
            
            // Only the Active and Shadow connect states pass; any other state raises an error that
            // names the session id and the server.
            if (sessionRec.oData.eConnectState != e_SessionState.Active && sessionRec.oData.eConnectState != e_SessionState.Shadow)
            {
                throw new Exception($"Shadow operation could not be established on session #{sessionRec.oData.iSessionID} on {sessionRec.oData.sServerName}. The session is not active.");
            }

            // A session name that contains ica in any letter case gives ica, and anything else
            // gives rdp; for example, ICA-tcp#5 yields ica and RDP-Tcp#2 yields rdp.
            string sessionTypeString = sessionRec.oData.sSessionName.ToLower().Contains("ica") ? "ica" : "rdp";
            
            e.Action.SetProperty("sessionType", sessionTypeString);
            // The name of the record's machine is stored as machineFQDN.
            e.Action.SetProperty("machineFQDN", sessionRec.oMachine.sName);
        }

        #endregion

        #region ISignatureBuilder

        /// <summary>
        /// Creates the signature builder.
        /// </summary>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // Declares the values the action hands back; these names match the fields filled in
            // WriteOutputParam.
            SignatureBuilder builder = new SignatureBuilder()
                .Out(new ActionParameter() { Name = "sessionType", ParameterType = ActionUIParameterType.String })
                .Out(new ActionParameter() { Name = "osVersion", ParameterType = ActionUIParameterType.String })
                .Out(new ActionParameter() { Name = "fileContent", ParameterType = ActionUIParameterType.String })
                .Out(new ActionParameter() { Name = "shadowError", ParameterType = ActionUIParameterType.String })
                .Out(new ActionParameter() { Name = "singleAppModeError", ParameterType = ActionUIParameterType.Boolean })
                .Out(new ActionParameter() { Name = "allowListError", ParameterType = ActionUIParameterType.Boolean })
                .Out(new ActionParameter() { Name = "isFromICA", ParameterType = ActionUIParameterType.Boolean })
                .Out(new ActionParameter() { Name = "machineFQDN", ParameterType = ActionUIParameterType.String });

            return builder;
        }

        #endregion
        #region WriteOutputParam

        /// <summary>
        /// Writes the shadow data as the action output.
        /// </summary>
        /// <param name="e">The <see cref="CalnoRix.ZalriVio.Instructions.UserOutputEventArgs"/> instance containing the event data.</param>
        public override IActionOutputResult WriteOutputParam(UserOutputEventArgs e)
        {
            // The shadow data is read back from the action through the helper.
            var ah = new CalnoRix.ZalriVio.Instructions.ShadowHelper(e.Action);
            var shadowData = ah.GetShadowData();


            ZalriVio.Client.ClusterMonitor.Actions.ICAShadowDataActionOutputResult outputResult;
            // The RDP result type is assignable to the ICA result variable, so one variable holds
            // either kind; only the RDP case carries the error flags and isFromICA.
            if (shadowData is RDPShadowData rdpShadowData)
            {
                outputResult = new ZalriVio.Client.ClusterMonitor.Actions.RDPShadowDataActionOutputResult()
                {
                    singleAppModeError = rdpShadowData.singleAppModeError,
                    allowListError = rdpShadowData.allowListError,
                    isFromICA = rdpShadowData.isFromICA,
                    shadowError = rdpShadowData.shadowError,
                };
            }
            else
            {
                outputResult = new ZalriVio.Client.ClusterMonitor.Actions.ICAShadowDataActionOutputResult();
            }
            // Fields shared by both kinds are copied after the branch, so either result gets the
            // file content, machine name, OS version and session type.
            outputResult.fileContent = shadowData.fileContent;
            outputResult.machineFQDN = shadowData.machineFQDN;
            outputResult.osVersion = shadowData.osVersion;
            outputResult.sessionType = shadowData.sessionType;

            return outputResult;
        }

        #endregion
        #region OnActionDone

        /// <summary>
        /// Called when [action done].
        /// </summary>
        /// <param name="oAction">The o action.</param>
        public override void OnActionDone(CalnoRix.ZalriVio.Instructions.paAction oAction)
        {
            // Only a successful action is passed on; any other result ends here without
            // interaction.
            if (oAction.eResult == CalnoRix.ZalriVio.Instructions.eActionResult.Success)
                ActionInteractionHandler.OnActionDone(oAction);
        }

        #endregion

        #region HasUIComponent

        public override bool HasUIComponent
        {
            get
            {
                // Shadowing attaches no UI component.
                return false;
            }
        }

        #endregion
    }

    #endregion ShadowEventHandler
}
