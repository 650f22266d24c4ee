/*
 * Keyed publish/subscribe: handlers register under a string key, and Publish raises them with
 * arguments.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.EventAggregator
{
    public interface IEventAggregator
    {
        void Subscribe(string subscriberKey, EventHandler subscriberEvent);

        void Publish(string subscriberKey, EventArgs e);
    }
}
