// Stands in for the socket.io client fork's Socket, IAck and AcksListener: one socket.io connection
// (socket.io packets over Engine.IO protocol 3 on a ClientWebSocket, which takes the proxy and the
// headers) with the handshake, ping/pong, events, acknowledgements, reconnection and SetOptions.
// Binary packets are not read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quobject.EngineIoClientDotNet.Client;
using Quobject.EngineIoClientDotNet.ComponentEmitter;

namespace Quobject.SocketIoClientDotNet.Client
{
    public interface IAck
    {
        void Call(params object[] args);
    }

    /// <summary>
    /// A listener of an event that the server may want answered: it is given the event's first argument
    /// and the IAck to answer through (null when the server asked no answer).
    /// </summary>
    public class AcksListener : IListener
    {
        private readonly Action<object, object> _fn;

        public AcksListener(Action<object, object> fn)
        {
            _fn = fn;
        }

        public void Call(params object[] args)
        {
            var ack = args.Length > 0 ? args[args.Length - 1] as IAck : null;
            int count = ack == null ? args.Length : args.Length - 1;
            _fn(count > 0 ? args[0] : null, ack);
        }
    }

    public class Socket : Emitter
    {
        public const string EVENT_CONNECT = "connect";
        public const string EVENT_DISCONNECT = "disconnect";
        public const string EVENT_ERROR = "error";
        public const string EVENT_CONNECT_ERROR = "connect_error";
        public const string EVENT_CONNECT_TIMEOUT = "connect_timeout";
        public const string EVENT_MESSAGE = "message";
        public const string EVENT_RECONNECT = "reconnect";
        /// <summary>Raised for an incoming event that has no listener of its own, with that event's arguments.</summary>
        public const string EVENT_INVALID = "invalid";

        private const int c_TIMEOUT = 20000, c_DELAY = 1000, c_DELAY_MAX = 5000;
        private const string c_SERVER_DISCONNECT = "io server disconnect", c_TRANSPORT_CLOSE = "transport close";
        private readonly Uri _uri;
        private readonly string _nsp;
        private readonly object _sync = new object();
        private readonly List<string> _buffer = new List<string>();
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        private CancellationTokenSource _life;
        private ClientWebSocket _ws;
        private bool _connected;
        private bool _certificatesIgnored;
        private int _attempts;
        private long _lastPong;

        internal Socket(Uri uri, IO.Options options)
        {
            _uri = uri;
            _nsp = uri.AbsolutePath.Length > 1 ? uri.AbsolutePath.TrimEnd('/') : "/";
            Options = options;
        }

        internal IO.Options Options { get; private set; }

        /// <summary>The options that the next connection or reconnection opens with (headers, query, proxy).</summary>
        public void SetOptions(IO.Options options)
        {
            Options = options;
        }

        /// <summary>Starts connecting; the socket reconnects after a lost connection while Options.Reconnection is set.</summary>
        public Socket Open()
        {
            CancellationToken life;
            lock (_sync)
            {
                if (_life != null) return this;
                _life = new CancellationTokenSource();
                life = _life.Token;
            }
            Task.Run(() => RunAsync(life));
            return this;
        }

        /// <summary>Tells the server the socket leaves, closes the connection and stops reconnecting.</summary>
        public Socket Close()
        {
            CancellationTokenSource life;
            ClientWebSocket ws;
            lock (_sync)
            {
                life = _life;
                _life = null;
                ws = _connected ? _ws : null;
            }
            if (life == null) return this;
            if (ws != null) SendAsync(ws, Encode('1', null, null)).Wait(1000);
            life.Cancel();
            return this;
        }

        /// <summary>Sends the event and its arguments to the server; until the socket connects they wait in a buffer.</summary>
        public override Emitter Emit(string eventString, params object[] args)
        {
            var data = new JArray(eventString);
            foreach (var arg in args) data.Add(ToToken(arg));
            var packet = Encode('2', null, data);
            ClientWebSocket ws;
            lock (_sync)
            {
                if (!_connected)
                {
                    _buffer.Add(packet);
                    return this;
                }
                ws = _ws;
            }
            _ = SendAsync(ws, packet);
            return this;
        }

        public Socket Send(params object[] args)
        {
            Emit(EVENT_MESSAGE, args);
            return this;
        }

