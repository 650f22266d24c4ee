/*
 * Creates, connects, disconnects and disposes local web socket channels, each built from the one
 * service factory given at construction. Connecting finishes before the returned task, which is
 * already completed.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.WebSocket;

namespace paClient.Core
{
    /// <summary>
    /// Provides web socket channels that are served locally through the service factory.
    /// </summary>
    internal class LocalWebSocketChannelProvider
    {
        #region Members

        private IServiceFactory _serviceFactory;
        #endregion

        public LocalWebSocketChannelProvider(IServiceFactory serviceFactory)
        {
            _serviceFactory = serviceFactory;
        }

        public void SetProxy(IWebSocketChannel channel, WebProxy proxy, string url)
        {
        }

        public void SetProxy(WebProxy proxy, string url)
        {
        }

        public void Disconnect(string channelId, IWebSocketChannel channel)
        {
            channel.Disconnect();
        }

        public void Release(string channelId, IWebSocketChannel channel)
        {
            ((IDisposable)channel).Dispose();
        }

        /// <summary>
        /// Only the stored service factory shapes the channel; the URL, token, client id,
        /// certificate, timeout, proxy and cancellation arguments are not read.
        /// </summary>
        public Task<IWebSocketChannel> ConnectAsync(string url, string accessToken, string clientId, bool ignoreCertificateErrors, CancellationToken cancellationToken, int timeout, string proxyAddress = null, bool useProxy = false)
        {
            IWebSocketChannel channel = new LocalWebSocketChannel(_serviceFactory);
            // Connect runs synchronously here, so any failure throws from ConnectAsync itself, not
            // from the returned task.
            channel.Connect();
            return Task.FromResult(channel);
        }
    }
}
