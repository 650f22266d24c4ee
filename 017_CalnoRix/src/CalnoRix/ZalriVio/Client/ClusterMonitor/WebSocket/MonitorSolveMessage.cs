/*
 * Minimal websocket message envelope holding a status code, a typed payload and a request ID.
 */
using ZalriVio.WebSocket;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.WebSocket
{
    public class MonitorSolveMessage<T> : IMessage<T>
    {
        #region IMessage<T> Members

        public int statusCode { get; set; }
        public T payload { get; set; }
        public string requestId { get; set; }

        #endregion
    }
}
