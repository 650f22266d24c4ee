/*
 * Keeps activity events in one shared queue and, for machine records, also in a per-record
 * EventRelation looked up by record Guid. AddEvent and RemoveEvent always update the shared queue
 * first, then the machine relation if the type is Machine. The Get methods return a stored
 * relation or null. GetAllEventsBeforeTime walks the shared queue from its first event.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio;
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Client.Cache.ConsoleActivity.ActivityEventObjects
{
    public class ActivityEventIndex
    {
        private object m_Lock;
        private ActivityEventsQueue m_EventQueue;

        private SynchronizedDictionary<Guid, EventRelation> m_ComputerIndex;
        private SynchronizedDictionary<Guid, EventRelation> m_AccountIndex;
        private SynchronizedDictionary<Guid, EventRelation> m_ExecutableIndex;

        public ActivityEventIndex()
        {
            m_Lock = new object();
            m_EventQueue = new ActivityEventsQueue();
            m_ComputerIndex = new SynchronizedDictionary<Guid, EventRelation>();
            m_AccountIndex = new SynchronizedDictionary<Guid, EventRelation>();
            m_ExecutableIndex = new SynchronizedDictionary<Guid, EventRelation>();
        }

        public void AddEvent(eEntityType type, Guid recordId, ActivityEvent activityEvent)
        {
            // The event enters the shared queue whatever its type, so time-based scans see events
            // of every type.
            m_EventQueue.Insert(activityEvent);

            switch (type)
            {
                case eEntityType.Machine:
                {
                    EventRelation relatedStuff;
                    // The relation is created on the first event for a machine record and stored,
                    // so later events for the same record share its queue.
                    if (!m_ComputerIndex.TryGetValue(recordId, out relatedStuff))
                    {
                        relatedStuff = new EventRelation(recordId);
                        m_ComputerIndex[recordId] = relatedStuff;
                    }

                    relatedStuff.EventsQueue.Insert(activityEvent);
                } break;

                case eEntityType.ProcessGroup:
                {
                } break;

                default:
                    break;
            }
        }

        public void RemoveEvent(eEntityType type, Guid recordId, Guid eventId)
        {
            // Removal from the shared queue happens even if no relation exists for the record; a
            // missing relation just skips the second removal.
            m_EventQueue.Remove(eventId);

            switch (type)
            {
                case eEntityType.Machine:
                {
                    EventRelation relatedStuff;
                    if (m_ComputerIndex.TryGetValue(recordId, out relatedStuff))
                    {
                        relatedStuff.EventsQueue.Remove(eventId);
                    }
                } break;

                case eEntityType.ProcessGroup:
                {
                } break;

                default:
                    break;
            }
        }

        public EventRelation GetComputerEvents(Guid recordId)
        {
            // Stays null when the record has no relation, so callers must check the result before
            // using it.
            EventRelation relatedStuff = null;

            m_ComputerIndex.TryGetValue(recordId, out relatedStuff);

            return relatedStuff;
        }

        public EventRelation GetAccountEvents(Guid recordId)
        {
            EventRelation relatedStuff = null;

            bool result = m_AccountIndex.TryGetValue(recordId, out relatedStuff);

            return relatedStuff;
        }

        public EventRelation GetExecutableEvents(Guid recordId)
        {
            EventRelation relatedStuff = null;

            m_ExecutableIndex.TryGetValue(recordId, out relatedStuff);

            return relatedStuff;
        }

        public List<ActivityEvent> GetAllEventsBeforeTime(DateTime time)
        {
            List<ActivityEvent> eventList = new List<ActivityEvent>();

            ActivityEvent et = m_EventQueue.First();

            // Events at 10:00, 10:05 and 10:10 in queue order with a cutoff of 10:05 return the
            // first two, since CompareTo ≤ 0 keeps equal times. The walk stops at the first later
            // event, so anything after it is not returned.
            while (et != null && et.EventTime.CompareTo(time) <= 0)
            {
                eventList.Add(et);
                et = m_EventQueue.GetAfter(et.Id);
            }

            return eventList;
        }
    }
}
