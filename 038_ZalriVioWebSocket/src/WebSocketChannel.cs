namespace ZalriVio.WebSocket
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Base of a web-socket channel: it keeps the channel's address, id, query string, proxy and
    /// connection state, and raises the channel's events when the transport below reports them.
    /// ConnectionTask completes with the channel once it connects, or fails when the connection
    /// faults. The transport (Socket.IO and the like) is written in the derived class.
    /// </summary>
    public abstract class WebSocketChannel : IWebSocketChannel
    {
        protected readonly IMessageCreator<string> messageCreator;
        private readonly Dictionary<string, string> _queryString = new Dictionary<string, string>();
        private volatile bool _isConnected;

        protected WebSocketChannel(string url, string id, IMessageCreator<string> messageCreator)
        {
            Url = url;
            ChannelId = id;
            this.messageCreator = messageCreator;
            ConnectionTask = new TaskCompletionSource<IWebSocketChannel>();
        }

        public event EventHandler OnConnect;
        public event EventHandler<dynamic> OnConnectFault;
        public event EventHandler<ChannelError> OnError;
        public event EventHandler<dynamic> OnTimeout;
        public event EventHandler<ReasonEventArgs> OnDisconnect;
        public event EventHandler<dynamic> OnReconnect;

        public Dictionary<string, string> QueryString
        {
            get { return _queryString; }
        }

        public string Url { get; private set; }

        public string ChannelId { get; private set; }

        public bool IsConnected
        {
            get { return _isConnected; }
        }

        public TaskCompletionSource<IWebSocketChannel> ConnectionTask { get; set; }

        public WebProxy Proxy { get; set; }

        public AuthenticationSchemes ProxyAuthenticationSchema { get; set; }

        public string OrgId { get; set; }

        /// <summary>
        /// False when the channel is connected already, so the transport opens only once; a new
        /// ConnectionTask is made when the last one has ended.
        /// </summary>
        public virtual bool Connect()
        {
            if (_isConnected)
                return false;
            if (ConnectionTask == null || ConnectionTask.Task.IsCompleted)
                ConnectionTask = new TaskCompletionSource<IWebSocketChannel>();
            return true;
        }

        public virtual bool Disconnect()
        {
            bool wasConnected = _isConnected;
            _isConnected = false;
            return wasConnected;
        }

        public virtual void Dispose()
        {
            ConnectionTask?.TrySetCanceled();
        }

        public abstract void On(string eventString, Action<dynamic> action, bool ignoreThrottle = false);

        public abstract void On(string eventString, Func<dynamic, dynamic> action, bool ignoreThrottle = false);

        public abstract void On(string eventString, Func<dynamic, CancellationToken, Task<dynamic>> action, bool ignoreThrottle = false);

        public abstract void Send(params object[] args);

        public abstract void Emit(string eventstr, params object[] args);

        public abstract void SetToken(string token);

        protected void FireOnConnect()
        {
            _isConnected = true;
            ConnectionTask?.TrySetResult(this);
            OnConnect?.Invoke(this, EventArgs.Empty);
        }

        protected void FireOnDisconnect(object reason)
        {
            _isConnected = false;
            OnDisconnect?.Invoke(this, new ReasonEventArgs { Reason = reason });
        }

        protected void FireOnTimeput(object reason)
        {
            OnTimeout?.Invoke(this, reason);
        }

        protected void FireOnReconnect(object reason)
        {
            _isConnected = true;
            OnReconnect?.Invoke(this, reason);
        }

        protected void FireOnError(ChannelError error)
        {
            OnError?.Invoke(this, error);
        }

        /// <summary>
        /// A failed connection attempt: the waiters of ConnectionTask get the fault.
        /// </summary>
        protected void FireOnFault(object reason)
        {
            ConnectionTask?.TrySetException(new WebSocketException(null, string.Format("Connection to {0} failed: {1}", Url, reason)));
            OnConnectFault?.Invoke(this, reason);
        }
    }
}
