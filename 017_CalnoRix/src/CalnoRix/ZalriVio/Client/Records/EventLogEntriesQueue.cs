/*
 * Keeps event records in arrival order in a linked list, with a dictionary from each record to its
 * node so that removal does not need a search, and a count per entry type. All three structures
 * change together under syncRoot. ClearEventsEarlierThan walks from the oldest record and stops at
 * the first one not older than the cutoff, so records further along the list are not examined even
 * if they are older.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using CalnoRix.General;
using Infralution.Localization.Wpf;

namespace CalnoRix.ZalriVio.Client.Records
{
	public class EventLogEntriesQueue
	{
        #region Private fields
        
        /// <summary>
        /// Order follows Add calls, oldest first.
        /// </summary>
        private LinkedList<paEventRecord> arrivedRecords = new LinkedList<paEventRecord>();
        /// <summary>
        /// A record added twice gets two list nodes but one index entry, pointing at the newer
        /// node, and its type count rises by two.
        /// </summary>
        private Dictionary<paEventRecord, LinkedListNode<paEventRecord>> nodesIndex
            = new Dictionary<paEventRecord,LinkedListNode<paEventRecord>>();
        private object syncRoot = new object();
        // Type code is the key, 
        // count of events of a given type is the value
        private Dictionary<int, int> typeStatistics = new Dictionary<int, int>();

        #endregion


        #region Public Members

        public void Add(paEventRecord e)
        {
            if (e == null)
            {
                return;
            }
            // The type code is read outside the lock; only the shared collections are touched
            // under it.
            int typeCode = e.EntryType.ToInt();

            lock (syncRoot)
            {
                arrivedRecords.AddLast(e);
                nodesIndex[e] = arrivedRecords.Last;

                int typeCount;
                if (!typeStatistics.TryGetValue(typeCode, out typeCount))
                {
                    typeCount = 0;
                }
                typeCount += 1;
                typeStatistics[typeCode] = typeCount;
            }
        }

        /// <summary>
        /// Returns false for null or for a record not in the index, and then leaves the type counts
        /// alone.
        /// </summary>
        public bool Remove(paEventRecord e)
        {
            if (e == null)
            {
                return false;
            }

            int typeCode = e.EntryType.ToInt();

            lock (syncRoot)
            {
                LinkedListNode<paEventRecord> node;
                if (!nodesIndex.TryGetValue(e, out node))
                {
                    return false;
                }

                nodesIndex.Remove(e);
                arrivedRecords.Remove(node);

                int typeCount;
                if (typeStatistics.TryGetValue(typeCode, out typeCount))
                {
                    // Math.Max keeps the count from going below zero; a type whose count reaches
                    // zero keeps its entry, so GetEventTypeCounts can report zeros.
                    typeCount = Math.Max(0, typeCount - 1);
                    typeStatistics[typeCode] = typeCount;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns every removed record; the order is that of the dictionary keys, which is not
        /// guaranteed to be arrival order.
        /// </summary>
        public List<paEventRecord> Clear()
        {
            List<paEventRecord> result = new List<paEventRecord>();

            lock (syncRoot)
            {
                result.AddRange(nodesIndex.Keys);
                nodesIndex.Clear();
                arrivedRecords.Clear();
                typeStatistics.Clear();
            }

            return result;
        }

        /// <summary>
        /// Example: records received at 10:00, 10:05 and 10:10 with a cutoff of 10:06 return and
        /// remove the first two, and the loop breaks at 10:10.
        /// </summary>
        public List<paEventRecord> ClearEventsEarlierThan(DateTime time)
        {
            List<paEventRecord> result = new List<paEventRecord>();
            lock (syncRoot)
            {
                LinkedListNode<paEventRecord> node = arrivedRecords.First;
                while (node != null)
                {
                    try
                    {
                        paEventRecord e = node.Value;
                        if (e.TimeRecieved < time)
                        {
                            result.Add(e);
                        }
                        else
                        {
                            break;
                        }

                        // The next node is taken before Remove, because removing detaches the
                        // current node from the list and its Next would then be null.
                        node = node.Next;
                        // Remove takes syncRoot again on the same thread, which Monitor allows,
                        // and it also updates the index and the type counts.
                        Remove(e);
                    }
                    catch (Exception ex)
                    {
                        sxTrace.WriteEvent(TraceEventType.Warning, "EventLog Cache", 0,
                            "An error occured while evaluating events retention.\r\n{0}", sxDebug.GetRecursiveException(ex));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A type never seen, or never added, returns 0.
        /// </summary>
        public int GetEventTypeCount(int typeCode)
        {
            int res = 0;
            lock (syncRoot)
            {
                typeStatistics.TryGetValue(typeCode, out res);
            }
            return res;
        }

        /// <summary>
        /// Returns a copy, so callers can read or change it without holding the lock.
        /// </summary>
        public Dictionary<int, int> GetEventTypeCounts()
        {
            Dictionary<int, int> res = new Dictionary<int, int>();

            lock(syncRoot)
            {
                foreach(KeyValuePair<int, int> pair in typeStatistics)
                {
                    res[pair.Key] = pair.Value;
                }
            }
            return res;
        }

        public int Count
        {
            get
            {
                // Counts index entries, not list nodes; the two differ only when a record was
                // added more than once.
                return nodesIndex.Count;
            }
        }

        #endregion
    }
}
