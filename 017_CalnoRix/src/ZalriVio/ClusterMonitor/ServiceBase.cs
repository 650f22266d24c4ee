/*
 * Holds a WCF communication object with its address and forwards its Faulted and Closed events
 * into the Faulted and Disposed events. These events and disposal are also reported to an optional
 * stats controller. Subclasses supply OnDisposing, OnFaulted, ForceFault and
 * ValidateEndpointByState. Dispose runs teardown once: it unhooks the channel events, then calls
 * OnDisposing, then raises Disposed.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Services;
using System;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using System.Threading;

namespace ZalriVio.ClusterMonitor
{
    public class ServiceBase : IService
    {
        /// <summary>
        /// Null for in-process clients, and every use here checks for that.
        /// </summary>
        protected ICommunicationObject commObject;
        private const string ChannelChannel = "ChannelFault";
        private const string ChannelDispose = "ChannelDispose";
        private const string StatsNetChannel = "net";
        public event EventHandler Disposed;
        public event EventHandler<object> Faulted;

        private TraceMessageTimeInspector MessageInspector { get; set; }
        /// <summary>
        /// Reads the inspector's last sent time, or DateTime.MinValue when no inspector was given.
        /// </summary>
        public DateTime LastTimeMessageSent => (DateTime)(MessageInspector?.lastSentMessageTime ?? DateTime.MinValue);
        /// <summary>
        /// Looked up once per instance and may be null, so every report goes through the
        /// null-conditional operator.
        /// </summary>
        protected readonly IStatsController statsLog = ServiceDirector.TryGetService<IStatsController>();

        public ServiceBase(ICommunicationObject commObject, string address, TraceMessageTimeInspector messageTimeInspector = null)
        {
            MessageInspector = messageTimeInspector;
            this.commObject = commObject;
            if (commObject != null)
            {
                commObject.Faulted += CommObject_Faulted;
                commObject.Closed += CommObject_Closed;
            }
            Address = address;
        }

        public ICommunicationObject CommObject => commObject;

        private void CommObject_Closed(object sender, EventArgs e)
        {
            statsLog?.ReportError(ChannelChannel, StatsNetChannel, "ServiceBase.CommObject_Closed raised.", null, Tuple.Create("Address", (object)Address));
            // A closed channel is surfaced as Disposed even when Dispose was never called.
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        private void CommObject_Faulted(object sender, EventArgs e)
        {
            statsLog?.ReportError(ChannelChannel, StatsNetChannel, "ServiceBase.CommObject_Faulted raised.", null, Tuple.Create("Address", (object)Address));
            OnFaulted();
        }

        public virtual bool IsReady => commObject?.State == CommunicationState.Opened;
        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private int _disposed = 0;
        private string _address;
        private string _id;

        public void Dispose()
        {
            try
            {
                // Exchange sets the flag atomically, so only the first call from any thread runs
                // the teardown and later calls do nothing.
                if (Interlocked.Exchange(ref _disposed, 1) == 0)
                {
                    statsLog?.ReportEvent(ChannelDispose, StatsNetChannel, "ServiceBase.Dispose invoked.", Tuple.Create("Address", (object)Address), Tuple.Create("StackTrace", (object)Environment.StackTrace));
                    if (commObject != null)
                    {
                        // Unhooking before OnDisposing stops a close made there from raising
                        // Disposed a second time through CommObject_Closed.
                        commObject.Faulted -= CommObject_Faulted;
                        commObject.Closed -= CommObject_Closed;
                    }

                    // Failures in OnDisposing are swallowed so that Disposed is still raised.
                    try
                    {
                        OnDisposing();
                    }
                    catch (Exception)
                    {
                    }

                    Disposed?.Invoke(this, EventArgs.Empty);
                    statsLog?.ReportEvent(ChannelDispose, StatsNetChannel, "ServiceBase.Dispose completed.", Tuple.Create("Address", (object)Address));
                }
            }
            catch (Exception ex)
            {
                statsLog?.ReportError(ChannelDispose, StatsNetChannel, "ServiceBase.Dispose failed.", ex, Tuple.Create("Address", (object)Address));
            }
        }

        /// <summary>
        /// The default teardown disposes the communication object when it is IDisposable.
        /// </summary>
        protected virtual void OnDisposing() { (commObject as IDisposable)?.Dispose(); }
        protected virtual void OnFaulted() { }

        /// <summary>
        /// Raises Faulted with caller-supplied data: Client passes its proxy, and Service passes
        /// the host's singleton instance.
        /// </summary>
        protected void FireFaultedEvent(object eventData) => Faulted?.Invoke(this, eventData);

        public void RegisterToDisposeEvent(EventHandler handler)
        {
            // Only the first handler is attached. Once any handler exists, later registrations are
            // ignored.
            if (Disposed != null && Disposed.GetInvocationList().Length > 0)
                return;

            Disposed += handler;
        }

        public void RegisterToFaultedEvent(EventHandler<object> handler)
        {
            if (Faulted != null && Faulted.GetInvocationList().Length > 0)
                return;

            Faulted += handler;
        }

        public virtual void ForceFault() { }

        public virtual void ValidateEndpointByState()
        {

        }
    }
}
