/*
 * Supplies chat hooks per instruction. When a chat action is created, it appends the user's name
 * and color to the participants list. It also tags started and aborted actions with a message
 * type, and posts every message except keep-alives through the instruction factory. Abort goes
 * through OnMessageReceived, so each abort ends in a posted message.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio;
namespace CalnoRix.ZalriVio.Instructions
{
    public class ChatActionInteractionHandler : IActionInteractionHandler
    {
        private readonly string m_InstructionId = string.Empty;
        public ChatActionInteractionHandler(string instructionId)
        {
            m_InstructionId = instructionId;
        }

        public void OnActionDone(paAction oAction)
        {
        }

        public void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The list grows as "existing;user:color". For example, "a:1" with user "b" and color
            // 2 gives "a:1;b:2", and a null list gives ";b:2".
            string acountsList = e.Action.GetProperty(ChatProperties.accountsList) == null ? null : e.Action.GetProperty(ChatProperties.accountsList).ToString();
            string userName = e.Action.GetProperty(ChatProperties.userName)?.ToString();
            string color = e.Action.GetProperty(ChatProperties.color)?.ToString();
            e.Action.SetProperty(ChatProperties.accountsList, acountsList + ";" + userName + ":" + color);
        }

        public void Abort(paAction oAction)
        {
            // An action that is not yet Done gets a synthetic "Moderator disconnected" message
            // from "Moderator" with color 0, while a Done action gets the close type; both are
            // posted.
            if (oAction.eExecutionStatus != eActionState.Done)
            {
                oAction.SetProperty(ChatProperties.type, ChatMessageTypes.WriteMessage.Description());
                oAction.SetProperty(ChatProperties.chatMessage, "Moderator disconnected");
                oAction.SetProperty(ChatProperties.chatFrom, "Moderator");
                oAction.SetProperty(ChatProperties.color, 0);
                OnMessageReceived(oAction);
            }
            else
            {
                oAction.SetProperty(ChatProperties.type, ChatMessageTypes.close.Description());
                OnMessageReceived(oAction);
            }
        }

        public void OnActionStarted(paAction action)
        {
            action.SetProperty(ChatProperties.type, ChatMessageTypes.IsStarted.Description());
        }

        public void OnMessageReceived(paAction oMessage)
        {
            // Keep-alive messages are matched case-insensitively and dropped before posting.
            if (String.Compare(oMessage.GetProperty(ChatProperties.type) as string, ChatMessageTypes.IsKeepAlive.Description(), true) == 0)
            {
                return;
            }

            InstructionFactory.CreateFactory().PostActionMessage(oMessage);
        }

        public bool ContainsRecord(paSessionRecord item)
        {
            // This handler reports false for every record.
            return false;
        }

        public string InstructionId
        {
            get { return m_InstructionId; }
        }

    }
} 
