/*
 * Handles chat actions on session records and hands most lifecycle events to an optional
 * interaction handler. It adds chat properties to the base default bag and filters validated
 * records down to sessions the chat handler does not yet contain. It seeds each new action with
 * the session's user name and identity, and shapes outgoing messages and the final close result.
 * Each hand-off is a null-conditional call, so with no interaction handler those events do nothing
 * beyond any base call.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ChatEventHandler : ActionEventHandler
    {
        public ChatEventHandler()
        {
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Starts from the base bag and applies the chat entries after the base ones. If an
            // exception occurs, it is traced and the bag built so far is returned.
            var actionPropertyBag = base.CreateDefaultActionPropertyBag();
            try
            {
                var property1 = new ActionProperty(ChatProperties.userName, ActionPropertyType.String, propDesc: "The user name.");
                actionPropertyBag.AddOrEdit(property1);
                var property2 = new ActionProperty(ChatProperties.color, ActionPropertyType.Int, propDesc: "The user color.");
                actionPropertyBag.AddOrEdit(property2);
                var property3 = new ActionProperty(ChatProperties.accountsList, ActionPropertyType.Int, propDesc: "The account list of exisiting users.");
                actionPropertyBag.AddOrEdit(property3);
                var property4 = new ActionProperty(ChatProperties.sessionIdentifier, ActionPropertyType.Int, propDesc: "The session identifier.");
                actionPropertyBag.AddOrEdit(property4);
                var property5 = new ActionProperty(ChatProperties.sessionId, ActionPropertyType.Int, propDesc: "The session id.");
                actionPropertyBag.AddOrEdit(property5);
                var property6 = new ActionProperty(ChatProperties.type, ActionPropertyType.DateTime, propDesc: "The message type.");
                actionPropertyBag.AddOrEdit(property6);
                var property7 = new ActionProperty(ChatProperties.chatFrom, ActionPropertyType.DateTime, propDesc: "The chat message source.");
                actionPropertyBag.AddOrEdit(property7);
                var property8 = new ActionProperty(ChatProperties.chatMessage, ActionPropertyType.DateTime, propDesc: "Chat message.");
                actionPropertyBag.AddOrEdit(property8);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Warning, $"Unexpected error occurred during prepare default bag for chat worker.\r\nError: {ex.Message}");
            }
            return actionPropertyBag;
        }

        public override void ValidateAtomicRecords(
          AtomicRecordValidationEventArgs e)
        {
            base.ValidateAtomicRecords(e);
            // Filtering applies only when the interaction handler is a chat handler; otherwise the
            // records from base validation pass through unchanged.
            if (!(this.ActionInteractionHandler is IChatActionInteractionHandler))
                return;
            List<paRecord> paRecordList = new List<paRecord>();
            foreach (object atomicRecord in e.AtomicRecords)
            {
                // Keeps only session records the chat handler does not already contain, so a
                // session already in a chat is not added again. Records of any other type are
                // dropped.
                if (atomicRecord is paSessionRecord && !((IChatActionInteractionHandler)this.ActionInteractionHandler).ContainsRecord((paSessionRecord)atomicRecord))
                    paRecordList.Add(atomicRecord as paRecord);
            }
            e.AtomicRecords = (IEnumerable)paRecordList;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            base.OnActionCreated(e);
            paSessionRecord record = e.Record as paSessionRecord;
            // Copies the session's user name and identity onto the action before the interaction
            // handler sees it.
            e.Action.SetProperty(ChatProperties.userName, record.oData.sUserName);
            e.Action.SetProperty(ChatProperties.sessionIdentifier, record.Identity);
            this.ActionInteractionHandler?.OnActionCreated(e);
        }

        public override void OnMessageReceived(paAction oMessage)
        {
            base.OnMessageReceived(oMessage);
            this.ActionInteractionHandler?.OnMessageReceived(oMessage);
        }

        public override void OnActionDone(paAction oAction)
        {
            // Only the interaction handler is notified; the base OnActionDone is not called.
            this.ActionInteractionHandler?.OnActionDone(oAction);
        }

        public override IActionOutputResult WriteOutputParam(
          UserOutputEventArgs e)
        {
            // The final result is a close message stamped with the current UTC time and the
            // action's user name, or null when that property is unset.
            return (IActionOutputResult)new ChatActionOutputResult()
            {
                Type = ChatMessageTypes.close.Description(),
                Time = this.epoch(DateTime.UtcNow),
                ChatFrom = e.Action.GetProperty(ChatProperties.userName)?.ToString()
            };
        }

        public override object WriteMessageOut(UserOutputEventArgs e)
        {
            paAction action = e.Action;
            string type = action.GetProperty(ChatProperties.type)?.ToString();
            // The write-message type also carries colour and text. Any other type, including a
            // missing one, sends only type, user name and time.
            if (type == ChatMessageTypes.WriteMessage.Description())
                return (object)new
                {
                    type = type,
                    color = action.GetProperty(ChatProperties.color),
                    sUserName = action.GetProperty(ChatProperties.userName),
                    chatMessage = action.GetProperty(ChatProperties.chatMessage),
                    epoch = this.epoch(DateTime.UtcNow)
                };
            return (object)new
            {
                type = type,
                sUserName = action.GetProperty(ChatProperties.userName),
                epoch = this.epoch(DateTime.UtcNow)
            };
        }

        public override bool HasUIComponent => false;

        public override void Abort(paAction action)
        {
            this.ActionInteractionHandler?.Abort(action);
        }

        public override bool OnActionStarted(paAction action)
        {
            // Reports the start as successful even when no interaction handler is set.
            this.ActionInteractionHandler?.OnActionStarted(action);
            return true;
        }
    }
}
