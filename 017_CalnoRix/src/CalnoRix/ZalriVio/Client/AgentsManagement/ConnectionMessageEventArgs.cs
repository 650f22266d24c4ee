using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    /// <summary>
    /// the event arguments passed to the delegate that hundle a request to dequeue message
    /// </summary>
    public class ConnectionMessageEventArgs : EventArgs
    {
        private AgentConnection _conenction;
        private paServerMessage _message;

        /// <summary>
        /// the constructor
        /// </summary>
        public ConnectionMessageEventArgs(AgentConnection connection, paServerMessage message)
        {
            // Both values are read-only after construction, so every handler sees the same
            // connection and message.
            Connection = connection;
            Message = message;
        }

        /// <summary>
        /// provides the conenction object associted with the event
        /// </summary>
        public AgentConnection Connection
        {
            get { return _conenction; }
            private set { _conenction = value; }
        }

        /// <summary>
        /// provides the message that was read from the message
        /// </summary>
        public paServerMessage Message
        {
            get { return _message; }
            private set { _message = value; }
        }

    }
}
