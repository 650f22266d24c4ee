/*
 * Holds a group of DBUpdate items together with the resource change events they produce, and
 * defers callbacks until the batch is finalized. AddResourceChange stamps each event with the
 * batch's transaction type and a link back to the batch. OnComplete queues callbacks until
 * FinalizeBatch sets the finalized flag, and runs them at once after that. The second class
 * carries a table name, record id and counter name for a counter stress evaluation request.
 */
using CalnoRix.ZalriVio.Client.Observables.DBEvents;

using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// A batch of offline updates, submitted together so they're all broadcast in the same change events.
    /// </summary>
    public class DBUpdateBatch
    {
        public DBUpdateBatch() { ResourceChanges = new List<DBResourceChangeEventArgs>(); }

        public DBUpdateBatch(params DBUpdate[] updates) : this() { this.Updates.AddRange(updates); }

        public DBUpdateBatch(IEnumerable<DBUpdate> updates) : this() { this.Updates.AddRange(updates); }

        public object Tag { get; set; }

        public List<DBUpdate> Updates { get; } = new List<DBUpdate>();

        public DBTransactionType TransactionType { get; internal set; }

        public List<DBResourceChangeEventArgs> ResourceChanges { get; private set; }

        public Guid ClientId { get; set; }

        public void AddResourceChange(DBResourceChangeEventArgs e)
        {
            // Sets the event's transaction type and batch link before storing it, so handlers can
            // reach the batch from the event.
            e.TransactionType = TransactionType;
            e.Batch = this;
            ResourceChanges.Add(e);
        }

        public void OnComplete(Action<object> action, object state = null)
        {
            lock (actionsLock)
            {
                System.Threading.Thread.MemoryBarrier();
                // The flag is checked under the same lock FinalizeBatch uses, so a callback is
                // either queued before finalizing or run directly, never lost.
                if (!batchFinalized)
                {
                    actionsOnComplete.Add(new Tuple<Action<object>, object>(action, state));
                    return;
                }
            }
            // Once finalized, the callback runs synchronously on the caller's thread, outside the
            // lock.
            action(state);
        }

        public void FinalizeBatch()
        {
            lock (actionsLock)
            {
                batchFinalized = true;
                if (actionsOnComplete.Count == 0)
                    return;
            }

            // Iterating outside the lock is possible because, once the flag is set, OnComplete no
            // longer adds to this list.
            foreach (var action in actionsOnComplete)
                action.Item1(action.Item2);
        }

        private bool batchFinalized;
        private object actionsLock = new object();
        private List<Tuple<Action<object>, object>> actionsOnComplete = new List<Tuple<Action<object>, object>>();
    }

    /// <summary>
    /// Event Args for requesting a counter stress evaluation.
    /// </summary>
    public class DelayedCounterStressEvaluationEventArgs : EventArgs
    {
        public DelayedCounterStressEvaluationEventArgs(string tableName, string recordId, string counterName)
        {
            TableName = tableName;
            RecordId = recordId;
            CounterName = counterName;
        }

        public string TableName { get; set; }
        public string RecordId { get; private set; }
        public string CounterName { get; private set; }
    }
}
