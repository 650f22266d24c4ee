/*
 * Handles the chat action on session records. It declares the chat properties in the bag, filters
 * atomic records down to session records, and copies the user name and session identity onto each
 * new action. Lifecycle calls (created, message, done, abort, started) are forwarded to the
 * interaction handler when one is set. Outgoing messages are anonymous objects whose fields depend
 * on the message type. The signature registers time, type and sender as message and output
 * parameters, the participants list and color as inputs, and the chat text as message in and out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Records;
using System.Linq;
using CalnoRix.ZalriVio;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ChatEventHandler : ActionEventHandler
    {
        #region Public Methods

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Chat properties are layered onto the base bag through AddOrEdit; on an exception a
            // warning is traced and the bag returned holds what was added so far.
            ActionPropertyBag oBag = base.CreateDefaultActionPropertyBag();

            try
            {
                //add input parameters
                ActionProperty oUserName = new ActionProperty
                (
                    ChatProperties.userName,
                    ActionPropertyType.iString,
                    false,
                    "The user name."
                );

                oBag.AddOrEdit(oUserName);

                ActionProperty oColor = new ActionProperty
                (
                    ChatProperties.color,
                    ActionPropertyType.iLong,
                    false,
                    "The user color."
                );

                oBag.AddOrEdit(oColor);

                ActionProperty accountsList = new ActionProperty
                (
                    ChatProperties.accountsList,
                    ActionPropertyType.iLong,
                    false,
                    "The account list of exisiting users."
                );

                oBag.AddOrEdit(accountsList);

                ActionProperty oSessionIdentifier = new ActionProperty
                (
                    ChatProperties.sessionIdentifier,
                    ActionPropertyType.iLong,
                    false,
                    "The session identifier."
                );
                oBag.AddOrEdit(oSessionIdentifier);

                ActionProperty oSessionId = new ActionProperty
                (
                    ChatProperties.sessionId,
                    ActionPropertyType.iLong,
                    false,
                    "The session id."
                );
                oBag.AddOrEdit(oSessionId);

                //add out parameters
                ActionProperty oType = new ActionProperty
                    (
                        ChatProperties.type,
                        ActionPropertyType.iLabel,
                        false,
                        "The message type."
                   );
                oBag.AddOrEdit(oType);

                ActionProperty oChatFrom = new ActionProperty
                     (
                         ChatProperties.chatFrom,
                         ActionPropertyType.iLabel,
                         false,
                         "The chat message source."
                    );
                oBag.AddOrEdit(oChatFrom);

                ActionProperty oMessage = new ActionProperty
                (
                    ChatProperties.chatMessage,
                    ActionPropertyType.iLabel,
                    false,
                    "Chat message."
               );
                oBag.AddOrEdit(oMessage);
            }
            catch (Exception e)
            {
                General.sxTrace.WriteEvent(TraceEventType.Warning, string.Format("Unexpected error occurred during prepare default bag for chat worker.\r\nError: {0}", e.Message));
            }

            return oBag;
        }

        public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
        {
            base.ValidateAtomicRecords(e);

            // When the interaction handler is not an IChatActionInteractionHandler, the records
            // stay as the base validation left them.
            IChatActionInteractionHandler interactionHandler = ActionInteractionHandler as IChatActionInteractionHandler;

            if (interactionHandler == null)
                return;

            List<CalnoRix.ZalriVio.Client.Records.paRecord> records = new List<CalnoRix.ZalriVio.Client.Records.paRecord>();

            // Only session records the handler does not already contain are kept; records of any
            // other type are dropped from e.AtomicRecords.
            foreach (object oRecord in e.AtomicRecords)
            {
                if (oRecord is paSessionRecord && !interactionHandler.ContainsRecord(oRecord as paSessionRecord))
                    records.Add(oRecord as paSessionRecord);
            }

            e.AtomicRecords = records;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            base.OnActionCreated(e);

            // The record is read as a session record, and its user name and Identity are set on
            // the action before the interaction handler sees it, so the handler can append this
            // user to the participants list.
            paSessionRecord oSession = e.Record as paSessionRecord;

            e.Action.SetProperty(ChatProperties.userName, oSession.oData.sUserName);
            e.Action.SetProperty(ChatProperties.sessionIdentifier, oSession.Identity);

            ActionInteractionHandler?.OnActionCreated(e);
        }

        public override void OnMessageReceived(paAction oMessage)
        {
            // Base processing runs before the interaction handler, which is skipped when none is
            // set.
            base.OnMessageReceived(oMessage);
            ActionInteractionHandler?.OnMessageReceived(oMessage);
        }

        public override void OnActionDone(paAction oAction)
        {
            // Only the interaction handler is notified here; the base OnActionDone is not called.
            ActionInteractionHandler?.OnActionDone(oAction);
        }

        public override IActionOutputResult WriteOutputParam(UserOutputEventArgs e)
        {
            //close type
            ChatActionOutputResult oOutputResult = new ChatActionOutputResult();
            // The output result always reports the close type, stamped with the current UTC time
            // through epoch, with the sender taken from userName or null when that property is
            // missing.
            oOutputResult.Type = ChatMessageTypes.close.Description();
            oOutputResult.Time = epoch(DateTime.UtcNow);
            oOutputResult.ChatFrom = e.Action.GetProperty(ChatProperties.userName) == null ? null : e.Action.GetProperty(ChatProperties.userName).ToString();
            return oOutputResult;
        }

        public override object WriteMessageOut(UserOutputEventArgs e)
        {
            paAction oAction = e.Action;

            // A missing type property gives null, which takes the shorter shape below.
            string messaqeType = oAction.GetProperty(ChatProperties.type) == null ? null : oAction.GetProperty(ChatProperties.type).ToString();

            // Only WriteMessage carries color and message text; every other type, including null,
            // sends just the type, the sender and the time, and the sender always comes from
            // userName rather than chatFrom.
            if (messaqeType == ChatMessageTypes.WriteMessage.Description())
                return
                    new
                    {
                        type = messaqeType,
                        color = oAction.GetProperty(ChatProperties.color),
                        chatFrom = oAction.GetProperty(ChatProperties.userName),
                        chatMessage = oAction.GetProperty(ChatProperties.chatMessage),
                        time = epoch(DateTime.UtcNow)
                    };

            return new
            {
                type = messaqeType,
                chatFrom = oAction.GetProperty(ChatProperties.userName),
                time = epoch(DateTime.UtcNow)
            };

        }


        /// <summary>
        /// The type parameter is a combo whose allowed values are the ChatMessageTypes enum names
        /// produced by ToString.
        /// </summary>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            List<ActionParameter> outputSignatureParams
                =
                new List<ActionParameter>()
                {
                    new ActionParameter()
                    {
                        Name = ChatProperties.time,
                        ParameterType = ActionUIParameterType.Number,
                        Description = "Message time"
                    },
                   new ActionParameter()
                    {
                    Name = ChatProperties.type,
                    ParameterType = ActionUIParameterType.Combo,
                    Validator =
                    new ListValidator(
                        Enum.GetValues(typeof(ChatMessageTypes))
                        .Cast<object>()
                        .Select(x => x.ToString()).ToArray()),
                    Description = "Message type"
                    },
                     new ActionParameter()
                    {
                        Name = ChatProperties.chatFrom,
                        ParameterType = ActionUIParameterType.String,
                        Description = "The user that sent the message."
                    }
                };

            // Inputs are the participants list in "user:color;user:color" form and a color limited
            // to 0 through 9.
            List<ActionParameter> inputSignatureParams
            = new List<ActionParameter>(){
                   new ActionParameter()
                {
                    Name = ChatProperties.accountsList,
                    ParameterType = ActionUIParameterType.String,
                    Description = "List of participants in format user1:color1;user2:color2"
                },
                new ActionParameter()
                {
                    Name = ChatProperties.color,
                    ParameterType = ActionUIParameterType.Integer,
                    Validator = new NumberValidator() { Low = 0, High = 9 }
                }
               };
            List<ActionParameter> InputMessageSignatureParams
                = new List<ActionParameter>(){
                    new ActionParameter()
                {
                    Name = ChatProperties.chatMessage,
                    ParameterType = ActionUIParameterType.String,
                    Description = "The message content."
                }
               };

            SignatureBuilder oSignatuteBuilder = new SignatureBuilder();

            // Output parameters go to message out, message in and out; input parameters go to in
            // and message in; the chat text goes to message in and out.
            foreach (ActionParameter oParam in outputSignatureParams)
            {
                oSignatuteBuilder.MessageOut(oParam);
                oSignatuteBuilder.MessageIn(oParam);
                oSignatuteBuilder.Out(oParam);
            }

            foreach (ActionParameter oParam in inputSignatureParams)
            {
                oSignatuteBuilder.In(oParam);
                oSignatuteBuilder.MessageIn(oParam);
            }

            foreach (ActionParameter oParam in InputMessageSignatureParams)
            {
                oSignatuteBuilder.MessageIn(oParam);
                oSignatuteBuilder.MessageOut(oParam);
            }

            return oSignatuteBuilder;
        }

        public override void Abort(paAction action)
        {
            // With no interaction handler set, the abort does nothing.
            ActionInteractionHandler?.Abort(action);
        }

        public override bool OnActionStarted(paAction action)
        {
            ActionInteractionHandler?.OnActionStarted(action);
            // True is returned whether or not an interaction handler is set.
            return true;
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
        #endregion


    }
}
