/*
 * Shares one queue between producers calling Add and a consumer calling Flush, both under a single
 * lock; Flush drains events in arrival order. A map from record id to that record's newest queued
 * event lets a following update fold into it instead of being queued.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema.Properties;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace ZalriVio.ClusterMonitor.ClusterMonitor.Client
{
    /// <summary>
    /// Queues record events, merging consecutive updates of the same record into the pending one.
    /// </summary>
    internal class RecordEventBuffer
    {
        private readonly object _syncRoot;
        private Queue<RecordEvent> _pendingEvents;
        /// <summary>
        /// Holds only events still in the queue; Flush removes entries as their events leave.
        /// </summary>
        private Dictionary<string, RecordEvent> _latestEventByRecordId;

        public RecordEventBuffer()
        {
            _syncRoot = new object();
            _pendingEvents = new Queue<RecordEvent>();
            _latestEventByRecordId = new Dictionary<string, RecordEvent>();
        }

        public void Add(RecordEvent recordEvent)
        {
            var recordId = recordEvent.Data.RecordId;
            lock (_syncRoot)
            {
                // Merges only an update onto an update: Update(A=1) then Update(B=2, A=3) leaves
                // one queued update with A=3 and B=2. Any other event type in between is queued
                // and breaks the chain.
                if (recordEvent.EventType == RecordEventType.Update
                    && _latestEventByRecordId.TryGetValue(recordId, out var pending)
                    && pending.EventType == RecordEventType.Update)
                {
                    // The queued event is changed in place and the incoming event object is
                    // dropped.
                    MergeProperties(pending.Data.Properties, recordEvent.Data.Properties);
                    return;
                }

                _pendingEvents.Enqueue(recordEvent);
                _latestEventByRecordId[recordId] = recordEvent;
            }
        }

        private static void MergeProperties(PropertyUpdateCollection target, PropertyUpdateCollection source)
        {
            foreach (PropertyUpdate update in (Collection<PropertyUpdate>)source)
            {
                var existing = target[update.PropertyName];
                if (existing != null)
                {
                    existing.Value = update.Value;
                }
                else
                {
                    ((Collection<PropertyUpdate>)target).Add(update);
                }
            }
        }

        public RecordEventCollection Flush()
        {
            var result = new RecordEventCollection();
            lock (_syncRoot)
            {
                while (_pendingEvents.Count > 0)
                {
                    var recordEvent = _pendingEvents.Dequeue();
                    var recordId = recordEvent.Data.RecordId;
                    // Only a record's newest event, the one the map points at, removes its entry,
                    // so the map is empty once the queue is drained.
                    if (_latestEventByRecordId.TryGetValue(recordId, out var latest) && ReferenceEquals(recordEvent, latest))
                    {
                        _latestEventByRecordId.Remove(recordId);
                    }

                    result.Events.Add(recordEvent);
                }
            }

            return result;
        }
    }
}
