/*
 * Contract for a single disposable websocket channel. Connect and Disconnect return a bool.
 * Handlers are registered by event name in three shapes: an action, a synchronous function, or a
 * cancellable async function. Lifecycle events report connects, faults, errors, timeouts,
 * disconnects and reconnects. The proxy, auth schema, org id and token can all be set on the
 * channel.
 */
namespace ZalriVio.WebSocket
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IWebSocketChannel : IDisposable
    {
        bool Connect();

        /// <summary>
        /// ignoreThrottle defaults to false on all three On overloads.
        /// </summary>
        void On(string eventString, Action<dynamic> action, bool ignoreThrottle = false);

        bool Disconnect();

        void Send(params object[] args);

        void Emit(string eventstr, params object[] args);

        void On(string eventString, Func<dynamic, dynamic> action, bool ignoreThrottle = false);

        void On(string eventString, Func<dynamic, CancellationToken, Task<dynamic>> action, bool ignoreThrottle = false);

        event EventHandler OnConnect;

        event EventHandler<dynamic> OnConnectFault;

        event EventHandler<ChannelError> OnError;

        event EventHandler<dynamic> OnTimeout;
        event EventHandler<ReasonEventArgs> OnDisconnect;
        event EventHandler<dynamic> OnReconnect;

        Dictionary<string, string> QueryString { get; }

        String Url { get; }

        String ChannelId { get; }

        bool IsConnected { get; }
        TaskCompletionSource<IWebSocketChannel> ConnectionTask { get; set; }

        WebProxy Proxy { get; set; }
        AuthenticationSchemes ProxyAuthenticationSchema { get; set; }

        String OrgId { get; set; }

        void SetToken(string token);
    }
}
