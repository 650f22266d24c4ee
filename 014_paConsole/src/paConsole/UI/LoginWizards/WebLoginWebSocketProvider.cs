/*
 * Runs a localhost WebSocket server that a browser login page connects back to after sign-in, so
 * the local side can hand the page a login token. InitProvider must run first: it reads the port
 * settings, stores the shared WebLoginWebSocketParams, registers the message handlers and binds an
 * HttpListener, trying random ports if the configured one fails. CreateUrl then builds the page
 * address that carries the bound port and the challenge. Start accepts WebSocket upgrades from
 * loopback addresses and hands each one to a receive loop that routes JSON messages by their type
 * to the challenge, acknowledgement and error handlers. Stop closes any open socket and then the
 * listener.
 */
using log4net;
using Newtonsoft.Json;
using paConsole.UI.LoginWizards.WebLogin;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace paConsole.UI.LoginWizards
{
    public class WebLoginWebSocketProvider : IWebLoginWebSocketProvider
    {
        /// <summary>
        /// Shared state, also filled in here: Listener, listenerContext, webSocket and the bound
        /// Port all live on this object, so each handler and cleanup method reads the socket from
        /// it rather than from a parameter.
        /// </summary>
        private WebLoginWebSocketParams context;
        /// <summary>
        /// Maps the "type" field of an incoming JSON message to the method that handles the full
        /// message text.
        /// </summary>
        private Dictionary<string, Func<string, Task>> requestHanlders;
        /// <summary>
        /// Upper bound on bind attempts in CreateListenerWithRetry, counting the first try on the
        /// configured port.
        /// </summary>
        private int MaxPortSearchesAllowed { get; set; }
        /// <summary>
        /// Starts as the configured default and is replaced by a random port after each failed
        /// bind, so after InitProvider it holds the port actually bound.
        /// </summary>
        private int Port { get; set; }

        public WebLoginWebSocketProvider()
        {
        }

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Receive buffer of 4096 bytes; each ReceiveAsync reads at most this many bytes.
        /// </summary>
        private static readonly int bufferSize = 1024 * 4;
        /// <summary>
        /// Applied once per connection in HandleWebSocket, so it limits the whole session, not each
        /// message.
        /// </summary>
        private static readonly TimeSpan TimeoutDuration = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Must be called before CreateUrl, Start or any handler runs, since they all rely on
        /// context and the handler map; it throws if no listener can be bound.
        /// </summary>
        public void InitProvider(WebLoginWebSocketParams context)
        {
            ILoginConfigProvider loginConfigProvider = new LoginConfigProvider();
            MaxPortSearchesAllowed = loginConfigProvider.GetSetMaxPortSearchesAllowed();
            Port = loginConfigProvider.GetSetDefaultPort();

            this.context = context;
            // Set here and again in CreateListener, because the retry loop may end up on a
            // different port than the configured one.
            this.context.Port = Port;

            requestHanlders = new Dictionary<string, Func<string, Task>>
            {
                { "challenge", HandleChallengeRequest },
                { "challengeAck", HandleChallengeAck },
                { "error", HandleError },
            };
            // Binding happens here rather than in Start, so the port is known before CreateUrl
            // builds the address.
            CreateListener();
        }

        public string CreateUrl()
        {
            // The page receives the port to connect back to and the challenge it must echo;
            // HandleChallengeRequest later checks that echo against context.Challange.
            return $"{context.DexUrl}/?port={Port}&challenge={context.Challange}";
        }

        /// <summary>
        /// Exceptions from the accept loop are logged and swallowed, so the returned task completes
        /// normally even on failure.
        /// </summary>
        public async Task Start(CancellationToken token)
        {
            // Run until requested to cancel
            try
            {
                // The token is checked only between accepted requests, because GetContextAsync is
                // not given the token.
                await ListenForRequests(token);
            }
            catch (Exception ex)
            {
                log.Error($"Web Login WebSocket: Error running WebSocket server: {ex.Message}", ex);
            }
        }

        public async Task Stop()
        {
            // The socket is closed before the listener is stopped, so an open client gets a
            // NormalClosure frame first.
            await CleanWebSocket();
            CleanListener();
            log.Debug("Web Login WebSocket: Server stopped completely");
        }

        private void CreateListener()
        {
            log.Debug("Web Login WebSocket: Creating listener...");
            // CreateListenerWithRetry either returns a started listener or throws, which
            // propagates out of InitProvider.
            var (listener, port) = CreateListenerWithRetry();

            context.Port = port;
            if (listener == null)
            {
                throw new Exception("Failed to create listener");
            }
            else
            {
                log.Debug($"Web Login WebSocket: Listener created successfully on port {port}");
                return;
            }
        }        

        /// <summary>
        /// Generate a port number from the safe range 
        /// Use range 49152-65535, this is: RFC 6335, which states that user or private / dynamic ports range is:  Ports 49152-65535. These ports are not reserved or registered by any service, making them suitable for temporary or dynamically assigned purposes intended for private use
        /// </summary>
        /// <returns></returns>
        private int GetRandomPort()
        {
            // Random.Next excludes its upper bound, so the result lies between 49152 and 65534.
            return new Random().Next(49152, 65535);
        }

        private (HttpListener Listener, int Port) CreateListenerWithRetry()
        {
            int attemptCount = 0;

            // With MaxPortSearchesAllowed of 3, the configured port is tried once and two random
            // ports after it, then PortSelectionException is thrown.
            while (attemptCount < MaxPortSearchesAllowed)
            {
                attemptCount++;
                try
                {
                    return TryCreateListener(Port);
                }
                catch (HttpListenerException ex)
                {
                    // Specific error code for when the prefix is invalid
                    if (ex.ErrorCode == 1214 && ex.Message.Equals("The format of the specified network name is invalid"))
                    {
                        log.Error($"Web Login WebSocket: An error occurred while starting the listener: {ex.Message}");
                        throw;
                    }

                    // Log and retry with a different port number
                    log.VerboseFormat($"Web Login WebSocket: HttpListenerException: {ex.Message}", ex);
                    log.Warn($"Web Login WebSocket: Port {Port} is in use, trying a different port...");
                    // The next attempt binds this new port, because TryCreateListener is passed
                    // the Port property.
                    Port = GetRandomPort();
                    log.Debug($"Web Login WebSocket: New port selected: {Port}");
                }
                catch (Exception ex)
                {
                    log.Error($"Web Login WebSocket: Unexpected error while starting server: {ex.Message}", ex);
                    // Errors other than HttpListenerException end the search at once without
                    // trying more ports.
                    throw; // Stops retrying if it's a non-port-related exception
                }
            }
            log.Warn($"Web Login WebSocket: Max port searches reached. Exiting... current port: {Port} search count: {attemptCount}");
            throw new PortSelectionException("Failed to find an available port");
        }

        private (HttpListener Listener, int Port) TryCreateListener(int port)
        {
            var listener = new HttpListener();
            // Binds to localhost only, with a trailing slash as HttpListener prefixes require.
            listener.Prefixes.Add($"http://localhost:{port}/");
            // Stored on the context before Start, so a listener that fails to start stays
            // referenced there until the next attempt replaces it.
            context.Listener = listener;
            // Attempt to start the listener
            context.Listener.Start();
            log.Debug($"Web Login WebSocket: Starting to listen on port {port}");
            return (context.Listener, port);
        }

        private async Task CleanWebSocket()
        {
            if (context == null)
            {
                return;
            }
            // A socket that is closing or already closed is left as is and not nulled.
            if (context.webSocket != null && context.webSocket.State == WebSocketState.Open)
            {
                log.Debug("Web Login WebSocket: Cleaning web socket object...");
                await CloseWebSocketGracefully(WebSocketCloseStatus.NormalClosure, "Server shutting down");
                context.webSocket.Dispose();
                context.webSocket = null;
            }
        }

        private void CleanListener()
        {
            if (context == null)
            {
                return;
            }
            if (context.Listener != null)
            {
                log.Debug("Web Login WebSocket: Cleaning web socket listener...");
                // Stop ends listening and Close releases the listener; clearing the reference lets
                // CleanListener run again without effect.
                context.Listener.Stop();
                context.Listener.Close();
                context.Listener = null;
            }
        }

        private bool AcceptRequest(HttpListenerRequest request)
        {
            var remoteIp = context.listenerContext.Request.RemoteEndPoint.Address;
            if (remoteIp.Equals(IPAddress.Loopback) || remoteIp.Equals(IPAddress.IPv6Loopback))
            {
                return true;
            }
            return false;
        }

        private async Task ListenForRequests(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    log.Debug("Web Login WebSocket: waiting for incoming web socket connection");
                    // Kept on the shared context, which AcceptRequest reads to find the caller's
                    // address.
                    context.listenerContext = await context.Listener.GetContextAsync();
                    if (context.listenerContext.Request.IsWebSocketRequest && AcceptRequest(context.listenerContext.Request))
                    {
                        log.Debug("Web Login WebSocket: WebSocket request received from localhost");
                        // Not awaited, so the loop goes back to waiting for the next connection
                        // while this one is served; errors inside are logged by ProcessWebRequest.
                        _ = ProcessWebRequest(context.listenerContext);
                    }
                    else
                    {
                        // http request must be failed
                        log.Debug("Web Login WebSocket: Non-WebSocket request received - declining");
                        // Plain HTTP requests and non-loopback callers are answered with 400 and
                        // closed, and the loop keeps listening.
                        context.listenerContext.Response.StatusCode = 400;
                        context.listenerContext.Response.Close();
                    }
                }
                catch (ObjectDisposedException)
                {
                    log.Warn("Web Login WebSocket: Listener has been disposed.");
                    // Any exception while waiting, including from a closed listener, ends the loop
                    // instead of spinning on a broken listener.
                    break;
                }
                catch (Exception ex)
                {
                    log.Error($"Web Login WebSocket: Error processing request: {ex.Message}", ex);
                    break;
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                log.Debug("Web Login WebSocket: Cancellation requested, stopping listener.");
            }
        }

        private async Task ProcessWebRequest(HttpListenerContext ConnectionContext)
        {
            try
            {
                // Each accepted connection replaces context.webSocket, which the handlers use to
                // send and close.
                context.webSocket = (await ConnectionContext.AcceptWebSocketAsync(null)).WebSocket;
                log.Debug("Web Login WebSocket: connection established");
                await HandleWebSocket(context.webSocket);
            }
            catch (WebSocketException ex)
            {
                log.Error("Web Login WebSocket: WebSocket error: " + ex.Message, ex);
            }
            catch (Exception ex)
            {
                log.Error("Web Login WebSocket: Unexpected error: " + ex.Message, ex);
            }
        }

        private async Task HandleWebSocket(WebSocket webSocket)
        {
            var buffer = new byte[bufferSize];
            var cts = new CancellationTokenSource();
            // After 30 seconds from connection the token fires, the pending receive is cancelled
            // and the socket is closed as EndpointUnavailable.
            cts.CancelAfter(TimeoutDuration);

            try
            {
                // Ends once the client closes: a close frame has Count 0, the empty text
                // deserializes to null and is skipped, and the state is no longer Open.
                while (webSocket.State == WebSocketState.Open && !cts.IsCancellationRequested)
                {
                    WebSocketReceiveResult result;
                    {
                        log.Debug($"Web Login WebSocket: Waiting for message... socket status = {webSocket.State}");
                        result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), cts.Token);
                        // Only the bytes filled by this one receive are decoded, so each receive
                        // is parsed as a separate JSON message.
                        var message = Encoding.UTF8.GetString(buffer, 0, result.Count);

                        log.Debug($"Web Login WebSocket: Received message: {message}");

                        // Deserialized first into the base type only to read Type; the matching
                        // handler deserializes the same text again into its own shape.
                        var request = JsonConvert.DeserializeObject<WebLoginWebSocketBaseRequest>(message);

                        if (request != null && request.Type != null)
                        {
                            if (requestHanlders.ContainsKey(request.Type) == false)
                            {
                                // An unknown type lands in the general catch below, which closes
                                // the socket with InternalServerError.
                                throw new Exception($"No handler found for request type: {request.Type}");
                            }
                            log.Debug($"Web Login WebSocket: Handling message of type {request.Type}");
                            await requestHanlders[request.Type](message);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                log.Warn($"WebSocket connection timed out");
                await CloseWebSocketGracefully(WebSocketCloseStatus.EndpointUnavailable, "Connection timed out");
            }
            catch (WebSocketException ex)
            {
                log.Error($"WebSocket error: {ex.Message}", ex);
            }
            catch (Exception ex)
            {
                log.Error($"Unexpected error: {ex.Message}", ex);
                if (webSocket.State == WebSocketState.Open)
                {
                    await CloseWebSocketGracefully(WebSocketCloseStatus.InternalServerError, "An unexpected error occurred");
                }
            }
            finally
            {
                if (webSocket.State == WebSocketState.Open)
                {
                    // Called without await, so Dispose on the next line runs before the close
                    // handshake completes.
                    CloseWebSocketGracefully(
                        closeStatus: WebSocketCloseStatus.NormalClosure,
                        statusDescription: "Closing as requested by the client");
                }
                webSocket.Dispose();
            }
        }

        private async Task HandleChallengeRequest(string message)
        {
            log.Debug($"Web Login WebSocket: Handling challenge request");
            var request = JsonConvert.DeserializeObject<WebLoginWebSocketRequest>(message);
            // A mismatched challenge closes the socket with InvalidPayloadData and sends no token.
            if (IsValidChallenge(request.Challenge) == false)
            {
                log.Error($"Web Login WebSocket: Invalid challenge received");
                await CloseWebSocketGracefully(
                        closeStatus: WebSocketCloseStatus.InvalidPayloadData,
                        statusDescription: "Invalid challenge");
                return;
            }
            try
            {
                // Organization changes also send the one-time value and error code; other request
                // kinds send only the token and referral.
                if (context.RequestName == WebLoginWebSocketParams.RequestType.ChangeOrganization)
                {
                    var data = JsonConvert.SerializeObject(new WebLoginChangeOrganizationWebSocketResponse
                    {
                        LoginId = context.JwtToken,
                        Refferrel = context.Refferrel,
                        Ott = context.Ott,
                        Error = context.ErrorCode
                    });
                    log.Debug($"Web Login WebSocket: Sending response");
                    var responseBuffer = new ArraySegment<byte>(Encoding.UTF8.GetBytes(data));
                    // The whole reply goes as one text frame (endOfMessage true); the socket stays
                    // open waiting for the client's challengeAck.
                    await context.webSocket.SendAsync(responseBuffer, WebSocketMessageType.Text, true, CancellationToken.None);
                }
                else
                {
                    var data = JsonConvert.SerializeObject(new WebLoginWebSocketResponse
                    {
                        LoginId = context.JwtToken,
                        Refferrel = context.Refferrel
                    });
                    log.Debug($"Web Login WebSocket: Sending response");
                    var responseBuffer = new ArraySegment<byte>(Encoding.UTF8.GetBytes(data));
                    await context.webSocket.SendAsync(responseBuffer, WebSocketMessageType.Text, true, CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                log.Error($"Web Login WebSocket: Error handling request: {ex.Message}", ex);
                await CloseWebSocketGracefully(
closeStatus: WebSocketCloseStatus.NormalClosure,
statusDescription: "Closing as requested by the client");
            }
        }

        private async Task HandleChallengeAck(string message)
        {
            try
            {
                // The ack carries nothing used beyond its type; receiving it closes the socket
                // normally, which ends the receive loop.
                var request = JsonConvert.DeserializeObject<WebLoginWebSocketAck>(message);
                log.Debug($"Web Login WebSocket: Received ack: {request.Type}");
                await CloseWebSocketGracefully(
closeStatus: WebSocketCloseStatus.NormalClosure,
statusDescription: "Closing as requested by the client");
                return;
            }
            catch (Exception ex)
            {
                log.Error($"Web Login WebSocket: Error handling challenge Ack request: {ex.Message}", ex);
                await CloseWebSocketGracefully(
closeStatus: WebSocketCloseStatus.NormalClosure,
statusDescription: "Closing as requested by the client");
            }
        }

        /// <summary>
        /// A client-reported error is only logged; the socket stays open and the receive loop
        /// continues until timeout or close.
        /// </summary>
        private async Task HandleError(string message)
        {
            try
            {
                log.Debug($"Web Login WebSocket: Handling error request");
                var request = JsonConvert.DeserializeObject<WebLoginWebSocketError>(message);
                log.Error($"Web Login WebSocket: Error received: {request.ErrorMessage}");
                return;
            }
            catch (Exception ex)
            {
                log.Error($"Web Login WebSocket: Error handling challenge Ack request: {ex.Message}", ex);
                await CloseWebSocketGracefully(
closeStatus: WebSocketCloseStatus.NormalClosure,
statusDescription: "Closing as requested by the client");
            }
        }

        private bool IsValidChallenge(Guid challange)
        {
            // Guid equality, so the client must echo exactly the challenge placed in the URL by
            // CreateUrl.
            return challange == context.Challange;
        }

        /// <summary>
        /// Acts on context.webSocket, the most recently accepted socket, and waits without a
        /// cancellation token for the close handshake.
        /// </summary>
        private async Task CloseWebSocketGracefully(WebSocketCloseStatus closeStatus, string statusDescription)
        {
            await context.webSocket.CloseAsync(
                closeStatus: closeStatus,
                statusDescription: statusDescription,
                cancellationToken: CancellationToken.None);
        }
    }
}
