/*
 * Opens, disconnects and disposes web-socket channels for callers, building each new channel as a
 * QMO from the factory that the constructor stored.
 */
using ZalriVio.ClusterMonitor.Shared;
using ZalriVio.WebSocket;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriVio.Core.Auxiliary
{
    internal partial class CMO
    {
        public void SetProxy(IWebSocketChannel channel, WebProxy proxy, string token)
        {
        }

        public void SetProxy(WebProxy proxy, string token)
        {
        }

        /// <summary>
        /// Only calls Disconnect on the given channel; the channel is not disposed here, which is
        /// left to ExtendedDispose.
        /// </summary>
        public void Unsubscribe(string key, IWebSocketChannel channel)
        {
            channel.Disconnect();
        }

        public void ExtendedDispose(string key, IWebSocketChannel channel)
        {
            channel.Dispose();
        }

        public Task<IWebSocketChannel> CreateWebSocketClient(string url, string alias, string token, bool flag, CancellationToken cancellationToken, int interval, string extra = null, bool check = false)
        {
            IWebSocketChannel channel = new QMO(_serviceFactory);
            // Connect is called before the task is made, so the returned task is already complete
            // and carries a channel that has been told to connect.
            channel.Connect();

            return Task.FromResult(channel);
        }
    }
}
