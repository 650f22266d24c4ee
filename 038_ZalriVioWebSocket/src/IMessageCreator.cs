/*
 * Converts raw objects to and from typed messages and builds the per-channel-type identifier,
 * register, unregister and handshake data.
 */
namespace ZalriVio.WebSocket
{
    using System.Collections.Generic;

    public interface IMessageCreator<T>
    {
        IMessage<T> CreateMessage(object from);

        IMessage<T> CreateError(System.Exception ex);

        /// <summary>
        /// Unlike the exception overload, this one returns a string payload whatever T is.
        /// </summary>
        IMessage<string> CreateError(string errMsg, int errCode);

        IMessage<T> GetMessage(object from);

        string GetMessageChannelType(object from);

        object CreateIdentifier(string channelType);

        object CreateRegisterMessage(string channelType);
        
        object CreateUnregisterMessage(string channelType);

        Dictionary<string, string> CreateHandshakeProperties(string channelType);
    }
}
