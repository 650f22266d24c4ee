/*
 * Holds received event records in arrival order and keeps per-type counts current, so totals can
 * be read without walking the list. A linked list keeps the order. A dictionary from each record
 * to its list node lets Remove find the node without a search. A dictionary from type code to
 * count is updated on every add and remove. All three collections are changed under one lock
 * object, so each locked operation sees them in step. ClearEventsEarlierThan trims old records
 * from the front, and the visible-count methods walk the list to leave out records that carry a
 * rule id.
 */
using System.Blade.SCOM;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using System;
namespace CalnoRix.ZalriVio.Client.AgentsManagement.EventLog
{
    public class EventLogEntriesQueue
    {
        LinkedList<paEventRecord> eventLogEntries = new LinkedList<paEventRecord>();
        Dictionary<paEventRecord, LinkedListNode<paEventRecord>> eventLogEntryNodeMap = new Dictionary<paEventRecord, LinkedListNode<paEventRecord>>();
        object lockObject = new object();

        // Cache event type counts so we don't iterate over all events to get them.
        Dictionary<int, int> eventTypeCount = new Dictionary<int, int>();

        public void Add(paEventRecord e)
        {
            if (null == e)
            {
                return;
            }
            // The type code is read before the lock is taken; this same code is used to raise that
            // type's cached count.
            int eventType = e.EntryType.ToInt();
            lock (lockObject)
            {
                eventLogEntries.AddLast(e);
                // Adding a record that is already present appends a second node, and the map then
                // points only at the newest node while the type count rises again.
                eventLogEntryNodeMap[e] = eventLogEntries.Last;
                int eventTypeCount;
                if (!this.eventTypeCount.TryGetValue(eventType, out eventTypeCount))
                {
                    eventTypeCount = 0;
                }
                eventTypeCount++;
                this.eventTypeCount[eventType] = eventTypeCount;
            }
        }

        public bool Remove(paEventRecord e)
        {
            if (null == e)
            {
                return false;
            }
            int eventType = e.EntryType.ToInt();
            lock (lockObject)
            {
                LinkedListNode<paEventRecord> node;
                if (!eventLogEntryNodeMap.TryGetValue(e, out node))
                {
                    return false;
                }
                // The map entry and the list node are removed together, so both collections keep
                // the same set of records.
                eventLogEntryNodeMap.Remove(e);
                eventLogEntries.Remove(node);
                int eventTypeCount;
                if (this.eventTypeCount.TryGetValue(eventType, out eventTypeCount))
                {
                    // Clamped at zero, so a type's cached count cannot go below zero.
                    eventTypeCount = Math.Max(0, eventTypeCount - 1);
                    this.eventTypeCount[eventType] = eventTypeCount;
                }
            }
            return true;
        }

        public List<paEventRecord> Clear()
        {
            List<paEventRecord> cleared = new List<paEventRecord>();
            lock (lockObject)
            {
                // Records are copied from the map's keys, so the returned list follows dictionary
                // order, which is not guaranteed to match arrival order.
                cleared.AddRange(eventLogEntryNodeMap.Keys);
                eventLogEntryNodeMap.Clear();
                eventLogEntries.Clear();
                eventTypeCount.Clear();
            }
            return cleared;
        }

        public List<paEventRecord> ClearEventsEarlierThan(DateTime time)
        {
            List<paEventRecord> cleared = new List<paEventRecord>();
            lock (lockObject)
            {
                // Walks from the oldest entry and stops at the first one received at or after
                // time. Only the leading run of older entries is cleared, so an older entry
                // sitting behind a newer one stays in the queue.
                LinkedListNode<paEventRecord> node = eventLogEntries.First;
                while (node != null)
                {
                    try
                    {
                        paEventRecord e = node.Value;
                        if (e.TimeRecieved < time)
                        {
                            cleared.Add(e);
                        }
                        else
                        {
                            break;
                        }
                        // The next node is read before Remove, because removing a node from a
                        // LinkedList detaches it and its Next becomes null. Remove takes the same
                        // lock again, which Monitor allows on the thread that already holds it.
                        node = node.Next;
                        this.Remove(e);
                    }
                    catch (Exception ex)
                    {
                        // An exception while handling an entry is logged as a warning instead of
                        // ending the method.
                        CalnoRix.General.sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "EventLog Cache", 0, "An error occurred while evaluating events retention.\r\n{0}", CalnoRix.General.sxDebug.GetRecursiveException(ex));
                    }
                }
            }
            return cleared;
        }

        public int GetEventTypeCount(int typeCode)
        {
            int count = 0;
            lock (lockObject)
            {
                this.eventTypeCount.TryGetValue(typeCode, out count);
            }
            return count;
        }

        public Dictionary<int, int> GetEventTypeCounts()
        {
            Dictionary<int, int> counts = new Dictionary<int, int>();
            lock (lockObject)
            {
                foreach (var pair in eventTypeCount)
                {
                    // A copy is returned so callers can read it after the lock is released, while
                    // adds and removes go on.
                    counts[pair.Key] = pair.Value;
                }
            }
            return counts;
        }

        public int GetEventsTotalCount()
        {
            int totalCount = 0;
            lock (lockObject)
            {
                foreach (var pair in eventTypeCount)
                {
                    // Sums the cached per-type counts instead of walking the list.
                    totalCount += pair.Value;
                }
            }
            return totalCount;
        }

        public int Count
        {
            get
            {
                return eventLogEntryNodeMap.Count;
            }
        }

        /// <summary>
        /// Gets the number of events that are not hidden by filters.
        /// </summary>
        /// <returns>The number of events that are not hidden by filters.</returns>
        public int GetVisibleCount()
        {
            lock (lockObject)
            {
                int total = 0;
                foreach (paEventRecord record in eventLogEntries)
                {
                    // An entry counts as visible when it has no RuleId. The cached type counts are
                    // not used here because they also include hidden entries.
                    if (!record.RuleId.HasValue)
                    {
                        total++;
                    }
                }
                return total;
            }
        }

        /// <summary>
        /// Gets the number of each event type that are not hidden by filters.
        /// </summary>
        /// <returns>A dictionary mapping event types to counts, only covering events that are not hidden by filters.</returns>
        public Dictionary<int, int> GetVisibleEventTypeCounts()
        {
            lock (lockObject)
            {
                Dictionary<int, int> typeCounts = new Dictionary<int, int>();
                foreach (paEventRecord record in eventLogEntries)
                {
                    // Records with a null EntryType are left out of these counts.
                    if (!record.RuleId.HasValue && null != record.EntryType)
                    {
                        int type = record.EntryType.ToInt();
                        int count;
                        typeCounts[type] = typeCounts.TryGetValue(type, out count) ? count + 1 : 1;
                    }
                }
                return typeCounts;
            }
        }
    }
}
