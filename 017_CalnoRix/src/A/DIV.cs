/*
 * Provides two record helpers. RecordDataComparer orders record data by a per-table priority that
 * subclasses supply, reverses that order for delete events, and maps event types to ranks.
 * RecordDataQueue is a first-in, first-out queue of record data with an index by record id,
 * ignoring case, for looking up queued records.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;

namespace A
{
    internal abstract partial class RecordDataComparer
    {
        private Dictionary<string, int> tablePriorities;
        /// <summary>
        /// This is called from the base constructor, so overrides run before any derived
        /// constructor body and cannot rely on fields that body sets.
        /// </summary>
        protected abstract Dictionary<string, int> CreateTablePriorities();
        public RecordDataComparer(RecordEventType eventType)
        {
            this.tablePriorities = this.CreateTablePriorities();
            this.eventType = eventType;
        }
        static RecordDataComparer()
        {
            P = CreateEventTypePriorities();
        }
        public static int GetEventTypePriority(RecordEventType eventType)
        {
            int num;
            // Event types missing from the table rank after all four listed ones, at 4.
            if (!P.TryGetValue(eventType, out num))
            {
                num = P.Count;
            }
            return num;
        }
        private static Dictionary<RecordEventType, int> CreateEventTypePriorities()
        {
            return new Dictionary<RecordEventType, int>
            {
                {
                    RecordEventType.retNoEvent,
                    0
                },
                {
                    RecordEventType.retNew,
                    1
                },
                {
                    RecordEventType.retChange,
                    2
                },
                {
                    RecordEventType.retDelete,
                    3
                }
            };
        }
        public int Compare(ZalriVioRecordData first, ZalriVioRecordData second)
        {
            int num;
            // Tables missing from the priorities rank after all known ones. With {A:0, B:1}, table
            // C gets 2.
            if (!this.tablePriorities.TryGetValue(first.TableName, out num))
            {
                num = this.tablePriorities.Count;
            }
            int num2;
            if (!this.tablePriorities.TryGetValue(second.TableName, out num2))
            {
                num2 = this.tablePriorities.Count;
            }
            // For deletes the order is reversed, so in the example A, B, C sorts as C, B, A and
            // later tables are handled first.
            if (this.eventType == RecordEventType.retDelete)
            {
                return num2.CompareTo(num);
            }
            return num.CompareTo(num2);
        }
    }
    internal partial class RecordDataQueue
    {
        private readonly Queue<ZalriVioRecordData> J;
        private readonly Dictionary<string, ZalriVioRecordData> P;
        public RecordDataQueue()
        {
            this.J = new Queue<ZalriVioRecordData>();
            this.P = new Dictionary<string, ZalriVioRecordData>(StringComparer.InvariantCultureIgnoreCase);
        }
        public void EnqueueRange(IEnumerable<ZalriVioRecordData> records)
        {
            foreach (ZalriVioRecordData zalriVioRecordData in records)
            {
                this.Enqueue(zalriVioRecordData);
            }
        }
        public void Enqueue(ZalriVioRecordData record)
        {
            this.J.Enqueue(record);
            // A second record with the same id also stays in the queue, but the index then points
            // to the later one.
            this.P[record.RecordId] = record;
        }
        public ZalriVioRecordData Dequeue()
        {
            // Queue.Dequeue throws InvalidOperationException when the queue is empty.
            ZalriVioRecordData zalriVioRecordData = this.J.Dequeue();
            if (zalriVioRecordData != null)
            {
                this.P.Remove(zalriVioRecordData.RecordId);
            }
            return zalriVioRecordData;
        }
        public ZalriVioRecordData Find(string recordId)
        {
            ZalriVioRecordData result;
            this.P.TryGetValue(recordId, out result);
            return result;
        }
        /// <summary>
        /// Counts queued entries, including repeats of the same record id.
        /// </summary>
        public int Count
        {
            get
            {
                return this.J.Count;
            }
        }
    }
}
