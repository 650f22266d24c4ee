/*
 * Hands out channels by url, id and type, and handles their disconnect, disposal and proxy
 * settings.
 */
namespace ZalriVio.WebSocket
{
    using System.Collections.Concurrent;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IWebSocketChannelManager
    {
        /// <summary>
        /// createNew and cancelToken are required, while the token and certificate-validation flag
        /// default to null and false.
        /// </summary>
        Task<IWebSocketChannel> GetChannel(string url, string id, string type, bool createNew, CancellationToken cancelToken, int throttle, string token = null, bool ignoreServerCertificateValidation = false);

        void Disconnect(string channelType, IWebSocketChannel channel);

        void Dispose(string channelType, IWebSocketChannel channel);

        void ApplyProxy(IWebSocketChannel channel, WebProxy proxy, string autherizationSchema);

        void ApplyProxy(WebProxy proxy, string autherizationSchema);
    }
}
