/*
 * Keeps records in first-in, first-out order alongside a case-insensitive index by record id, so a
 * queued record can be looked up without dequeuing it.
 */
namespace FolderTreeSync
{
    using CalnoRix.ZalriVio.Schema;
    using System.Collections.Generic;

    internal class ZalriVioRecordQueue
    {
        private Queue<ZalriVioRecordData> _queue = new Queue<ZalriVioRecordData>();
        private Dictionary<string, ZalriVioRecordData> _recordsById = new Dictionary<string, ZalriVioRecordData>(System.StringComparer.InvariantCultureIgnoreCase);

        public void EnqueueAll(IEnumerable<ZalriVioRecordData> records)
        {
            foreach (var record in records)
            {
                this.Enqueue(record);
            }
        }
        public void Enqueue(ZalriVioRecordData record)
        {
            this._queue.Enqueue(record);
            // When ids repeat, the index keeps the most recently enqueued record.
            this._recordsById[record.RecordId] = record;
        }

        public ZalriVioRecordData Dequeue()
        {
            // Throws InvalidOperationException when the queue is empty, as Queue<T> does.
            var item = this._queue.Dequeue();

            if (item != null)
            {
                this._recordsById.Remove(item.RecordId);
            }

            return item;
        }

        public ZalriVioRecordData GetRecord(string recordId)
        {
            // Returns null for ids not currently indexed.
            _recordsById.TryGetValue(recordId, out var item);
            return item;
        }

        public int Count => this._queue.Count;
    }
}
