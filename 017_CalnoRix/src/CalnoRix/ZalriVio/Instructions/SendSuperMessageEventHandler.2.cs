/*
 * Handles sending a message to user sessions. Only session records with a user name are valid
 * targets: a machine selection is narrowed to such sessions, and single records are checked the
 * same way. When isAllowUserToResponse is true, creation records the server/user pair and
 * registers with the interaction handler, completion stores the result, and the output step builds
 * a result from isTimedOut and userResponse. When that flag is false, all three steps do nothing.
 * The default bag declares the message inputs and the response outputs, then the inherited
 * defaults.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.UserInterface;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Controllers;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Engines;
using CalnoRix.ZalriVio.Feeds;
using Dashboards.Shared.MachineStatus;

namespace CalnoRix.ZalriVio.Instructions
{
	public class SendSuperMessageEventHandler : ActionEventHandler
	{
		public SendSuperMessageEventHandler ()
		{
		}

		public override void OnActionCreated(ActionCreatedEventArgs e)
		{
			// One-way messages set nothing up here, and their completion and output steps return
			// early for the same flag.
			if (Convert.ToBoolean(e.Action.GetProperty("isAllowUserToResponse")))
			{
				paSessionRecord sessionRecord = e.Record as paSessionRecord;
				
				// Only session records carry a user; any other record leaves the action without
				// machineUser and unregistered with the interaction handler.
				if(sessionRecord == null)
				{
					return;
				}
				
				// Server name and user name joined by a slash, e.g. server A and user B give
				// "A/B".
				string machineUser = sessionRecord.oData.sServerName + "/" + sessionRecord.oData.sUserName;
				
				e.Action.SetProperty("machineUser", machineUser);
					
				ActionInteractionHandler.OnActionCreated(e);
			}
		}

		public override void OnActionDone(paAction oAction)
		{
			// Same flag check as creation, so only actions registered in OnActionCreated have
			// their result stored.
			if(!Convert.ToBoolean(oAction.GetProperty("isAllowUserToResponse")))
			{
				return;
			}
			
			// store the result
			ActionInteractionHandler.OnActionDone(oAction);
		}

		public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
		{
			// Only a machine selection is filtered; for any other selected record the atomic
			// records pass through unchanged.
			if (e.SelectedRecord is paMachineRecord)
			{
				List<paRecord> result = new List<paRecord>();

				foreach (object record in e.AtomicRecords)
				{
                    paSessionRecord sessionRecord = record as paSessionRecord;

                    // Keeps session records with a non-empty user name; everything else is
                    // dropped, and the list may end up empty.
                    if(sessionRecord != null && !string.IsNullOrEmpty(sessionRecord.oData.sUserName))
					{
						result.Add(sessionRecord);
					}
				}

				e.AtomicRecords = result;
			}
		}

        /// <summary>
        /// Single-record form of the same rule: true only for a session record whose user name is
        /// not null or empty.
        /// </summary>
        public override bool ValidateSingleAtomicRecord(object record)
        {
            paSessionRecord sessionRecord = record as paSessionRecord;

            if (sessionRecord == null)
            {
                return false;
            }

            return !string.IsNullOrEmpty(sessionRecord.oData.sUserName);
        }

		public override IActionOutputResult WriteOutputParam(UserOutputEventArgs e)
		{
			// Null means no output is produced for messages that do not accept a response.
			if(!Convert.ToBoolean(e.Action.GetProperty("isAllowUserToResponse")))
			{
				return null;
			}
			
			SuperMessageActionOutputResult result = new SuperMessageActionOutputResult ();
			
			// Convert.ToBoolean turns a null property into false, so a missing isTimedOut reads as
			// not timed out; an unparsable string would throw FormatException.
			result.IsTimedOut = Convert.ToBoolean(e.Action.GetProperty("isTimedOut"));
			
			// The as-cast yields null when userResponse is missing or not a string.
			result.UserResponse = e.Action.GetProperty("userResponse") as string;
			
			return result;
		}

		public override ActionPropertyBag CreateDefaultActionPropertyBag()
		{
			ActionPropertyBag bag = new ActionPropertyBag();

			try
			{
				// Every input, including the flags and timeouts, is declared as a string; the
				// allow-response flag is later read with Convert.ToBoolean.
				ActionProperty captionProp = new ActionProperty("caption", ActionPropertyType.String, false, "The caption of the message.");
				bag.AddOrEdit(captionProp);
			
				ActionProperty messageProp = new ActionProperty("message", ActionPropertyType.String, false, "The content of the message.");
				bag.AddOrEdit(messageProp);
				
				
				ActionProperty isAllowToResponseByButtonsProp = new ActionProperty("isAllowToResponseByButtons", ActionPropertyType.String, false, "If vlue is true the user can response with buttons.");
				bag.AddOrEdit(isAllowToResponseByButtonsProp);
				
				ActionProperty userButtonsProp = new ActionProperty("userButtons", ActionPropertyType.String, false, "The buttons the user can response with.");
				bag.AddOrEdit(userButtonsProp);
				
				ActionProperty isResponseByFreeTextProp = new ActionProperty("isResponseByFreeText", ActionPropertyType.String, false, "If vlue is true the user can response with free text.");
				bag.AddOrEdit(isResponseByFreeTextProp);
				
				ActionProperty isMessageTimeOutProp = new ActionProperty("isMessageTimeOut", ActionPropertyType.String, false, "If vlue is true the message will response timeout after the timeout period is over.");
				bag.AddOrEdit(isMessageTimeOutProp);
				
				ActionProperty isAllowUserToResponseProp = new ActionProperty("isAllowUserToResponse", ActionPropertyType.String, false, "If vlue is true the user is allowed to respnse.");
				bag.AddOrEdit(isAllowUserToResponseProp);
				
				ActionProperty isDisableXButtonProp = new ActionProperty("isDisableXButton", ActionPropertyType.String, false, "If vlue is true the user is not allowed to close the message.");
				bag.AddOrEdit(isDisableXButtonProp);

				ActionProperty messageTimeoutProp = new ActionProperty("messageTimeout", ActionPropertyType.String, false, "The time to wait before close the process.");
				bag.AddOrEdit(messageTimeoutProp);
				
				
				// Timeout, with a capital T, bounds the action itself, separate from
				// messageTimeout above, which governs the message.
				ActionProperty timeoutProp = new ActionProperty("Timeout", ActionPropertyType.String, false, "The time to wait before fail the action.");
				bag.AddOrEdit(timeoutProp);

				ActionProperty isMessageAlwaysOnTopProp = new ActionProperty("isMessageAlwaysOnTop", ActionPropertyType.String, false, "If vlue is true the message window will be top most.");
				bag.AddOrEdit(isMessageAlwaysOnTopProp);

				ActionProperty messageInPlainTextProp = new ActionProperty("messageInPlainText", ActionPropertyType.String, false, "The content of the message.");
				bag.AddOrEdit(messageInPlainTextProp);

				// Filled by OnActionCreated with the server/user pair when responses are allowed.
				ActionProperty machineUserProp = new ActionProperty("machineUser", ActionPropertyType.String, false, "The machine user.");
				bag.AddOrEdit(machineUserProp);
				
				
				// Output entries filled once the user answers or the message times out;
				// WriteOutputParam reads userResponse and isTimedOut from the action.
				ActionProperty userResponseProp = new ActionProperty("userResponse", ActionPropertyType.OutputString, false, "The button text of the user response.");
				bag.AddOrEdit(userResponseProp);

				ActionProperty isResponseFreeTextProp = new ActionProperty("isResponseFreeText", ActionPropertyType.OutputString, false, "The content of the user response in free text.");
				bag.AddOrEdit(isResponseFreeTextProp);
            
				ActionProperty isTimedOutProp = new ActionProperty("isTimedOut", ActionPropertyType.OutputString, false, "If the value is true the user did not responed before the timeout period was over.");
				bag.AddOrEdit(isTimedOutProp);
            
				// Inherited defaults are added only under lowercased names not already present, so
				// the entries above take precedence.
				foreach (ActionProperty prop in base.CreateDefaultActionPropertyBag().Values)
				{
					if (!bag.ContainsKey(prop.Name.ToLower()))
					{
						bag.AddOrEdit(prop);
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are traced, and the partially built bag is still returned.
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during create propety bag for Send Message./r/nError: "+ex.Message);	
			}
			
			return bag;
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
