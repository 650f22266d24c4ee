/*
 * Pairs a first-in, first-out queue with a case-insensitive dictionary keyed by RecordId, so
 * records leave in arrival order yet can be found by id while queued.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{

    /// <summary>
    /// Keeps records in arrival order and allows looking them up by record id.
    /// </summary>
    internal class RecordQueue
    {
        private Queue<ZalriVioRecordData> _queue = new Queue<ZalriVioRecordData>();
        /// <summary>
        /// Ids that differ only in letter case share one entry, so a second record with the same id
        /// replaces the lookup entry while both stay in the queue.
        /// </summary>
        private Dictionary<string, ZalriVioRecordData> _recordsById = new Dictionary<string, ZalriVioRecordData>(StringComparer.InvariantCultureIgnoreCase);

        public void EnqueueRange(IEnumerable<ZalriVioRecordData> records)
        {
            foreach (ZalriVioRecordData record in records)
            {
                Enqueue(record);
            }
        }

        public void Enqueue(ZalriVioRecordData record)
        {
            _queue.Enqueue(record);
            // The record is queued before the id is indexed, so a null RecordId makes the
            // dictionary throw with the record already in the queue.
            _recordsById[record.RecordId] = record;
        }

        public ZalriVioRecordData Dequeue()
        {
            // An empty queue throws InvalidOperationException here.
            ZalriVioRecordData record = _queue.Dequeue();
            if (record != null)
            {
                // Removing by id means a queued later duplicate is no longer found: enqueue A and
                // B both with id 1, dequeue A, and Find("1") returns null though B is still
                // queued.
                _recordsById.Remove(record.RecordId);
            }
            return record;
        }

        public ZalriVioRecordData Find(string recordId)
        {
            ZalriVioRecordData record;
            // Leaves record null when the id is not indexed, so Find returns null.
            _recordsById.TryGetValue(recordId, out record);
            return record;
        }

        public int Count
        {
            get { return _queue.Count; }
        }
    }

}
