using System;
using System.ServiceModel;
using AppLoadTimeTracer;

namespace Tracing.Support
{
    /// <summary>
    /// Client of the tracer host's pipe; the callback receives the events once subscribed.
    /// </summary>
    public class TracerServiceClient : DuplexClientBase<ITracerService>, IDisposable
    {
        public TracerServiceClient(Callback callback)
            : this(callback, TimeSpan.FromMinutes(1))
        {
        }

        public TracerServiceClient(Callback callback, TimeSpan timeout)
            : base(new InstanceContext(callback), new NetNamedPipeBinding { OpenTimeout = timeout, SendTimeout = timeout }, new EndpointAddress(TracerServiceInfo.PipeAddress))
        {
        }

        public void Suscribe() => Channel.Subscribe();

        public LoadTimeFullConfig GetCurrentConfig() => Channel.GetCurrentConfig();

        public void StopTracing() => Channel.StopDriverAndService();

        void IDisposable.Dispose()
        {
            if (State == CommunicationState.Faulted)
                Abort();
            else if (State != CommunicationState.Closed)
                Close();
        }
    }
}
