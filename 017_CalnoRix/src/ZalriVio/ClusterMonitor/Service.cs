/*
 * Wraps an opened ServiceHost so that faults of the host or of any of its channel listeners reach
 * Faulted subscribers, with the host's singleton service instance as the event data. Disposal
 * aborts the host, and ValidateEndpointByState lets callers poll for a faulted state.
 */
using log4net;
using System;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;

namespace ZalriVio.ClusterMonitor
{
    public class Service : ServiceBase
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("ServiceWrapper");
        public Service(ICommunicationObject commObject, string address) : base(commObject, address)
        {
            // The communication object is expected to be a ServiceHost. Its listener faults are
            // hooked here because ServiceBase only watches the host's own Faulted event.
            InitFaultedEvent(Host);
        }

        public ServiceHost Host => commObject as ServiceHost;

        private void InitFaultedEvent(ServiceHost host)
        {
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
            {
                dispatcher.Listener.Faulted += Listener_Faulted;
            }
        }

        private void Listener_Faulted(object sender, EventArgs e)
        {
            OnFaulted();
        }

        protected override void OnDisposing() => Host?.Abort();
        protected override void OnFaulted() => FireFaultedEvent(Host.SingletonInstance);
        public override void ForceFault() => FireFaultedEvent(Host.SingletonInstance);

        public override void ValidateEndpointByState()
        {
            try
            {
                if (Host.State == CommunicationState.Faulted)
                    FireFaultedEvent(Host.SingletonInstance);
            }
            catch (Exception ex)
            {
                // Errors while reading the state are logged and not rethrown, so polling callers
                // are unaffected.
                log.Error("Error while validating service state.", ex);
            }
        }
    }
}