        private async Task RunAsync(CancellationToken life)
        {
            while (!life.IsCancellationRequested)
            {
                var options = Options;
                string reason = c_TRANSPORT_CLOSE;
                bool opened = false;
                using (var ws = new ClientWebSocket())
                {
                    try
                    {
                        Configure(ws, options);
                        if (await ConnectAsync(ws, options, life))
                        {
                            opened = true;
                            _ws = ws;
                            reason = await ReceiveAsync(ws, life);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A cancelled read is the socket's own: Close, or a ping timeout reported already.
                        if (!life.IsCancellationRequested && !(ex is OperationCanceledException)) Fail(opened ? EVENT_ERROR : EVENT_CONNECT_ERROR, ex);
                    }
                }
                bool wasConnected;
                lock (_sync)
                {
                    wasConnected = _connected;
                    _connected = false;
                }
                if (wasConnected) base.Emit(EVENT_DISCONNECT, life.IsCancellationRequested ? "io client disconnect" : reason);
                if (reason == c_SERVER_DISCONNECT || !options.Reconnection) break;
                _attempts++;
                try { await Task.Delay(Math.Min(c_DELAY * _attempts, c_DELAY_MAX), life); }
                catch (OperationCanceledException) { }
            }
            lock (_sync)
                if (_life != null && _life.Token == life) _life = null;
        }

        private void Configure(ClientWebSocket ws, IO.Options options)
        {
            if (options.ExtraHeaders != null)
                foreach (var header in options.ExtraHeaders) ws.Options.SetRequestHeader(header.Key, header.Value);
            var proxy = options.Proxy;
            if (proxy != null)
            {
                // The proxy's credentials are offered for the named scheme only.
                var scheme = options.ProxyAuthenticationScheme;
                var proxyUri = proxy.GetProxy(_uri);
                var credential = proxy.Credentials?.GetCredential(proxyUri, scheme.ToString());
                if (scheme != AuthenticationSchemes.None && scheme != AuthenticationSchemes.Anonymous && (scheme & (scheme - 1)) == 0 && credential != null)
                    proxy.Credentials = new CredentialCache { { proxyUri, scheme.ToString(), credential } };
                ws.Options.Proxy = proxy;
            }
            if (options.IgnoreServerCertificateValidation && !_certificatesIgnored)
            {
                _certificatesIgnored = true;
                var previous = ServicePointManager.ServerCertificateValidationCallback;
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                    errors == SslPolicyErrors.None || (sender as WebRequest)?.RequestUri.Host == _uri.Host
                    || (previous?.Invoke(sender, certificate, chain, errors) ?? false);
            }
        }

        private Uri EngineUri(IO.Options options)
        {
            var query = new StringBuilder("EIO=3&transport=websocket");
            if (options.Query != null)
                foreach (var pair in options.Query)
                    query.Append('&').Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value ?? ""));
            if (_uri.Query.Length > 1) query.Append('&').Append(_uri.Query.Substring(1));
            var path = string.IsNullOrEmpty(options.Path) ? "/socket.io" : options.Path;
            bool secure = _uri.Scheme == Uri.UriSchemeHttps || _uri.Scheme == "wss";
            return new UriBuilder(_uri) { Scheme = secure ? "wss" : "ws", Path = path.TrimEnd('/') + "/", Query = query.ToString() }.Uri;
        }

