/*
 * Callbacks for named events, sends, connects, disconnects and errors, each returning an untyped
 * object.
 */
namespace ZalriVio.WebSocket
{
    public interface IMessageHandler
    {
        object On(string eventString, object msg);

        object Emit(string eventString, object msg);

        object Send(string eventString, object msg);

        object OnConnect(string channelType);

        object OnDiconnect(string channelType);

        object OnError(object error);
    }
}
