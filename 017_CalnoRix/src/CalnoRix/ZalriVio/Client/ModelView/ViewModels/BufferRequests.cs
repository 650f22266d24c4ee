/*
 * Buffers pending record change requests in three queues, one each for add, remove and
 * flush-specific changes, each keyed by the record's guid. Add picks the queue from the request's
 * change type. Dequeue collects what each queue's DequeueAll returns into one
 * ChangeRequestCollection with separate add, update and remove lists. HasAddRequest checks the add
 * queue only.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
    public class BufferRequests
    {
        public BufferRequestsQueue AddRequestes { get; set; }
        public BufferRequestsQueue RemoveRequestes { get; set; }
        public BufferRequestsQueue UpdateRequestes { get; set; }
        public int Count
        {
            get
            {
                // The total pending across all three queues, so a caller can test for zero before
                // draining.
                return AddRequestes.Count + RemoveRequestes.Count + UpdateRequestes.Count;
            }
        }

        public BufferRequests()
        {
            AddRequestes = new BufferRequestsQueue();
            RemoveRequestes = new BufferRequestsQueue();
            UpdateRequestes = new BufferRequestsQueue();

        }

        /// <summary>
        /// Any change type other than Add, Remove or FlushSpecific returns false and buffers
        /// nothing.
        /// </summary>
        public bool Add(RecordChangeRequest item)
        {
            switch (item.ChangeType)
            {
                case CacheChangeType.Add:
                    this.AddRequestes[item.oRecord.recordGuid] = item;
                    break;
                case CacheChangeType.Remove:
                    this.RemoveRequestes[item.oRecord.recordGuid] = item;
                    break;
                case CacheChangeType.FlushSpecific:
                    // Flush-specific requests go to the update queue and come out of Dequeue in
                    // the UpdateRequest list.
                    this.UpdateRequestes[item.oRecord.recordGuid] = item;
                    break;
                default:
                    return false;
            }

            return true;
        }

        internal bool HasAddRequest(Guid recordGuid)
        { 
            // only seek in the Add requests
            return AddRequestes[recordGuid] != null;
        }

        public ChangeRequestCollection Dequeue()
        { 
            ChangeRequestCollection changesCollection = new ChangeRequestCollection();
            
            // Each queue feeds its own list, so the order here only decides which queue is drained
            // first.
            changesCollection.AddRequest.AddRange(AddRequestes.DequeueAll());
            changesCollection.UpdateRequest.AddRange(UpdateRequestes.DequeueAll());
            changesCollection.RemoveRequest.AddRange(RemoveRequestes.DequeueAll());
            return changesCollection;
        }

        public void Dispose()
        {
            // Only clears the queues; nothing else is released.
            AddRequestes.Clear();
            RemoveRequestes.Clear();
            UpdateRequestes.Clear();
        }
    }
}
