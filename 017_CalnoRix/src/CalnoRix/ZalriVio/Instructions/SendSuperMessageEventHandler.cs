/*
 * Drives the send-message instruction aimed at user sessions. Its signature declares the message
 * inputs and the response outputs. At creation, actions that allow a user response and target a
 * session record get a machine/user tag and are handed to ActionInteractionHandler, which also
 * receives them when done. Atomic-record validation narrows machine selections to sessions with a
 * user name. WriteOutputParam turns the stored response and timeout flag into an output result.
 * Actions that allow no response skip every one of these interaction steps.
 */
using System;
using System.Collections.Generic;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Base.Instructions;
using CalnoRix.ZalriVio.Client.Actions;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Base.Actions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SendSuperMessageEventHandler : ActionEventHandler
    {
        public SendSuperMessageEventHandler() : base() { }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            #region input parameters

            // Each In and Out call returns a builder, which is assigned back so the next parameter
            // is added to the returned builder.
            SignatureBuilder oSignatureBuilder =
              new SignatureBuilder().In(new ActionParameter() { Name = "caption", ParameterType = ActionUIParameterType.String, Description = "" });

            oSignatureBuilder = oSignatureBuilder.In(new ActionParameter() { Name = "rtfText",
                ParameterType = ActionUIParameterType.String,
                Description = "" });

            oSignatureBuilder = oSignatureBuilder.In(new ActionParameter() { Name = "plainText", ParameterType = ActionUIParameterType.Bool, Description = "" });
            
             
            // The timeout input carries a NumberValidator whose Low is 0, setting its lower bound.
            oSignatureBuilder = oSignatureBuilder.In(new ActionParameter() { Name = "timeout", 
                ParameterType = ActionUIParameterType.Numeric,
                Description = "",Validator=new CalnoRix.ZalriVio.Instructions.NumberValidator{Low=0}
                });

            // As an input, userResponse picks the response mode from the three listed values. The
            // output of the same name below carries the user's actual answer.
            oSignatureBuilder = oSignatureBuilder.In(new ActionParameter() { Name = "userResponse",
                ParameterType = ActionUIParameterType.Choose,
                Validator=new ListValidator(new string[] {"deny", "buttons", "free-text"}),
                Description = "" });

            oSignatureBuilder = oSignatureBuilder.In(new ActionParameter() { Name = "userButtons", ParameterType = ActionUIParameterType.String, Description = "" });
            oSignatureBuilder = oSignatureBuilder.In(new ActionParameter() { Name = "preventClose", ParameterType = ActionUIParameterType.Bool, Description = "" });
            oSignatureBuilder = oSignatureBuilder.In(new ActionParameter() { Name = "topMost", ParameterType = ActionUIParameterType.Bool, Description = "" });

            //out parametrs
            oSignatureBuilder = oSignatureBuilder.Out(new ActionParameter() { Name = "userResponse", ParameterType = ActionUIParameterType.String, Description = "" });
            oSignatureBuilder = oSignatureBuilder.Out(new ActionParameter() { Name = "isTimeOut", ParameterType = ActionUIParameterType.Bool, Description = "" });

            #endregion
            return oSignatureBuilder;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Convert.ToBoolean treats a missing property as false, so only actions that
            // explicitly allow a response go on.
            if (Convert.ToBoolean(e.Action.GetProperty("isAllowUserToResponse")) == false)
                return; // sendmessage without user interact, do nothing

            // Non-session records get no machineUser and are not handed to the interaction
            // handler.
            paSessionRecord session= e.Record as paSessionRecord;
            if (session==null)
            { 
                return;
            }

            // save user@machine in the property
            string machineUser = session.oData.sServerName + "/" + session.oData.sUserName;
            // For a session on server host1 with user user1 the stored value is "host1/user1",
            // with the server first and a slash between.
            e.Action.SetProperty("machineUser", machineUser);
 
            // Let the helper do the work
            ActionInteractionHandler.OnActionCreated(e);
        }

        public override void OnActionDone(paAction oAction)
        {
            // This checks the same flag as OnActionCreated, so actions that allow no response
            // bypass the interaction handler at both ends.
            if (Convert.ToBoolean(oAction.GetProperty("isAllowUserToResponse")) == false)
                return; // sendmessage without user interact, do nothing

            ActionInteractionHandler.OnActionDone(oAction);
        }

        public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
        {
            // Only machine-level selections are filtered. For any other selected record type the
            // atomic records stay unchanged.
            if (e.SelectedRecord is paMachineRecord)//on machine level
            {
                List<paRecord> paSessionRecords = new List<paRecord>();

                // Session records with a non-empty user name are kept and everything else is
                // dropped. A machine with no such sessions therefore ends up with an empty list.
                foreach (object record in e.AtomicRecords)
                {
                    paSessionRecord paSessionRecord=record as paSessionRecord;
                    if (paSessionRecord != null)
                    {
                        if (!String.IsNullOrEmpty(paSessionRecord.oData.sUserName))
                        {
                            paSessionRecords.Add(paSessionRecord);
                        } 
                    } 
                }

                // The filtered list replaces the original collection, so only these sessions
                // remain targets.
                e.AtomicRecords = paSessionRecords;
            }
        }

        public override bool ValidateSingleAtomicRecord(object record)
        {
            // Matches the filter in ValidateAtomicRecords: the result is true only for a session
            // record with a non-empty user name. Any other type, or null, gives false.
            if (record is paSessionRecord)
            {
                paSessionRecord paSessionRecord = record as paSessionRecord;
                if (!String.IsNullOrEmpty(paSessionRecord.oData.sUserName))
                {
                    return true;
                }
                return false;
            } 
 
            return false;
        }

        public override IActionOutputResult WriteOutputParam(UserOutputEventArgs e)
        {
            // When no user response is allowed, no output result exists and null is returned.
            if ((Convert.ToBoolean(e.Action.GetProperty("isAllowUserToResponse"))) == false)
                return null;

            // userResponse becomes null when the stored value is not a string, and a missing
            // isTimedOut converts to false.
            SuperMessageActionOutputResult sendActionOutputResult = new SuperMessageActionOutputResult()
            {
                IsTimedOut = Convert.ToBoolean(e.Action.GetProperty("isTimedOut")),
                UserResponse = e.Action.GetProperty("userResponse") as string
            };

            return sendActionOutputResult;
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oPropertyBag = new ActionPropertyBag();

            try
            {
                ActionProperty oActionProperty1 = new ActionProperty("caption", ActionPropertyType.String, false, "The caption of the message.");
                oPropertyBag.AddOrEdit(oActionProperty1);

                ActionProperty oActionProperty2 = new ActionProperty("message", ActionPropertyType.String, false, "The content of the message.");
                oPropertyBag.AddOrEdit(oActionProperty2);

                ActionProperty oActionProperty3 = new ActionProperty("isAllowToResponseByButtons", ActionPropertyType.String, false, "If vlue is true the user can response with buttons.");
                oPropertyBag.AddOrEdit(oActionProperty3);

                ActionProperty oActionProperty4 = new ActionProperty("userButtons", ActionPropertyType.String, false, "The buttons the user can response with.");
                oPropertyBag.AddOrEdit(oActionProperty4);

                ActionProperty oActionProperty7 = new ActionProperty("isResponseByFreeText", ActionPropertyType.String, false, "If vlue is true the user can response with free text.");
                oPropertyBag.AddOrEdit(oActionProperty7);

                ActionProperty oActionProperty8 = new ActionProperty("isMessageTimeOut", ActionPropertyType.String, false, "If vlue is true the message will response timeout after the timeout period is over.");
                oPropertyBag.AddOrEdit(oActionProperty8);

                ActionProperty oActionProperty9 = new ActionProperty("isAllowUserToResponse", ActionPropertyType.String, false, "If vlue is true the user is allowed to respnse.");
                oPropertyBag.AddOrEdit(oActionProperty9);

                ActionProperty oActionProperty10 = new ActionProperty("isDisableXButton", ActionPropertyType.String, false, "If vlue is true the user is not allowed to close the message.");
                oPropertyBag.AddOrEdit(oActionProperty10);

                ActionProperty oActionProperty11 = new ActionProperty("messageTimeout", ActionPropertyType.String, false, "The time to wait before close the process.");
                oPropertyBag.AddOrEdit(oActionProperty11);

                // By their descriptions, Timeout is the wait before the action fails, while
                // messageTimeout is the wait before the message process is closed.
                ActionProperty oActionProperty12 = new ActionProperty("Timeout", ActionPropertyType.String, false, "The time to wait before fail the action.");
                oPropertyBag.AddOrEdit(oActionProperty12);

                ActionProperty oActionProperty16 = new ActionProperty("isMessageAlwaysOnTop", ActionPropertyType.String, false, "If vlue is true the message window will be top most.");
                oPropertyBag.AddOrEdit(oActionProperty16);

                ActionProperty oActionProperty17 = new ActionProperty("messageInPlainText", ActionPropertyType.String, false, "The content of the message.");
                oPropertyBag.AddOrEdit(oActionProperty17);

                ActionProperty oActionProperty18 = new ActionProperty("machineUser", ActionPropertyType.String, false, "The machine user.");
                oPropertyBag.AddOrEdit(oActionProperty18);

                // The three ReadCloudResponse entries hold the user's reply. userResponse and
                // isTimedOut among them are what WriteOutputParam reads back.
                ActionProperty oActionPropertyard1 = new ActionProperty("userResponse", ActionPropertyType.ReadCloudResponse, false, "The button text of the user response.");
                oPropertyBag.AddOrEdit(oActionPropertyard1);

                ActionProperty oActionPropertyard2 = new ActionProperty("isResponseFreeText", ActionPropertyType.ReadCloudResponse, false, "The content of the user response in free text.");
                oPropertyBag.AddOrEdit(oActionPropertyard2);

                ActionProperty oActionPropertyard4 = new ActionProperty("isTimedOut", ActionPropertyType.ReadCloudResponse, false, "If the value is true the user did not responed before the timeout period was over.");
                oPropertyBag.AddOrEdit(oActionPropertyard4);

                // A base property is added only when no entry exists under its lowercased name.
                // The switch has just a default branch, so all such properties go in and the
                // entries above take precedence.
                foreach (ActionProperty oActionProperty in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oPropertyBag.ContainsKey(oActionProperty.Name.ToLower()))
                    {
                        switch (oActionProperty.Name.ToLower())
                        {
                            default:
                                oPropertyBag.AddOrEdit(oActionProperty);
                                break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged as a warning, and the partly built bag is returned.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for Send Message./r/nError: " + exc.Message);
            }


            return oPropertyBag;
        }

        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }
    }
}
