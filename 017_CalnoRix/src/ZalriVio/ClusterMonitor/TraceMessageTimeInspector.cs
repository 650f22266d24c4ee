/*
 * Records the UTC time of the most recent outgoing client request; every other hook does nothing
 * and returns null.
 */
using System;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio;
using CalnoRix.Services;
using System.ServiceModel.Description;
using System.Threading;
using System.Collections.Concurrent;
using System.Linq.Expressions;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Used to store the time of last sent message.
    /// </summary>
    public class TraceMessageTimeInspector : IDispatchMessageInspector, IClientMessageInspector
    {
        /// <summary>
        /// Typed as object so Interlocked.Exchange can swap it atomically; it holds a boxed
        /// DateTime, set to construction time before any request is sent.
        /// </summary>
        public Object lastSentMessageTime = default(DateTime);

        public TraceMessageTimeInspector()
        {
            this.lastSentMessageTime = DateTime.UtcNow;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState) { }
        public Object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            // A null request leaves the recorded time unchanged.
            if (request != null)
            {
                DateTime time = DateTime.UtcNow;
                Interlocked.Exchange(ref this.lastSentMessageTime, time);
            }
            return null;
        }

        public Object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState) { }
    }
}
