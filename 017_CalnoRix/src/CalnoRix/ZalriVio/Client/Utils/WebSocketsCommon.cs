/*
 * Handles WebSocket channels built from an injected IServiceFactory. AcceptConnectionAsync creates
 * a WebSocket4NetChannel from that factory, connects it and returns an already completed task.
 * CloseConnection disconnects a channel, while CloseProxy disposes it; its cast throws
 * InvalidCastException if the channel is not IDisposable.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.WebSocket;
using log4net;
using License.WS.Shared;
using CalnoRix.ZalriVio.Client.Common.API;
using CalnoRix.ZalriVio.Client.Common.Logging;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.DS;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Utils
{
    internal class WebSocketsCommon
    {
        public WebSocketsCommon(IServiceFactory serviceFactory)
        {
            _ServiceFactory = serviceFactory;
        }

        public void CreateProxy(IWebSocketChannel channel, WebProxy proxy, string proxyUrl)
        {
        }

        public void CreateProxy(WebProxy proxy, string proxyUrl)
        {
        }

        public void CloseConnection(string remoteUrl, IWebSocketChannel channel)
        {
            channel.Disconnect();
        }

        public void CloseProxy(string remoteUrl, IWebSocketChannel channel)
        {
            ((IDisposable)channel).Dispose();
        }

        public Task<IWebSocketChannel> AcceptConnectionAsync(string remoteUrl, string endpoint, string sessionUrl, bool forceReconnection, CancellationToken cancellationToken, int timeoutMilliseconds, string correlationId = null, bool isDistributed = false)
        {
            IWebSocketChannel channel = new WebSocket4NetChannel(_ServiceFactory);
            // Connect runs on the calling thread before the task is returned, so a connection
            // failure throws from this call instead of faulting the returned task.
            channel.Connect();
            return Task.FromResult(channel);
        }

        private IServiceFactory _ServiceFactory;
    }
}
