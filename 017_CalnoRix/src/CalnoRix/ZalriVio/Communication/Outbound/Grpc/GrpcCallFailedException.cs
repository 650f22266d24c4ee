/*
 * Declares three internal exceptions derived from OnlineServiceCallFailedException, each passing
 * only the connection id to the base constructor, so handlers can tell the failure kinds apart by
 * type or catch them together through the base.
 */
using System;
using CalnoRix.ZalriVio.Communication.Outbound.Exceptions;

namespace CalnoRix.ZalriVio.Communication.Outbound.Grpc
{
    internal class ConnectionNotFoundException : OnlineServiceCallFailedException
    {
        public ConnectionNotFoundException(Guid connectionId) : base(connectionId)
        {
        }
    }

    internal class CommandTimedOutException : OnlineServiceCallFailedException
    {
        public CommandTimedOutException(Guid connectionId) : base(connectionId)
        {
        }
    }
    internal class AgentDisconnectedException : OnlineServiceCallFailedException
    {
        public AgentDisconnectedException(Guid connectionId) : base(connectionId)
        {
        }
    }
}
