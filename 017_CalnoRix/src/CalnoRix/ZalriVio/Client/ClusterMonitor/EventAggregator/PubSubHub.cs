/*
 * Routes events by string key, with at most one handler per key, which Publish calls directly with
 * the hub as sender.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.EventAggregator
{
    public class PubSubHub : IEventAggregator
    {
        Dictionary<string, EventHandler> _subscriberList;

        public PubSubHub()
        {
            _subscriberList = new Dictionary<string, EventHandler>();
        }

        public void Subscribe(string subscriberKey, EventHandler subscriberEvent)
        {
            if (!_subscriberList.ContainsKey(subscriberKey))
            {
                _subscriberList.Add(subscriberKey, subscriberEvent);
            }
            else
            {
                // Replaces the earlier handler for this key instead of adding to it.
                _subscriberList[subscriberKey] = subscriberEvent;
            }
        }

        public void Publish(string subscriberKey, EventArgs e)
        {
            // Publishing to a key with no subscriber does nothing.
            if (_subscriberList.ContainsKey(subscriberKey))
            {
                _subscriberList[subscriberKey](this, e);
            }
        }
    }
}
