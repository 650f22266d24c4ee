/*
 * Buffers record events in arrival order and folds an update into the same record's latest queued
 * event when that event is also an update. A drain then yields one update with merged properties
 * instead of several. One lock guards both the queue and a map from record id to that record's
 * most recent queued event. Adding and draining keep the two in step, so the map only ever points
 * at events still in the queue.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema.Properties;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace FolderTreeSync
{
    internal class RecordEventQueue
    {
        private readonly object       m_syncObject              = new object();
        private readonly Queue<RecordEvent> m_events                  = new Queue<RecordEvent>();
        /// <summary>
        /// Holds the last event enqueued for each record id; entries go when that event is drained.
        /// </summary>
        private readonly Dictionary<string, RecordEvent> m_recordIdToLatestEvent = new Dictionary<string, RecordEvent>();

        public void AddEvent(RecordEvent recordEvent)
        {
            string recordId = recordEvent.Data.RecordId;

            lock (m_syncObject)
            {
                // Only update-on-update merges: "update A, update A" queues one event, while
                // "update A, other A, update A" queues three.
                if (recordEvent.EventType == RecordEventType.Update)
                {
                    if (m_recordIdToLatestEvent.TryGetValue(recordId, out RecordEvent latestEventFound))
                    {
                        switch (latestEventFound.EventType)
                        {
                            case RecordEventType.Update:
                                // The queued event is changed in place and the new event object is
                                // never queued.
                                MergeProperites(latestEventFound.Data.Properties, recordEvent.Data.Properties);
                                return;
                        }
                    }
                }

                m_events.Enqueue(recordEvent);
                m_recordIdToLatestEvent[recordId] = recordEvent;
            }
        }

        private static void MergeProperites(PropertyUpdateCollection oldProperties, PropertyUpdateCollection newProperties)
        {
            foreach (var newProperty in newProperties)
            {
                // A null match means the name is new and is appended; otherwise the later value
                // wins, so {x=1} then {x=2,y=3} gives {x=2,y=3}.
                var matchingOldProperty = oldProperties[newProperty.PropertyName];

                if (matchingOldProperty != null)
                {
                    matchingOldProperty.Value = newProperty.Value;
                }
                else
                {
                    oldProperties.Add(newProperty);
                }
            }
        }

        public RecordEventCollection DrainEvents()
        {
            var recordEvents = new RecordEventCollection();

            lock (m_syncObject)
            {
                while(m_events.Count > 0)
                {
                    RecordEvent currentEvent = m_events.Dequeue();
                    string recordId = currentEvent.Data.RecordId;

                    if (m_recordIdToLatestEvent.TryGetValue(recordId, out RecordEvent latestEventFound))
                    {
                        // Reference check: a record with several queued events keeps its map entry
                        // until its last event is dequeued.
                        if (currentEvent == latestEventFound)
                        {
                            m_recordIdToLatestEvent.Remove(recordId);
                        }
                    }

                    // Events come out in enqueue order, and after a full drain both the queue and
                    // the map are empty.
                    recordEvents.Events.Add(currentEvent);
                }
            }

            return recordEvents;
        }
    }
}
