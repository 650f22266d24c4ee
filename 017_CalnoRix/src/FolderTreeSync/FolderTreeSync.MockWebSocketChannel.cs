/*
 * Local web socket channel that, on Connect, hosts itself as a service through the service factory
 * at the local host address plus "/WebSocketMock". Requests arrive through RunAPI, are matched by
 * name against the handlers registered with RegisterHandler, and each handler result is returned
 * as JSON text. Any failure, including an unknown name, comes back as a JSON ErrorTrace carrying
 * the message and stack trace rather than as an exception. Handlers should be registered before
 * requests arrive.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.WebSocket;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization.Debug;

namespace FolderTreeSync
{
    /// <summary>
    /// One instance serves all calls, and calls may run at once on different threads without a
    /// synchronization context.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class MockWebSocketChannel : IWebSocketChannel, IDisposable, IWebSocketMockWithPipeService
    {
        /// <summary>
        /// Maps API names to handlers; the comparer set in the constructor makes lookups ignore
        /// case, so "GetTree" and "gettree" share one entry.
        /// </summary>
        private readonly Dictionary<string, Func<object, object>> handlers;
        private readonly IServiceFactory serviceFactory;
        private IService service;

        public MockWebSocketChannel(IServiceFactory serviceFactory)
        {
            handlers = new Dictionary<string, Func<object, object>>(StringComparer.OrdinalIgnoreCase);
            this.serviceFactory = serviceFactory;
            Url = serviceFactory.LocalHostAddress + "/WebSocketMock";
            // A new GUID per instance, so every channel gets a distinct id.
            ChannelId = Guid.NewGuid().ToString();
        }

        public Dictionary<string, string> QueryString { get; private set; }

        public string Url { get; set; }

        public string ChannelId { get; set; }

        public bool IsConnected { get; set; }

        public TaskCompletionSource<IWebSocketChannel> ConnectionTask { get; set; }

        public WebProxy Proxy { get; set; }

        public AuthenticationSchemes ProxyAuthenticationSchema { get; set; }

        public string OrgId { get; set; }

        public event EventHandler Connected;

        public event EventHandler<object> MessageReceived;

        public event EventHandler<ChannelError> ErrorOccurred;

        public event EventHandler<object> Closed;

        public event EventHandler<ReasonEventArgs> Disconnected;

        public event EventHandler<object> Reconnected;

        public bool Connect()
        {
            // Hosts this object as the service implementation, then raises Connected
            // synchronously; it returns true without checking anything.
            service = serviceFactory.CreateService<IWebSocketMockWithPipeService>(Url, this, null);
            Connected?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool Disconnect()
        {
            // Safe to call before Connect because service may still be null; IsConnected is left
            // untouched.
            service?.Dispose();
            return true;
        }

        public void Dispose()
        {
            service?.Dispose();
        }

        public void SendMessage(string method, params object[] args)
        {
        }

        public void RegisterHandler(string name, Action<object> handler, bool runAsync = false)
        {
        }

        public void RegisterHandler(string name, Func<object, object> handler, bool runAsync = false)
        {
            // A later registration under the same name, ignoring case, replaces the earlier one.
            handlers[name] = handler;
        }

        public void RegisterHandler(string name, Func<object, CancellationToken, Task<object>> handler, bool runAsync = false)
        {
            // Wraps the async handler so it runs on the thread pool and blocks until done, with no
            // cancellation; its exception is rethrown to the caller.
            RegisterHandler(name, new Func<object, object>(arg => Task.Run(() => handler(arg, CancellationToken.None)).GetAwaiter().GetResult()), runAsync);
        }

        public void Broadcast(params object[] args)
        {
        }

        public void RegisterDefaultHandler(Func<object, object> handler)
        {
        }

        string IWebSocketMockWithPipeService.RunAPI(string api, string request)
        {
            try
            {
                Func<object, object> handler;
                // An unknown name throws here, and the catch below turns it into an error JSON
                // reading "Unmapped API".
                if (!handlers.TryGetValue(api, out handler))
                {
                    throw new Exception("Unmapped API");
                }
                // The handler receives the raw request string, not parsed JSON.
                object result = handler(request);
                return ToJson(result);
            }
            catch (Exception ex)
            {
                return ToJson(new ErrorTrace<string, string>(ex.Message, ex.StackTrace));
            }
        }

        private string ToJson(object value)
        {
            // A result that is already a JToken is written as is; any other object is converted
            // with JToken.FromObject first.
            var token = value as JToken;
            if (token != null)
            {
                return token.ToString();
            }
            return JToken.FromObject(value).ToString();
        }

        public void SetOrgId(string orgId)
        {
        }
    }
}
