/*
 * Implements an interactive message action whose recipients can answer, and tracks their answers
 * in a shared report dialog. When an action is created for a session and its isAllowUserToResponse
 * property is true, a server/user label is stored on the action and the action is registered with
 * the report form. When the action is done, the same flag gates a status update that marks the
 * entry Done or Timed Out. The property bag holds both the sender's predefined options and the
 * runtime properties the done step reads back. Machine selections are narrowed to named sessions
 * before actions are created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using paConsole.UI.ActionsUIComponents;
using paConsole.UI.Dialogs;



namespace CalnoRix.ZalriVio.Instructions
{
    public class SendSuperMessageEventHandler : ActionEventHandler
    {
        public SendSuperMessageEventHandler() : base()
        {
        }
        /// <summary>
        /// Runs for each created action. Records that are not sessions get no extra setup.
        /// Convert.ToBoolean turns an unset (null) flag into false, so only actions whose flag is
        /// explicitly true are registered. A string value other than a boolean literal would throw
        /// here.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paSessionRecord session = e.Record as paSessionRecord;
            if (session == null)
            {
                //supports only sessions
                return;
            }

            //if user can response
            if (Convert.ToBoolean(e.Action.GetProperty("isAllowUserToResponse")))
            {
                // The label joins server and user name with a slash; for example, server srv and
                // user usr give srv/usr. AddNewUser and the later UpdateStatus both receive the
                // action's ActionId. The report form gets messageInPlainText, not the message
                // property.
                string machine = session.oData.sServerName + "/" + session.oData.sUserName;
                //save the machien name , because the result will come from an async wcf function and process option might not be needed
                e.Action.SetProperty("machineUser", machine);
                //add user to show in report form                             
                ShowReportForm<SuperMessageResponsesDialog>().AddNewUser(e.Action.ActionId,
                        machine, e.Action.GetProperty("messageInPlainText") as string);
            }
        }


        /// <summary>
        /// Same narrowing as the simple message action: a machine selection becomes its sessions
        /// with a non-empty user name, and other selections pass through unchanged.
        /// </summary>
        public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
        {
            if (e.SelectedRecord is paMachineRecord)
            {
                List<paRecord> activeSessions = new List<paRecord>();
                foreach (object activeSession in e.AtomicRecords)
                {
                    paSessionRecord sessionInfo = activeSession as paSessionRecord;
                    if (sessionInfo != null &&
                        !string.IsNullOrEmpty(sessionInfo.oData.sUserName))
                    {
                        activeSessions.Add(sessionInfo);
                    }
                }

                e.AtomicRecords = activeSessions;
            }
        }


        /// <summary>
        /// Actions created without the response flag were never added to the report form, so they
        /// return at once. The same null-as-false conversion is used as in OnActionCreated.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
            //if user can't response
            if (!Convert.ToBoolean(oAction.GetProperty("isAllowUserToResponse")))
            {
                return;
            }


            string machine = oAction.GetProperty("machineUser") as string;
            string userResponse = oAction.GetProperty("userResponse") as string;


            // isTimedOut is a runtime property. If it is unset, Convert.ToBoolean yields false and
            // the status stays Done.
            bool isTimedOut = Convert.ToBoolean(oAction.GetProperty("isTimedOut"));

            //update the user that there is an answer
            const string statusDone = "Done";
            const string statusTimedOut = "Timed Out";
            string status = statusDone;
            // A timeout overrides any answer: the status becomes Timed Out and the form receives
            // an empty string instead of whatever userResponse held.
            if (isTimedOut)
            {
                status = statusTimedOut;
                userResponse = string.Empty;
            }




            //notify the report form
            SuperMessageResponsesDialog reportForm = GetReportForm() as SuperMessageResponsesDialog;
            // The as cast yields null when GetReportForm returns null or another type; in that
            // case the status update is skipped without error.
            if (reportForm != null)
            {
                reportForm.UpdateStatus(oAction.ActionId, status, userResponse);
            }
        }



        /// <summary>
        /// Predefined entries hold the sender's choices: caption, text, button or free-text
        /// answering, timeouts and window behaviour. machineUser is Predefined, but OnActionCreated
        /// fills it. userResponse, isResponseFreeText and isTimedOut are created as Runtime, and
        /// OnActionDone reads userResponse and isTimedOut back from the finished action.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oAbag = new ActionPropertyBag();
            try
            {
                //caption
                ActionProperty captionProperty = new ActionProperty("caption",
                                                        ActionPropertyType.Predefined, false,
                                                        "The caption of the message.");
                oAbag.AddOrEdit(captionProperty);

                //message
                ActionProperty messageProperty = new ActionProperty("message",
                                                        ActionPropertyType.Predefined, false,
                                                        "The content of the message.");
                oAbag.AddOrEdit(messageProperty);

                //is user can response by butons
                ActionProperty isAllowToResponseByButtonsProperty =
                    new ActionProperty("isAllowToResponseByButtons",
                                        ActionPropertyType.Predefined, false,
                                        "If vlue is true the user can response with buttons.");
                oAbag.AddOrEdit(isAllowToResponseByButtonsProperty);

                //buttons
                ActionProperty userButtonsProperty = new ActionProperty("userButtons",
                                                        ActionPropertyType.Predefined, false,
                                                        "The buttons the user can response with.");
                oAbag.AddOrEdit(userButtonsProperty);

                //is user allow to response 
                ActionProperty isResponseByFreeTextProperty =
                    new ActionProperty("isResponseByFreeText",
                                        ActionPropertyType.Predefined, false,
                                        "If vlue is true the user can response with free text.");
                oAbag.AddOrEdit(isResponseByFreeTextProperty);

                //message timeout
                ActionProperty messageTimeoutProperty =
                    new ActionProperty("isMessageTimeOut",
                                        ActionPropertyType.Predefined, false,
                                        "If vlue is true the message will response timeout after the timeout period is over.");
                oAbag.AddOrEdit(messageTimeoutProperty);

                //is user allow to response 
                ActionProperty isUserAllowToResponseProperty =
                    new ActionProperty("isAllowUserToResponse",
                                        ActionPropertyType.Predefined, false,
                                        "If vlue is true the user is allowed to respnse.");
                // This is the flag that both OnActionCreated and OnActionDone check. When it is
                // false the action gets no label and no report form entry.
                oAbag.AddOrEdit(isUserAllowToResponseProperty);

                //is allow user to close the message
                ActionProperty isDisableXButtonProperty = new ActionProperty(
                    "isDisableXButton",
                    ActionPropertyType.Predefined, false,
                    "If vlue is true the user is not allowed to close the message.");
                oAbag.AddOrEdit(isDisableXButtonProperty);







                //message timeout
                ActionProperty messageMessageTimeoutProperty =
                    new ActionProperty("messageTimeout", ActionPropertyType.Predefined,
                                        false, "The time to wait before close the process.");
                oAbag.AddOrEdit(messageMessageTimeoutProperty);

                //timeout
                ActionProperty timeoutProperty = new ActionProperty("Timeout",
                                                                    ActionPropertyType.Predefined, false,
                                                                    "The time to wait before fail the action.");
                oAbag.AddOrEdit(timeoutProperty);

                //is mesage always on top
                ActionProperty isMessageAlwaysOnTopProperty =
                    new ActionProperty("isMessageAlwaysOnTop",
                                        ActionPropertyType.Predefined, false,
                                        "If vlue is true the message window will be top most.");
                oAbag.AddOrEdit(isMessageAlwaysOnTopProperty);

                //messageInPlainText
                ActionProperty messageInPlainTextProperty = new ActionProperty("messageInPlainText",
                                                        ActionPropertyType.Predefined, false,
                                                        "The content of the message.");
                // This plain-text copy is what OnActionCreated hands to the report form, separate
                // from the message property.
                oAbag.AddOrEdit(messageInPlainTextProperty);

                //machineUser - an internal property used to transfer the user name to OnActionDone
                ActionProperty machineUserProperty = new ActionProperty("machineUser",
                                                        ActionPropertyType.Predefined, false,
                                                        "The machine user.");
                oAbag.AddOrEdit(machineUserProperty);

                //userResponse
                ActionProperty userResponseProperty = new ActionProperty("userResponse",
                                                        ActionPropertyType.Runtime, false,
                                                        "The button text of the user response.");
                oAbag.AddOrEdit(userResponseProperty);


                //isResponseFreeText
                ActionProperty isResponseFreeTextProperty = new ActionProperty("isResponseFreeText",
                                                        ActionPropertyType.Runtime, false,
                                                        "The content of the user response in free text.");
                oAbag.AddOrEdit(isResponseFreeTextProperty);

                //isTimedOut
                ActionProperty isTimedOutProperty = new ActionProperty("isTimedOut",
                                                        ActionPropertyType.Runtime, false,
                                                        "If the value is true the user did not responed before the timeout period was over.");
                oAbag.AddOrEdit(isTimedOutProperty);


                //add back remainders
                foreach (ActionProperty remainder in base.CreateDefaultActionPropertyBag().Values)
                {
                    // A base default is added only when no entry exists under its lowercased name,
                    // so the definitions above win over base entries with the same key.
                    if (!oAbag.ContainsKey(remainder.Name.ToLower()))
                        oAbag.AddOrEdit(remainder);

                }
            }
            catch (Exception ex)
            {
                // If any step throws, a warning is traced and the partly filled bag is still
                // returned.
                sxTrace.WriteEvent(TraceEventType.Warning,
                                    "Unexpected error occurred during create propety bag for Send Message" +
                                    "./r/nError: " + ex.Message);
            }


            return oAbag;
        }




        //classes
        public override IActionUIComponent GetUIComponent()
        {
            // HasUIComponent is always true, so this component is the action's editor, and a new
            // instance is created per call.
            return new ucSendSuperMessage();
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
