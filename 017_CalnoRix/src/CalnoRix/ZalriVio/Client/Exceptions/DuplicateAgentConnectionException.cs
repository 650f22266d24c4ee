/*
 * Exception carrying both agent connections involved in a duplicate: the connection already held
 * and the newly offered one, each settable only by the constructor.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using System;

namespace CalnoRix.ZalriVio.Client.Exceptions
{
    public class DuplicateAgentConnectionException : Exception
    {
        public DuplicateAgentConnectionException(AgentConnection existingConn, AgentConnection newConn)
        {
            this.ExistingConnection = existingConn;
            this.NewConnection = newConn;
        }
        public AgentConnection ExistingConnection { get; private set; }
        public AgentConnection NewConnection { get; private set; }
    }
}
