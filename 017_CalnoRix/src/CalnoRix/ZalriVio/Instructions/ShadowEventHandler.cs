/*
 * Action handler for shadowing a single user session: it validates the selection and the session,
 * records the session type and machine name on the action, and turns the collected data into an
 * output result after the action has run. OnActionInvokedOnSelectedRecords rejects any selection
 * that is not exactly one record. OnActionCreated fills sessionType and machineFQDN from the
 * chosen paSessionRecord. WriteOutputParam then asks ShadowHelper to build ICA or RDP shadow data
 * and maps it onto a result object.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using System;
using System.Linq;


namespace CalnoRix.ZalriVio.Instructions
{
    public class ShadowEventHandler : ActionEventHandler
    {
        public ShadowEventHandler() : base()
        {

        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Starts from the base bag and adds or overwrites the shadow properties; the Hidden
            // entries carry OS details and error flags that ShadowHelper later reads from the
            // action.
            ActionPropertyBag pb = base.CreateDefaultActionPropertyBag();

            try
            {
                ActionProperty ap = new ActionProperty("sessionType", ActionPropertyType.String, false, "Session type, 'ica' or 'rdp'.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("machineFQDN", ActionPropertyType.String, false, "The Machine FQDN.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("sessionId", ActionPropertyType.String, false, "The session id.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("osVersion", ActionPropertyType.Hidden, false, "The os version.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("osProductType", ActionPropertyType.Hidden, false, "The os type.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("shadowError", ActionPropertyType.Hidden, false, "Error message.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("systemSingleAppModeError", ActionPropertyType.HiddenBoolean, false, "Error message.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("policiesSingleAppModeError", ActionPropertyType.HiddenBoolean, false, "Error message.");
                pb.AddOrEdit(ap);

                ap = new ActionProperty("allowListError", ActionPropertyType.HiddenBoolean, false, "Error message.");
                pb.AddOrEdit(ap);

            }
            catch (Exception ex)
            {
                // On failure a warning is traced and the partly filled bag is returned.
                General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for ping worker./r/nError: " + ex.Message);
            }

            return pb;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            base.OnActionInvokedOnSelectedRecords(e);

            // Counting stops at two because only "exactly one" matters. With three records, count
            // reaches 2 and the loop breaks; with none, or a null collection, count stays 0.
            // Either case shows the reason to the user and cancels.
            int count = 0;
            if (e.SelectedRecords != null)
            {
                foreach (var xx in e.SelectedRecords)
                {
                    count++;
                    if (count > 1)
                        break;
                }
            }

            if (count != 1)
            {
                e.CancleReason = "Shadow operation is not allowed on multiple sessions. Please select a single session and continue.";
                UserOptions uo = e.Prompt(e.CancleReason, "ZalriVio");
                e.Cancel = true;
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The base runs first; the checks below then cancel or throw for anything that is not
            // a shadowable session.
            base.OnActionCreated(e);

            paSessionRecord record = e.Record as paSessionRecord;
            // A record that is not a paSessionRecord cancels quietly, whereas system sessions and
            // sessions in neither Active nor Disconnected state raise exceptions with a message.
            if (record == null)
            {
                e.Cancel = true;
                return;
            }

            if (record.IsSystemSession)
                throw new Exception("Shadow operation is not allowed on system sessions.");

            if ((record.oData.eConnectState != e_SessionState.Active) && (record.oData.eConnectState != e_SessionState.Disconnected))
            {
                throw new Exception(string.Format("Shadow operation could not be established on session #{0} on {1}. The session is not active.",
                    record.oData.iSessionID, record.oData.sServerName));
            }

            // The test is a case-insensitive substring match: "ICA-tcp#2" yields "ica", while
            // "RDP-Tcp#1" or any other name yields "rdp".
            bool isICA = record.oData.sSessionName.ToLower().Contains("ica");

            e.Action.SetProperty("sessionType", isICA ? "ica" : "rdp");

            // machineFQDN comes from the session's machine record; ShadowHelper later refuses an
            // action without it.
            e.Action.SetProperty("machineFQDN", record.oMachine.sName);
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // Declares the output parameters; their names match the fields that WriteOutputParam
            // copies into the result.
            return new SignatureBuilder()
                // outputs
                .Out(new ActionParameter()
                {
                    Name = "sessionType",
                    ParameterType = ActionUIParameterType.String
                })
                .Out(new ActionParameter()
                {
                    Name = "osVersion",
                    ParameterType = ActionUIParameterType.String
                })
                .Out(new ActionParameter()
                {
                    Name = "fileContent",
                    ParameterType = ActionUIParameterType.String
                })
                .Out(new ActionParameter()
                {
                    Name = "shadowError",
                    ParameterType = ActionUIParameterType.String
                })
                .Out(new ActionParameter()
                {
                    Name = "singleAppModeError",
                    ParameterType = ActionUIParameterType.Boolean
                })
                .Out(new ActionParameter()
                {
                    Name = "allowListError",
                    ParameterType = ActionUIParameterType.Boolean
                })
                .Out(new ActionParameter()
                {
                    Name = "isFromICA",
                    ParameterType = ActionUIParameterType.Boolean
                })
                .Out(new ActionParameter()
                {
                    Name = "machineFQDN",
                    ParameterType = ActionUIParameterType.String
                })

                ;
        }

        public override IActionOutputResult WriteOutputParam(UserOutputEventArgs e)
        {
            // ShadowHelper throws here if sessionId or machineFQDN is missing on the action.
            ShadowHelper pa = new ShadowHelper(e.Action);
            var shadowData = pa.GetShadowData();

            // Declared with the ICA type so it can also hold the RDP result assigned below.
            ICAShadowDataActionOutputResult result;

            // An RDP payload also carries its error flags, shadowError and the isFromICA check;
            // any other payload gives a plain ICA result. The four common fields are copied
            // afterwards in both cases.
            if ((shadowData as RDPShadowData) != null)
            {
                RDPShadowData rdpShadowData = shadowData as RDPShadowData;

                result = new RDPShadowDataActionOutputResult
                {
                    singleAppModeError = rdpShadowData.singleAppModeError,
                    allowListError = rdpShadowData.allowListError,
                    isFromICA = rdpShadowData.isFromICA,
                    shadowError = rdpShadowData.shadowError

                };
            }
            else
                result = new ICAShadowDataActionOutputResult();

            result.fileContent = shadowData.fileContent;
            result.machineFQDN = shadowData.machineFQDN;
            result.osVersion = shadowData.osVersion;
            result.sessionType = shadowData.sessionType;

            return result;
        }

        public override void OnActionDone(paAction oAction)
        {
            // Only failed actions reach the interaction handler; successful ones finish without
            // it.
            if (oAction.eResult == eActionResult.Error)
                ActionInteractionHandler.OnActionDone(oAction);
        }

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }
    }
}
