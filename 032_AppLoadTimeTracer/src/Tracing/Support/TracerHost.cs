using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using AppLoadTimeTracer;

namespace Tracing.Support
{
    /// <summary>
    /// Hosts TracerService on the tracer pipe and owns the driver's session: each measurement the
    /// driver reports is sent to every subscribed client, and the last configuration received is
    /// the one traced with.
    /// </summary>
    public class TracerHost : ServiceHost
    {
        private readonly object _lock = new object();
        private readonly Dictionary<IContextChannel, ITracerCallback> _clients = new Dictionary<IContextChannel, ITracerCallback>();
        private readonly TracerSession _session;
        private LoadTimeFullConfig _config;

        public TracerHost()
            : base(typeof(TracerService), new Uri(TracerServiceInfo.PipeAddress))
        {
            AddServiceEndpoint(typeof(ITracerService), new NetNamedPipeBinding(), string.Empty);
            _session = new TracerSession(OnTracerEvent, OnTracerError);
        }

        public int CurrentConnections
        {
            get { lock (_lock) return _clients.Count; }
        }

        /// <summary>
        /// Called inside the client's Subscribe call, so its callback channel is at hand.
        /// </summary>
        public void OnClientConnected(IContextChannel channel)
        {
            var callback = OperationContext.Current.GetCallbackChannel<ITracerCallback>();
            lock (_lock)
                _clients[channel] = callback;
        }

        public void OnClientDisconnected(IContextChannel channel)
        {
            lock (_lock)
                _clients.Remove(channel);
        }

        public void OnConfigUpdated(LoadTimeFullConfig fullConfig)
        {
            lock (_lock)
                _config = fullConfig;
            _session.SetConfig(fullConfig);
            if (fullConfig != null && fullConfig.Enabled)
                _session.Start(true);
            else
                _session.Stop();
        }

        public LoadTimeFullConfig GetCurrentConfig()
        {
            lock (_lock)
                return _config;
        }

        /// <summary>
        /// Stops the driver and closes the host, which ends the process's wait.
        /// </summary>
        public void Stop()
        {
            _session.Stop();
            TracerWrapper.Stop();
            if (State == CommunicationState.Opened)
                Close();
        }

        private void OnTracerEvent(int processId, int eventType, UIntPtr p)
        {
            ITracerCallback[] callbacks;
            lock (_lock)
                callbacks = _clients.Values.ToArray();
            foreach (var callback in callbacks)
            {
                try
                {
                    if ((TracerEvent)eventType == TracerEvent.Loaded)
                        callback.OnLoadTimeMeasured(processId, (int)(uint)p);
                    else if ((TracerEvent)eventType == TracerEvent.Timeout)
                        callback.OnTimeoutReached(processId, (int)(uint)p);
                }
                catch (CommunicationException)
                {
                    // The client went away; its channel's Closed event removes it.
                }
            }
        }

        private void OnTracerError(int errorCode, string error)
        {
            Console.WriteLine($"Tracer error {errorCode}: {error}");
        }
    }
}
