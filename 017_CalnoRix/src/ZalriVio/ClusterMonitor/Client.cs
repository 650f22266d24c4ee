/*
 * Wraps a TInterface proxy for the monitor and tracks whether it is a remote channel or an
 * in-process object, so that readiness, faults and teardown can go through ServiceBase.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;

namespace ZalriVio.ClusterMonitor
{
    public class Client<TInterface> : ServiceBase, IClient<TInterface>
    {
        public Client(TInterface proxy, ICommunicationObject commObject, string address, TraceMessageTimeInspector messageTimeInspector = null) : base(commObject, address, messageTimeInspector)
        {
            Proxy = proxy;

            // A null communication object marks an in-process proxy, which has no channel state to
            // check.
            IsLocal = commObject == null;
        }

        public TInterface Proxy { get; private set; }

        public bool IsLocal { get; private set; }

        public string ID { get; set; }
        public override bool IsReady => Proxy != null && (IsLocal || base.IsReady);

        protected override void OnDisposing()
        {
            if (!IsLocal)
                Proxy = default(TInterface);

            // Close is tried first. If Close or the base disposal throws, Abort tears the channel
            // down instead.
            try
            {
                commObject?.Close();
                base.OnDisposing();
            }
            catch
            {
                commObject?.Abort();
            }
        }

        protected override void OnFaulted() => FireFaultedEvent(Proxy);
    }
}
