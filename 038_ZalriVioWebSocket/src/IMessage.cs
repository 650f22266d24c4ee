/*
 * Generic message shape with a request id, a status code and a typed payload.
 */
namespace ZalriVio.WebSocket
{
    public interface IMessage<T>
    {
        string requestId { get; set; }
        int statusCode { get; set; }
        T payload { get; set; }
    }
}
