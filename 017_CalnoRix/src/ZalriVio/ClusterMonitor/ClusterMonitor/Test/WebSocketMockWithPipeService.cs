/*
 * Acts as a web socket channel for tests by hosting itself through a service factory at the local
 * host address plus /WebSocketMock. Connect creates that service and raises OnOpen, the only event
 * raised here. Calls arriving through RunAPI are routed by name to handlers registered with
 * AddServerCallHandler. Each result, or the exception thrown, comes back as JSON text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.WebSocket;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization.Debug;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Threading;

namespace ZalriVio.ClusterMonitor.ClusterMonitor.Test
{
    internal class WebSocketMockWithPipeService : IWebSocketMockWithPipeService, IDisposable
    {
        #region Variables
        private IServiceFactory _svcFactory;
        private IService _service;
        private Dictionary<string, string> _queryString;
        private string _url;
        private string _channelId;
        private bool _isConnected;
        private string _orgId;
        /// <summary>
        /// Names match ignoring case, so GetData and getData share one handler, and registering a
        /// name again replaces its handler.
        /// </summary>
        private Dictionary<string, Func<object, object>> _callHandlers = new Dictionary<string, Func<object, object>>(StringComparer.OrdinalIgnoreCase);
        #endregion Variables

        #region Constructuion
        public WebSocketMockWithPipeService(IServiceFactory svcFactory)
        {
            _svcFactory = svcFactory;
            Url = svcFactory.LocalHostAddress + "/WebSocketMock";
            // Each instance gets a fresh random channel id.
            ChannelId = Guid.NewGuid().ToString();
        }
        #endregion Constructuion

        #region IWebSocketChannel Methods
        public Dictionary<string, string> QueryString
        {
            get => _queryString;
            private set => _queryString = value;
        }

        public string Url
        {
            get => _url;
            set => _url = value;
        }

        public string ChannelId
        {
            get => _channelId;
            set => _channelId = value;
        }

        public bool IsConnected
        {
            get => _isConnected;
            set => _isConnected = value;
        }

        public TaskCompletionSource<IWebSocketChannel> ConnectionTask { get; set; }

        public System.Net.WebProxy Proxy { get; set; }

        public string OrgId
        {
            get => _orgId;
            set => _orgId = value;
        }

        public event EventHandler OnOpen;

        public event EventHandler<object> OnMessage;

        public event EventHandler<ChannelError> OnError;

        public event EventHandler<object> OnClose;

        public event EventHandler<ReasonEventArgs> OnChannelClosed;

        public event EventHandler<object> OnConnection;
        #endregion

        #region IWebSocketChannel

        public bool Connect()
        {
            // Registers this instance as the service's implementation. It always returns true; any
            // failure in CreateService propagates as an exception.
            _service = _svcFactory.CreateService<IWebSocketMockWithPipeService>(this.Url, this, null);
            OnOpen?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool TerminateConnection()
        {
            // Terminating before Connect does nothing and still returns true.
            _service?.Dispose();
            return true;
        }

        #endregion IWebSocketChannel

        #region IDisposable
        public void Dispose()
        {
            _service?.Dispose();
        }
        #endregion IDisposable

        #region IWebSocketMockWithPipeService

        /// <summary>
        /// not in use, keeping for backwards compatability only
        /// </summary>
        /// <param name="messageName"></param>
        /// <param name="args"></param>
        public void FireOnMessage(string messageName, params object[] args)
        {

        }

        /// <summary>
        /// Registers nothing, so a call to this name reaches RunAPI unmapped and gets an error
        /// result.
        /// </summary>
        public void AddServerCallHandler(string callName, Action<object> action, bool subscription = false)
        {
            //add another method, with the action doing nothing so that this mock web socket will also work for this function
        }

        public void AddServerCallHandler(string callName, Func<object, object> action, bool subscription = false)
        {
            _callHandlers[callName] = action;
        }

        public void AddServerCallHandler(string callName, Func<object, CancellationToken, Task<object>> action, bool subscription = false)
        {
            // Wraps the async handler in the synchronous form: it runs on the thread pool while
            // the calling thread blocks, and it gets a token that is never cancelled. Its
            // exception is rethrown unwrapped into RunAPI's catch.
            AddServerCallHandler(callName, (o) => Task.Run(() => action(o, CancellationToken.None)).GetAwaiter().GetResult(), subscription);
        }

        /// <summary>
        /// not in use, keeping for backwards compatability only
        /// </summary>
        /// <param name="args"></param>
        public void NotifyObservers(params object[] args)
        {
        }

        /// <summary>
        /// not in use, keeping for backwards compatability only
        /// </summary>
        /// <param name="action"></param>
        public void RegisterObserver(Func<object, object> action)
        {

        }

        string IWebSocketMockWithPipeService.RunAPI(string v, string json)
        {
            try
            {
                // v is the call name; the raw JSON string is passed to the handler unparsed.
                if (!_callHandlers.TryGetValue(v, out var handler))
                {
                    throw new Exception("Unmapped API");
                }

                object result = handler.Invoke(json);
                return FormatResult(result);
            }
            catch (Exception ex)
            {
                // Failures come back as a normal JSON result with message and the stack trace as
                // data, so callers can tell errors apart only by content.
                return FormatResult(new
                {
                    message = ex.Message,
                    data = ex.StackTrace
                });
            }
        }

        private string FormatResult(object result)
        {
            // JToken results keep their own text; any other object is converted to a JToken by
            // Json.NET first.
            return result is JToken token ? token.ToString() : JToken.FromObject(result).ToString();
        }

        public void SendResult(string result)
        {
        }

        #endregion IWebSocketMockWithPipeService
    }
}
