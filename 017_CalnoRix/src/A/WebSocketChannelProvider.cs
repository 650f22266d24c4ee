/*
 * Creates WebSocket channels, connects them and returns them as completed tasks, and also
 * disconnects and disposes channels handed back to it. Every channel it builds gets the service
 * factory stored at construction.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.WebSocket;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace A
{
    internal class WebSocketChannelProvider
    {
        /// <summary>
        /// Set once by the constructor and passed to every channel CreateChannelAsync builds.
        /// </summary>
        IServiceFactory serviceFactory;

        public WebSocketChannelProvider(IServiceFactory serviceFactory)
        {
            this.serviceFactory = serviceFactory;
        }

        public void ApplyProxy(IWebSocketChannel channel, WebProxy proxy, string address) { }

        public void ApplyProxy(WebProxy proxy, string address) { }

        public void Disconnect(string key, IWebSocketChannel channel)
        {
            channel.Disconnect();
        }

        /// <summary>
        /// The channel must implement IDisposable, or the cast throws InvalidCastException.
        /// </summary>
        public void Release(string key, IWebSocketChannel channel)
        {
            ((IDisposable)channel).Dispose();
        }

        public Task<IWebSocketChannel> CreateChannelAsync(string address, string user, string secret, bool secure, CancellationToken cancellationToken, int timeout, string origin = null, bool reconnect = false)
        {
            IWebSocketChannel channel = new FQB(this.serviceFactory);
            // Connect runs synchronously before the task exists, so a connect exception reaches
            // the caller directly rather than through the returned task.
            channel.Connect();
            return Task.FromResult(channel);
        }
    }
}