        /// <summary>False when the server did not answer within the timeout (connect_timeout is raised).</summary>
        private async Task<bool> ConnectAsync(ClientWebSocket ws, IO.Options options, CancellationToken life)
        {
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(life))
            {
                timeout.CancelAfter(c_TIMEOUT);
                try
                {
                    await ws.ConnectAsync(EngineUri(options), timeout.Token);
                    return true;
                }
                catch (Exception) when (timeout.IsCancellationRequested && !life.IsCancellationRequested)
                {
                    base.Emit(EVENT_CONNECT_TIMEOUT, c_TIMEOUT);
                    return false;
                }
            }
        }

        /// <summary>Reads Engine.IO packets until the connection ends; returns why it ended.</summary>
        private async Task<string> ReceiveAsync(ClientWebSocket ws, CancellationToken life)
        {
            var buffer = new byte[8192];
            var message = new MemoryStream();
            while (true)
            {
                var result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), life);
                if (result.MessageType == WebSocketMessageType.Close) return c_TRANSPORT_CLOSE;
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage) continue;
                var text = Encoding.UTF8.GetString(message.ToArray());
                message.SetLength(0);
                if (result.MessageType != WebSocketMessageType.Text || text.Length == 0) continue;
                switch (text[0])
                {
                    case '0': // open: the handshake's ping interval and timeout
                        var handshake = Parse(text.Substring(1));
                        _ = PingAsync(ws, (int)handshake["pingInterval"], (int)handshake["pingTimeout"], life);
                        if (_nsp != "/") _ = SendAsync(ws, Encode('0', null, null));
                        break;
                    case '1':
                        return c_TRANSPORT_CLOSE;
                    case '2':
                        _ = SendAsync(ws, "3" + text.Substring(1));
                        break;
                    case '3':
                        _lastPong = DateTime.UtcNow.Ticks;
                        break;
                    case '4':
                        if (OnPacket(ws, text.Substring(1))) return c_SERVER_DISCONNECT;
                        break;
                }
            }
        }

        /// <summary>Pings every interval; a pong missing after the timeout drops the connection.</summary>
        private async Task PingAsync(ClientWebSocket ws, int interval, int timeout, CancellationToken life)
        {
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    await Task.Delay(interval, life);
                    long sent = DateTime.UtcNow.Ticks;
                    await SendAsync(ws, "2");
                    await Task.Delay(timeout, life);
                    if (_lastPong < sent && ws.State == WebSocketState.Open)
                    {
                        Fail(EVENT_ERROR, new TimeoutException("ping timeout"));
                        ws.Abort();
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>One socket.io packet: type, namespace, ack id, JSON data. True when the server disconnected the socket.</summary>
        private bool OnPacket(ClientWebSocket ws, string p)
        {
            int i = 1;
            string nsp = "/";
            if (i < p.Length && p[i] == '/')
            {
                int end = p.IndexOf(',', i);
                if (end < 0) end = p.Length;
                nsp = p.Substring(i, end - i);
                i = Math.Min(end + 1, p.Length);
            }
            if (nsp != _nsp) return false;
            int start = i;
            while (i < p.Length && char.IsDigit(p[i])) i++;
            long? id = i > start ? long.Parse(p.Substring(start, i - start)) : (long?)null;
            var data = i < p.Length ? Parse(p.Substring(i)) : null;
            switch (p[0])
            {
                case '0':
                    string[] buffered;
                    lock (_sync)
                    {
                        _connected = true;
                        buffered = _buffer.ToArray();
                        _buffer.Clear();
                    }
                    foreach (var packet in buffered) _ = SendAsync(ws, packet);
                    base.Emit(EVENT_CONNECT);
                    if (_attempts > 0) base.Emit(EVENT_RECONNECT, _attempts);
                    _attempts = 0;
                    break;
                case '1':
                    return true;
                case '2':
                    // The arguments stay in the packet's array, so each one's Previous is the event name.
                    var eventString = (string)data[0];
                    var args = data.Skip(1).Cast<object>().ToList();
                    if (id != null) args.Add(new Ack(this, ws, id.Value));
                    if (!HasListeners(eventString)) eventString = EVENT_INVALID;
                    base.Emit(eventString, args.ToArray());
                    break;
                case '4':
                    Fail(EVENT_ERROR, data);
                    break;
            }
            return false;
        }

        private class Ack : IAck
        {
            private readonly Socket _socket;
            private readonly ClientWebSocket _ws;
            private readonly long _id;

            public Ack(Socket socket, ClientWebSocket ws, long id)
            {
                _socket = socket;
                _ws = ws;
                _id = id;
            }

            /// <summary>Answers on the connection the event came in on; a lost connection loses the answer.</summary>
            public void Call(params object[] args)
            {
                var data = new JArray();
                foreach (var arg in args) data.Add(ToToken(arg));
                _ = _socket.SendAsync(_ws, _socket.Encode('3', _id, data));
            }
        }

        private string Encode(char type, long? id, JArray data)
        {
            var packet = new StringBuilder("4").Append(type);
            if (_nsp != "/") packet.Append(_nsp).Append(id != null || data != null ? "," : "");
            if (id != null) packet.Append(id.Value);
            if (data != null) packet.Append(data.ToString(Formatting.None));
            return packet.ToString();
        }

        private async Task SendAsync(ClientWebSocket ws, string packet)
        {
            await _sendLock.WaitAsync();
            try
            {
                await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(packet)), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception ex)
            {
                if (ws.State == WebSocketState.Open) Fail(EVENT_ERROR, ex);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        /// <summary>Reports the error to Options.ReportError and to the event's listeners (transport errors as EngineIOException).</summary>
        private void Fail(string eventString, object error)
        {
            var ex = error as Exception;
            var text = ex?.Message ?? Convert.ToString(error);
            Options.ReportError?.Invoke(eventString, text, new[] { Tuple.Create<string, object>("url", _uri.ToString()), Tuple.Create<string, object>("Level", "Error") });
            base.Emit(eventString, ex == null ? error : new EngineIOException(text, ex));
        }

        private static JToken ToToken(object arg)
        {
            return arg == null ? JValue.CreateNull() : JToken.FromObject(arg);
        }

        private static JToken Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return JToken.Load(reader);
        }
    }
}
