/*
 * Channel manager that hands out local mock channels, each connected as soon as it is created, and
 * forwards disconnect and dispose to the channel.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.WebSocket;

namespace FolderTreeSync
{
    internal class MockWebSocketChannelManager : IWebSocketChannelManager
    {
        private readonly IServiceFactory serviceFactory;

        public MockWebSocketChannelManager(IServiceFactory serviceFactory)
        {
            this.serviceFactory = serviceFactory;
        }

        public void ConfigureProxy(IWebSocketChannel channel, WebProxy proxy, string authenticationSchema)
        {
        }

        public void ConfigureProxy(WebProxy proxy, string authenticationSchema)
        {
        }

        public void DisconnectChannel(string channelId, IWebSocketChannel channel)
        {
            channel.Disconnect();
        }

        /// <summary>
        /// The cast throws InvalidCastException for a channel that does not implement IDisposable;
        /// MockWebSocketChannel does.
        /// </summary>
        public void DisposeChannel(string channelId, IWebSocketChannel channel)
        {
            ((IDisposable)channel).Dispose();
        }

        /// <summary>
        /// The url, hub, token, proxy, cancellation and timeout arguments are ignored; the task is
        /// already completed and its channel already connected.
        /// </summary>
        public Task<IWebSocketChannel> CreateChannelAsync(string url, string hubName, string accessToken, bool useProxy, CancellationToken cancellationToken, int timeout, string orgId = null, bool autoReconnect = false)
        {
            var channel = new MockWebSocketChannel(serviceFactory);
            channel.Connect();
            return Task.FromResult<IWebSocketChannel>(channel);
        }
    }
}
