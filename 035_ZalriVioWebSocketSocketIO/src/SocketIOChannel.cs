/*
 * Wraps a Socket.IO client socket as a WebSocketChannel. The constructor builds the client
 * options, creates the socket and forwards its connection lifecycle events to the base class's
 * Fire methods. Each handler registered through an On overload runs on a thread-pool task tied to
 * one shared cancellation token. Acknowledged handlers pass through PrepareRequest, the user
 * action, an ack reply, HandleRequestError on failure, and CompleteRequest at the end. The shared
 * counter _inQ, changed with Interlocked, counts in-flight throttled requests and rejects any
 * request beyond _maxQ. Disconnect cancels the token, closes the socket and removes its listeners,
 * and Dispose goes through Disconnect.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quobject.EngineIoClientDotNet.ComponentEmitter;
using Quobject.SocketIoClientDotNet.Client;

namespace ZalriVio.WebSocket.SocketIO
{
    public class SocketIOChannel : WebSocketChannel
    {
        private Socket _socket;
        /// <summary>
        /// Created once in the constructor and cancelled only by Disconnect, so a disconnected
        /// channel cannot be reconnected to run handlers again.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Passed to every Task.Run and checked before each action runs, so work queued after
        /// Disconnect is skipped rather than executed.
        /// </summary>
        private CancellationToken _ct;
        /// <summary>
        /// Error code sent in the error ack when a request pushes the in-flight count past _maxQ.
        /// </summary>
        private const int c_QUERY_RATE_LIMIT = 415; //UnsupportedMediaType         
        /// <summary>
        /// Error code sent when the inbound message's preceding sibling token names a different
        /// event than the one the handler was registered for.
        /// </summary>
        private const int c_INVALID_REQUEST_ERROR_CODE = 404; //NotFound
        /// <summary>
        /// Key of the JSON object inside the payload where AddHeaderToEmbeddedPayload writes header
        /// entries.
        /// </summary>
        private const string c_HEADERS = "headers";
        /// <summary>
        /// Optional callback taking an event name, a message and key/value details; it is invoked
        /// here with "QueryStarted" and "QueryCallback" and is also handed to the client as
        /// ReportError.
        /// </summary>
        private Action<string, string, IEnumerable<Tuple<string, object>>> _reporter;
        /// <summary>
        /// Count of throttled requests between their Interlocked increment and decrement, shared by
        /// every handler on this channel.
        /// </summary>
        private int _inQ;
        /// <summary>
        /// Overwritten by the constructor's throttle argument. Example: with throttle 2 and two
        /// requests running, a third increments the count to 3, which is greater than 2, so it is
        /// rejected; its decrement still runs afterwards.
        /// </summary>
        private int _maxQ = 100;
        /// <summary>
        /// Kept after construction so SetToken can replace the headers and pass the options to the
        /// socket again.
        /// </summary>
        private IO.Options _options;
        private string _path;

        private ILog _logger = LogManager.GetLogger("ZalriVio.WebSocket.SocketIO.SocketIOChannel");

        /// <summary>
        /// Empty until the constructor assigns Socket.EVENT_INVALID; being readonly, it cannot
        /// change after that.
        /// </summary>
        public readonly string InvalidAPIEventName = String.Empty;

        /// <summary>
        /// The throttle becomes _maxQ. A non-empty token is sent as the Authorization header. The
        /// socket is created here but not opened; Connect opens it.
        /// </summary>
        public SocketIOChannel(string url, string id, IMessageCreator<string> messageCreator, AuthenticationSchemes proxyAuthenticationSchema, int throttle, WebProxy proxy = null, string token = null, Action<string, string, IEnumerable<Tuple<string, object>>> reporter = null, bool ignoreServerCertificateValidation = false) : base(url, id, messageCreator)
        {
            _maxQ                   = throttle;
            _cancellationTokenSource = new CancellationTokenSource();
            _ct                      = _cancellationTokenSource.Token;
            Proxy                    = proxy;
            ProxyAuthenticationSchema= proxyAuthenticationSchema;
            _reporter                = reporter;
            _inQ                = 0;
            // AutoConnect is false, so nothing connects until Connect calls Open. ForceNew gives
            // this socket its own connection manager rather than a shared one.
            _options              = new IO.Options()
            {

                Reconnection = true,
                AutoConnect  = false, 
                Query        = QueryString,
                ForceNew     = true,
                Path         = Path, 
                Proxy                = Proxy,
                IgnoreServerCertificateValidation = ignoreServerCertificateValidation,
                ProxyAuthenticationScheme= ProxyAuthenticationSchema,
                ReportError          = reporter
            };

            if (!String.IsNullOrEmpty(token))
            {
                _options.ExtraHeaders = new Dictionary<string, string> { { "Authorization", token } };
            }

            InvalidAPIEventName = Socket.EVENT_INVALID;
            _socket = IO.Socket(url, _options);

            // Each lifecycle event goes to a private handler that only forwards it to the base
            // class.
            _socket
                .On(Socket.EVENT_CONNECT, OnInnerConnect)
                .On(Socket.EVENT_DISCONNECT, OnInnerDisconnect)
                .On(Socket.EVENT_ERROR, OnInnerError)
                .On(Socket.EVENT_CONNECT_ERROR, OnInnerFault)
                .On(Socket.EVENT_CONNECT_TIMEOUT, OnInnerTimeout)
                .On(Socket.EVENT_MESSAGE,OnInnerMessage)
                .On(Socket.EVENT_RECONNECT, OnInnerReconnect)
            ;
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        /// <summary>
        /// Exceptions from message creation are logged and not rethrown, so a bad message does not
        /// propagate into the client's event dispatch.
        /// </summary>
        private void OnInnerMessage(object inboundMessage)
        {
            try
            {
                string msg = messageCreator.GetMessage(inboundMessage).payload;
                messageCreator.CreateMessage(msg);
            }catch (Exception ex)
            {
                _logger.Error(String.Format("Failed to run handler on message {0}",inboundMessage),ex);

            }
        }
        /// <summary>
        /// Per-request state created inside each acknowledged handler task and passed through
        /// PrepareRequest, the action, HandleRequestError and CompleteRequest. RequestId reads
        /// through Data, so it is null until PrepareRequest sets Data.
        /// </summary>
        private class SocketAckPayLoad
        {
         private DateTime _requestTime;
         private IMessage<string> _inboundMessage;
         private string _embeddedPayload;
         /// <summary>
         /// Started only after a request passes the event and throttle checks, so a rejected
         /// request reports 0 ms in CompleteRequest.
         /// </summary>
         private readonly Stopwatch _watch = new Stopwatch();

            public Stopwatch Stopwatch
            { 
                get { return _watch; }
            }
            public DateTime RequestTime
            {
                get { return _requestTime; }
                set { _requestTime = value; }
            }
            public string RequestId
            {
                get { return Data?.requestId;}
            }
            public IMessage<string> Data
            {
                get {return _inboundMessage; }
                set { _inboundMessage = value; }
            }
            /// <summary>
            /// Payload with headers merged in by PrepareRequest; handlers receive this value and
            /// fall back to Data.payload only when it is null.
            /// </summary>
            public string EmbeddedPayload
            {
                get { return _embeddedPayload; }
                set { _embeddedPayload = value; }
            }

        }
        /// <summary>
        /// A shape check only: after trimming, the first and last characters must form a brace or
        /// bracket pair. Text such as "{x}" passes here and then fails in JObject.Parse. Callers
        /// pass only non-empty strings.
        /// </summary>
        private static bool IsJson(string item)
        {
            item = item.Trim();

            if ((item.StartsWith("{") && item.EndsWith("}")) //For object
                || (item.StartsWith("[") && item.EndsWith("]"))) //For array
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Merges headers into a JSON object payload. Example: {"q":1} with header requestId=abc
        /// returns {"q":1,"headers":{"requestId":"abc"}}, formatted by JObject.ToString. An empty
        /// payload yields an object holding only the headers. Non-JSON text comes back unchanged. A
        /// JSON array passes IsJson but makes JObject.Parse throw JsonReaderException, so it is
        /// logged and returned unchanged.
        /// </summary>
        private string AddHeaderToEmbeddedPayload(Tuple<string, string>[] headers, string payload)
        {
            if (headers == null) return payload;
            try
            {
                JObject obj = new JObject();
                //test if payload
                if (!string.IsNullOrEmpty(payload))
                {
                    if (!IsJson(payload))
                        return payload;
                    obj = JObject.Parse(payload);
                }
          
                // An existing headers object is kept; entries with the same key are overwritten
                // and the others stay.
                if (!obj.ContainsKey(c_HEADERS))
                {
                    obj.Add(c_HEADERS, new JObject());
                }
                _logger.Debug($"Trying to add new headers to {payload}.");
                foreach (Tuple<string, string> header in headers)
                {
                    // If "headers" already holds a non-object value, this assignment throws, and
                    // the general catch returns the original payload.
                    obj[c_HEADERS][header.Item1] = header.Item2;
                }

                return obj.ToString();
            }
            catch (JsonReaderException ex)
            {
             _logger.Error($"Request {payload} couldnt be parsed. ", ex);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            return payload;
        }

        /// <summary>
        /// The AcksListener supplies the inbound message and an ack object. The work moves onto
        /// Task.Run so the socket's event thread is not held while the action runs. A successful
        /// reply carries the response JSON and a "RequestTime|OrgId" string.
        /// </summary>
        public override void On(string eventString, Func<object,object> action, bool ignoreThrottle=false)
        {
            _socket.On(eventString, new AcksListener((inboundMessage, outboundMessage) =>
            {
                Task.Run(() =>
                {
                    SocketAckPayLoad payload = new SocketAckPayLoad();
                    try
                    {
                        PrepareRequest(eventString, inboundMessage, ignoreThrottle, payload);
                        _ct.ThrowIfCancellationRequested();

                        // Prefers the header-enriched payload; Data.payload is used only when
                        // EmbeddedPayload is null.
                        var response = action(payload.EmbeddedPayload ?? payload.Data.payload);
                        var ack = ToJSON(response, payload.RequestId);
                        _logger.Debug(ack);
                        ((IAck)outboundMessage).Call(ack, $"{payload.RequestTime}|{OrgId ?? string.Empty}");
                    }
                    catch (Exception ex)
                    {
                        HandleRequestError(inboundMessage, outboundMessage, payload, ex);
                    }
                    finally
                    {
                        CompleteRequest(payload, ignoreThrottle);
                    }

                }, _ct);
            }));
        }
        /// <summary>
        /// Same flow as the synchronous overload, except the channel's token is passed to the
        /// action so long-running work can observe Disconnect.
        /// </summary>
        public override void On(string eventString, Func<object,CancellationToken, Task<object>> action, bool ignoreThrottle=false)
        {
            _socket.On(eventString, new AcksListener((inboundMessage, outboundMessage) =>
            {
                Task.Run(async () =>
                {
                    SocketAckPayLoad payload = new SocketAckPayLoad();
                    try
                    {
                        PrepareRequest(eventString, inboundMessage, ignoreThrottle, payload);
                        _ct.ThrowIfCancellationRequested();

                        var response = await action(payload.EmbeddedPayload ?? payload.Data.payload, _ct);
                        var ack = ToJSON(response, payload.RequestId);
                        _logger.Debug(ack);
                        ((IAck)outboundMessage).Call(ack, $"{payload.RequestTime}|{OrgId ?? string.Empty}");
                    }
                    catch (Exception ex)
                    {
                        HandleRequestError(inboundMessage, outboundMessage, payload, ex);
                    }
                    finally
                    {
                        CompleteRequest(payload, ignoreThrottle);
                    }

                }, _ct);
            }));
        }

        /// <summary>
        /// Increments the counter before any check, so every path that reaches CompleteRequest
        /// decrements it exactly once. Throws WebSocketException on an event-name mismatch or on
        /// overload, and the caller turns it into an error ack.
        /// </summary>
        private void PrepareRequest(string eventString, object inboundMessage, bool ignoreThrottle, SocketAckPayLoad payload)
        {
            // With ignoreThrottle set, inQ stays 0, which can never exceed _maxQ, and the shared
            // counter is left untouched.
            var inQ = ignoreThrottle ? 0 : Interlocked.Increment(ref _inQ);
            payload.Data = messageCreator.GetMessage(inboundMessage);
            JObject messageObj = inboundMessage as JObject;
            if (messageObj != null)
            {
                // For a JObject, Previous is the sibling token before it in its parent, so this
                // check only applies when the payload sits in a container next to a token naming
                // the event. A mismatch is rejected with 404.
                string prev = messageObj.Previous?.ToString();
                if (!string.IsNullOrEmpty(prev))
                {
                    if (!prev.Equals(eventString))
                    {
                        throw new WebSocketException(null, $"Received unknown API '{prev}'", c_INVALID_REQUEST_ERROR_CODE);
                    }

                }
            }

            // The event-name check runs before this one, but both rejections still leave the
            // increment in place for CompleteRequest to undo.
            if (!ignoreThrottle && inQ > _maxQ)
            {
                string error = $"Failed to run the request, query queue reached the maximum {_maxQ}";
                _logger.Debug($"Channel is too busy. {eventString} id= {payload.RequestId} wont be executed (Tasks in Q= {_inQ}). ");
                _reporter?.Invoke("QueryStarted", error, new Tuple<string, object>[] { Tuple.Create<string, object>("requestId", (object)payload.RequestId), Tuple.Create<string, object>("Level", "Error"), Tuple.Create<string, object>("in_pipe", _inQ) });
                throw new WebSocketException(null, error, c_QUERY_RATE_LIMIT);
            }
            // Timing and the request timestamp start only for requests that will actually run.
            payload.RequestTime = DateTime.UtcNow;
            payload.Stopwatch.Start();
            var debug = $"On {eventString} callback invoked, id= {payload.RequestId}.";
            _reporter?.Invoke("QueryStarted", "", new Tuple<string, object>[] { Tuple.Create<string, object>("requestId", payload.RequestId), Tuple.Create<string, object>("queryType", eventString), Tuple.Create<string, object>("queryJson", payload.Data.payload), Tuple.Create<string, object>("Level", "Info"), Tuple.Create<string, object>("in_pipe", _inQ) });
            _logger.Debug(debug);

            // The only header added is the request id taken from the parsed message, so the
            // handler sees it inside "headers".
            var headers = new Tuple<string, string>[]
            {
                new Tuple<string, string>("requestId", payload.RequestId)

            };
            payload.EmbeddedPayload = AddHeaderToEmbeddedPayload(headers, payload.Data.payload);
        }

        /// <summary>
        /// Cancellations send no reply. A WebSocketException becomes an error carrying its message
        /// and code; any other exception goes to CreateError(ex). A failure while building or
        /// sending the error is logged and reported, not rethrown, so CompleteRequest in the
        /// caller's finally block still runs.
        /// </summary>
        private void HandleRequestError(object inboundMessage, object outboundMessage, SocketAckPayLoad payload, Exception ex)
        {
            _logger.Info(String.Format(" RequestId={0} Failed to run handler on message {1}", payload.RequestId ,inboundMessage),ex);
            if (ex is OperationCanceledException)
            {
                _logger.Debug($"Cancellation was requested. Aborting the task.. {ex}");
                return;
            }
            try
            {
                // Checked separately because a handler can fail with another exception while
                // Disconnect is cancelling the token.
                if (_ct.IsCancellationRequested)
                {
                    _logger.Debug($"Cancellation was requested. Aborting the task.");
                    return;
                }
                var error = messageCreator.CreateError(ex);
                var channelEx = ex as WebSocketException;
                if (channelEx != null)
                {
                    error = messageCreator.CreateError(channelEx.Message,channelEx.ErrorCode);
                }
                error.requestId = payload.RequestId;
                ((IAck)outboundMessage).Call(JToken.FromObject(error));
            }
            catch (Exception outboundEx)
            {
                string reportError = "Failed to create error message for requestId "+ payload.RequestId + ". ";
                _logger.Error(reportError, outboundEx);
                _reporter?.Invoke("QueryCallback", reportError, new Tuple<string, object>[] { Tuple.Create<string, object>("requestId", (object)payload.RequestId), Tuple.Create<string, object>("Level", "Error")});
            }
        }

        /// <summary>
        /// Decrements only when PrepareRequest incremented, matching the ignoreThrottle choice
        /// passed to both.
        /// </summary>
        private void CompleteRequest(SocketAckPayLoad payload, bool ignoreThrottle)
        {
            if (!ignoreThrottle)
            {
                var reqsCounter = Interlocked.Decrement(ref _inQ);
            }

            var elapsedTime = payload.Stopwatch.ElapsedMilliseconds;
            _logger.Debug($"Execution reqId={payload.RequestId} has completed after {elapsedTime} ms. (Tasks in Q= {_inQ})");
        }

        /// <summary>
        /// Fire-and-forget overload with no ack, so a throttle rejection or handler failure is only
        /// logged. The counter is incremented before the check and decremented in finally,
        /// including when the request is rejected.
        /// </summary>
        public override void On(string eventString, Action<object> action, bool ignoreThrottle=false)
        {
            _socket.On(eventString, (inboundMessage) =>
            {

                Task task = Task.Run(() =>
                {
                    try
                    {
                        string request = null;
                        if (!ignoreThrottle)
                        {
                            var reqCounter = Interlocked.Increment(ref _inQ);
                            
                            if (reqCounter > _maxQ)
                            {
                                string error = $"Channel is too busy. {eventString} wont be executed.";
                                throw new WebSocketException(null, error, c_QUERY_RATE_LIMIT);
                            }
                        }
                        var messageObj = messageCreator.GetMessage(inboundMessage);
                        request = messageObj.payload;
                        action(request);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(String.Format(" Failed to run handler on message {0}", inboundMessage), ex);
                    }
                    finally
                    {
                        if (!ignoreThrottle)
                        {
                            var reqCounter = Interlocked.Decrement(ref _inQ);
                        }

                    }

                }, _ct);
            });
        }

        public bool Close()
        {
            _socket?.Close();
            return true;
        }

        /// <summary>
        /// Order matters: cancelling first makes queued tasks skip and running handlers drop their
        /// error acks; then the socket is closed, all its listeners are removed with Off, and the
        /// base disconnects. Always returns true.
        /// </summary>
        public override bool Disconnect()
        {

            if (_cancellationTokenSource != null) _cancellationTokenSource.Cancel();
            var isClosed = Close();
            _socket.Off();
            var isDisconnected = base.Disconnect();
            return true;
        }
 
        /// <summary>
        /// Opens the socket only when base.Connect returns true; the return value is true either
        /// way.
        /// </summary>
        public override bool Connect()
        {
            if (base.Connect())
            {
                _socket = _socket.Open();
            }
            return true;
        }
        public override void Dispose()
        {
            var isDisconnected = Disconnect();
            base.Dispose();
        }

        /// <summary>
        /// Wraps the argument array through ToJSON with a null request id and sends it as a plain
        /// Socket.IO message.
        /// </summary>
        public override void Send(params object[] args)
        {

            object msg = ToJSON(args,null);
            _socket.Send(msg);
        }
        /// <summary>
        /// Replaces all extra headers with the single Authorization entry; a null or empty token
        /// leaves the current headers in place.
        /// </summary>
        public override void SetToken(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return;
            }
            if(_options!=null)
            {
                _options.ExtraHeaders = new Dictionary<string, string> { { "Authorization", token } };
                _socket?.SetOptions(_options);
            }
        }

        /// <summary>
        /// Has the message creator wrap the object, stamps the request id, and converts the result
        /// to a JObject for the socket.
        /// </summary>
        private object ToJSON(object message, string reqId)
        {
            IMessage<String> msg = messageCreator.CreateMessage(message);
            msg.requestId = reqId;
            return JObject.FromObject(msg);
        }

        /// <summary>
        /// Uses an empty request id rather than the null that Send uses.
        /// </summary>
        public override void Emit(string eventstr, params object[] args)
        {
            object msg = ToJSON(args, "");
            var emitter = _socket.Emit(eventstr, msg);
        }

        private void OnInnerConnect()
        {
            base.FireOnConnect();
        }
        private void OnInnerDisconnect(object reason)
        {
            base.FireOnDisconnect(reason);
        }
        private void OnInnerTimeout(object reason)
        {
            base.FireOnTimeput(reason);
        }
        private void OnInnerReconnect(object reason)
        {
            base.FireOnReconnect(reason);
        }
        /// <summary>
        /// The raw reason is wrapped in a ChannelError, unlike the other handlers, which pass the
        /// reason through as is.
        /// </summary>
        private void OnInnerError(object reason)
        {
            base.FireOnError(new ChannelError { Error = reason });
        }

        private void OnInnerFault(object reason)
        {
            base.FireOnFault(reason);
        }

    }
}
