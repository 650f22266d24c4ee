/*
 * Collects per-operation WCF traffic and latency statistics through a single message inspector
 * that works on both the service side and the client side. BehaviorErrorProvider attaches the
 * inspector to every dispatch runtime and its callback client runtime, and adds WCFErrorHandler;
 * TraceBehaviorProvider attaches it to a client runtime only. Each before-hook returns a
 * Stopwatch, which WCF passes back as the correlation state of the matching after-hook, where it
 * is stopped and recorded. Statistics are gathered only when the MonitorNetworkDiagnostics flag is
 * set, and the static delay values can inject sleeps into every monitored message, or make it
 * throw.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Plain holder pairing a node data accessor with a refresh interval in seconds; it has no
    /// behavior of its own.
    /// </summary>
    internal class OpDataAccessHelper
    {
        public CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors.NodeDataAccessor Acc;
        public float perfRefreshIntervalSec;

        public OpDataAccessHelper()
        {
        }
    }

    /// <summary>
    /// Serves as an endpoint behavior, which registers the inspector on a client runtime, and as a
    /// service behavior, which registers it on every endpoint of a host.
    /// </summary>
    internal class BehaviorErrorProvider : IEndpointBehavior, IServiceBehavior
    {
        /// <summary>
        /// One inspector instance is shared by all runtimes this behavior touches, so its
        /// per-method statistics combine traffic from all of them.
        /// </summary>
        private TraceMessageTimeInspector _owner;

        public BehaviorErrorProvider(TraceMessageTimeInspector owner)
        {
            _owner = owner;
        }

        #region IEndpointBehavior Members

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Message interception happens at the client-side server inspector,
            // so we must maintain a reference to the inspector to register it as a callback    
            clientRuntime.ClientMessageInspectors.Add(_owner);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }
        public void Validate(ServiceEndpoint endpoint)
        {
        }
        #endregion

        #region IServiceBehavior Members

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // WCF calls this while the host opens, so every endpoint the host has by then is
            // covered.
            foreach (ChannelDispatcher d in serviceHostBase.ChannelDispatchers)
            {
                foreach (EndpointDispatcher ep in d.Endpoints)
                {
                    ep.DispatchRuntime.MessageInspectors.Add(_owner);
                    // Registering on the callback client runtime means duplex callbacks sent by
                    // the service are measured as client calls.
                    ep.DispatchRuntime.CallbackClientRuntime.MessageInspectors.Add(_owner);
                    // Inserting at index 0 puts WCFErrorHandler ahead of any error handler already
                    // registered on the channel dispatcher.
                    ep.ChannelDispatcher.ErrorHandlers.Insert(0, new WCFErrorHandler());
                }
            }
        }
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        { 
        }
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        { 
        }
        #endregion

    }

    /// <summary>
    /// Client-only counterpart of BehaviorErrorProvider: it registers the inspector on a client
    /// endpoint and adds no error handler.
    /// </summary>
    internal class TraceBehaviorProvider : IEndpointBehavior
    {
        private TraceMessageTimeInspector _owner;

        public TraceBehaviorProvider(TraceMessageTimeInspector owner)
        {
            _owner = owner;
        }

        #region IEndpointBehavior Members

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Message interception happens at the client-side server inspector,
            // so we must maintain a reference to the inspector to register it as a callback    
            clientRuntime.ClientMessageInspectors.Add(_owner);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }
        public void Validate(ServiceEndpoint endpoint)
        {
        }
        #endregion
    }

    /// <summary>
    /// One instance per service type; it implements both inspector interfaces, so service-side and
    /// client-side traffic feed the same per-method table.
    /// </summary>
    internal class TraceMessageTimeInspector : IDispatchMessageInspector, IClientMessageInspector
    {
        private CalnoRix.ZalriVio.Stats.IStatsController _statsController;
        private string _serviceName;
        /// <summary>
        /// Keyed by operation name, with the "Response" suffix removed, so a request and its reply
        /// share one entry; concurrent dictionary because inspectors run on many threads.
        /// </summary>
        private System.Collections.Concurrent.ConcurrentDictionary<string, CalnoRix.ZalriVio.Stats.StatModel<WCFMethodStat>> _methodStats;

        /// <summary>
        /// Shared placeholder returned when diagnostics are off, so callers never receive null.
        /// </summary>
        private static readonly WCFMethodStat _emptyStats = new WCFMethodStat();
        /// <summary>
        /// Read once, when the type is initialized, so a registry change takes effect only after a
        /// restart.
        /// </summary>
        private static readonly bool _monitorNetworkDiagnostics = CalnoRix.ZalriVio.Utils.ReadOptionsFlagHKLM("MonitorNetworkDiagnostics", false);

        // General purpose perf counter delays
        public static int PerfCounterRequestDelay;
        /// <summary>
        /// Both delays are in milliseconds: 0 means no delay, a positive value sleeps the message
        /// thread, and a negative value makes the message throw.
        /// </summary>
        public static int PerfCounterResponseDelay;

        /// <summary>
        /// TryGetService may yield no controller; GetActionStats then keeps its statistics locally
        /// without registering them.
        /// </summary>
        public TraceMessageTimeInspector(Type service)
        {
            _methodStats = new ConcurrentDictionary<string, CalnoRix.ZalriVio.Stats.StatModel<WCFMethodStat>>();

            _statsController = CalnoRix.Services.ServiceDirector.TryGetService<CalnoRix.ZalriVio.Stats.IStatsController>();

            _serviceName = service.Name;
        }

        /// <summary>
        /// Mutable counters for one operation; request and response counts are updated with
        /// Interlocked because several calls can run at once.
        /// </summary>
        class WCFMethodStat
        {
            public string method;

            public CalnoRix.ZalriVio.Stats.AvgCounter serverLatency;
            public CalnoRix.ZalriVio.Stats.AvgCounter clientLatency;
            public int requests;
            public int responses;
            public CalnoRix.ZalriVio.Stats.MaxCounter maxServerLatency = new CalnoRix.ZalriVio.Stats.MaxCounter();
            public CalnoRix.ZalriVio.Stats.MaxCounter maxClientLatency = new CalnoRix.ZalriVio.Stats.MaxCounter();

            public CalnoRix.ZalriVio.Stats.RateCounter bandwidthIn = new CalnoRix.ZalriVio.Stats.RateCounter();
            public CalnoRix.ZalriVio.Stats.RateCounter bandwidthOut = new CalnoRix.ZalriVio.Stats.RateCounter();
        }

        /// <summary>
        /// Each key holds a lambda over the state object, so values are read at sampling time, not
        /// when the model is built; a "Calc" method in service "ISvc" becomes stat "ISvc.Calc" in
        /// module "net".
        /// </summary>
        private CalnoRix.ZalriVio.Stats.StatModel<WCFMethodStat> CreatePerMethodStatModel(string method)
        {
            var builder = new CalnoRix.ZalriVio.Stats.ModelBuilder<WCFMethodStat>()
              .Module("net")
              .Name(_serviceName + "." + method)
              .AppendKeyValue("Interface", m => _serviceName)
              .AppendKeyValue("Method", m => m.method)
              .AppendKeyValue("ServerLatency", m => m.serverLatency.Sample())
              .AppendKeyValue("ClientLatency", m => m.clientLatency.Sample())
              .AppendKeyValue("LastSvc", m => m.serverLatency.lastValue)
              .AppendKeyValue("LastClient", m => m.clientLatency.lastValue)
              .AppendKeyValue("BandwidthIn", m => m.bandwidthIn.SampleRate())
              .AppendKeyValue("BandwidthOut", m => m.bandwidthOut.SampleRate())
              .AppendKeyValue("MaxSrvLatency", m => m.maxServerLatency.Sample())
              .AppendKeyValue("MaxCltLatency", m => m.maxClientLatency.Sample())
              .AppendKeyValue("req", m => m.requests)
              .AppendKeyValue("res", m => m.responses)
              ;
            CalnoRix.ZalriVio.Stats.StatModel<WCFMethodStat> model = builder.BuildStatModel();
            model.Level = CalnoRix.ZalriVio.Stats.LogLevel.Debug;
            model.State.method = method;
            return model;
        }

        /// <summary>
        /// Derives the operation name from the action header: an action ending in
        /// "/IFoo/GetDataResponse" is cut after the last '/' and loses "Response", giving
        /// "GetData", the same key its request uses.
        /// </summary>
        private WCFMethodStat GetActionStats(Message message)
        {
            if (!_monitorNetworkDiagnostics)
                return _emptyStats;

            string method = message.Headers.Action;
            method = method.Substring(method.LastIndexOf('/') + 1);
            if (method.EndsWith("Response"))
                method = method.Substring(0, method.Length - "Response".Length);

            // Set only when the factory ran in this call, so an entry already in the table is not
            // added to the controller again.
            bool bAdded = false;
            CalnoRix.ZalriVio.Stats.StatModel<WCFMethodStat> model = _methodStats.GetOrAdd(method, delegate (string m)
              {
                  bAdded = true;
                  return CreatePerMethodStatModel(m);
              });

            if (bAdded && _statsController != null)
                _statsController.AddStat(model);

            return model.State;
        }

        #region IDispatchMessageInspector Members

        /// <summary>
        /// A WCF message can be read only once, so a buffered copy is taken, its size is counted as
        /// inbound bandwidth, and the request is replaced with a fresh message built from the
        /// buffer.
        /// </summary>
        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            if (request != null && _monitorNetworkDiagnostics)
            {
                var reqbuf = request.CreateBufferedCopy(Int32.MaxValue);
                request = reqbuf.CreateMessage();
                GetActionStats(request).bandwidthIn.Increment(reqbuf.BufferSize);

                DelayRequest();
            }

            // Returned even when diagnostics are off; it arrives as correlationState in
            // BeforeSendReply and is timed there.
            return System.Diagnostics.Stopwatch.StartNew();
        }

        /// <summary>
        /// Counts the serialized size of the reply as outbound bandwidth and records the server
        /// latency since AfterReceiveRequest; the catch-all keeps any exception here from reaching
        /// the reply pipeline.
        /// </summary>
        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            try
            {
                if (reply == null || !_monitorNetworkDiagnostics)
                    return;

                var reqbuf = reply.CreateBufferedCopy(Int32.MaxValue);
                WCFMethodStat stats = GetActionStats(reply);
                using (var mem = new MemoryStream())
                {
                    // Expensive!!!!
                    reqbuf.WriteMessage(mem);
                    var arr = mem.ToArray();
                    stats.bandwidthOut.Increment(arr.Length);
                }

                // The original reply was consumed by the buffered copy, so it is replaced with a
                // new message built from the buffer.
                reply = reqbuf.CreateMessage();

                var sw = correlationState as Stopwatch;
                // The delay runs before the stopwatch stops, so injected delay is counted in the
                // server latency.
                DelayResponse();
                sw.Stop();
                stats.serverLatency.Append(sw.ElapsedMilliseconds);
                stats.maxServerLatency.Append(sw.ElapsedMilliseconds);
            }
            catch
            {
            }
        }

        #endregion

        #region IClientMessageInspector Members

        /// <summary>
        /// Client side: counts the response, applies the request delay and records the latency of
        /// the stopwatch started in BeforeSendRequest.
        /// </summary>
        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            // This uses the same flag as BeforeSendRequest, so it returns before touching the null
            // correlation state that BeforeSendRequest returns when diagnostics are off.
            if (reply == null || !_monitorNetworkDiagnostics)
                return;

            WCFMethodStat stats = GetActionStats(reply);

            System.Threading.Interlocked.Increment(ref stats.responses);

            DelayRequest();


            var sw = correlationState as Stopwatch;
            sw.Stop();
            stats.clientLatency.Append(sw.ElapsedMilliseconds);
            stats.maxClientLatency.Append(sw.ElapsedMilliseconds);
        }

        /// <summary>
        /// Counts the outgoing request and starts the client latency stopwatch; it returns null
        /// when there is nothing to time.
        /// </summary>
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            if (request == null || !_monitorNetworkDiagnostics)
                return null;

            WCFMethodStat stats = GetActionStats(request);

            System.Threading.Interlocked.Increment(ref stats.requests);

            Stopwatch sw = Stopwatch.StartNew();
            // The stopwatch starts before the delay, so the injected delay is included in the
            // client latency.
            DelayResponse();
            return sw;
        }

        #endregion

        /// <summary>
        /// Blocks the calling WCF thread: 0 returns at once, a negative value throws with a
        /// "blocked" message, and a positive value sleeps for that many milliseconds.
        /// </summary>
        private static void Delay(int milliseconds)
        {
            if (milliseconds == 0)
                return;

            if (milliseconds < 0)
                throw new Exception("Monitors communication is blocked");

            System.Threading.Thread.Sleep(milliseconds);
        }

        private static void DelayRequest()
        {
            Delay(PerfCounterRequestDelay);
        }

        private static void DelayResponse()
        {
            Delay(PerfCounterResponseDelay);
        }
    }

    /// <summary>
    /// Empty type with only a default constructor.
    /// </summary>
    internal class WCFTimeService
    {
        public WCFTimeService()
        {
        }
    }
}
