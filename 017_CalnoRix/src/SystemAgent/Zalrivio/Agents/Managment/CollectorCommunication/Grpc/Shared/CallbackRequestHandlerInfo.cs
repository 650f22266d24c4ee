using System;
using ZalriVio.Communication.Grpc.v1;

namespace SystemAgent.Zalrivio.Agents.Managment.CollectorCommunication.Grpc.Shared
{
    /// <summary>
    /// One callback request sent to an agent's connection: the id its reply comes back under, the
    /// owner whose requests are cancelled together, the connection and the kind of callback.
    /// </summary>
    internal class CallbackRequestHandlerInfo
    {
        public CallbackRequestHandlerInfo(string requestId, Guid ownerId, string connectionId, CallbackType callbackType)
        {
            RequestId = requestId;
            OwnerId = ownerId;
            ConnectionId = connectionId;
            CallbackType = callbackType;
        }

        public string RequestId { get; }

        public Guid OwnerId { get; }

        public string ConnectionId { get; }

        public CallbackType CallbackType { get; }
    }
}
