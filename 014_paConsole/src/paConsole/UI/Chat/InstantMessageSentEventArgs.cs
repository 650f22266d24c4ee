using System;

namespace paConsole.UI.Chat
{
    /// <summary>
    /// The text of a message the moderator sent from the chat form.
    /// </summary>
    public class InstantMessageSentEventArgs : EventArgs
    {
        public InstantMessageSentEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; private set; }
    }
}
