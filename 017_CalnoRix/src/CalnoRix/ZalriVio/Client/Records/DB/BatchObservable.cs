using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Throttling;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// Observes the whole records store batch by batch. Activation gives it every record and
    /// channel as they stand; after that each batch update reaches it whole, in the order the
    /// batches were applied, on the task factory rather than on the updating thread.
    /// </summary>
    public class BatchObservable : IDisposable
    {
        private readonly IRecordsDB _db;
        private readonly IPartitionedTaskFactory<Guid> _taskFactory;
        private readonly Queue<BatchEventArgs> _pending = new Queue<BatchEventArgs>();
        private IList<object> _snapshot;
        private bool _draining;
        private volatile bool _activated;
        private Action<IList<object>> _snapshotCallback;
        private Action<BatchEventArgs> _batchCallback;

        internal BatchObservable(RecordsDB db, IObservableLoggerFactory loggerFactory, IPartitionedTaskFactory<Guid> taskFactory)
        {
            _db = db;
            _taskFactory = taskFactory;
        }

        public bool Activated => _activated;

        public BatchObservable OnSnapshot(Action<IList<object>> snapshotCallback)
        {
            _snapshotCallback = snapshotCallback;
            return this;
        }

        public BatchObservable OnBatch(Action<BatchEventArgs> batchCallback)
        {
            _batchCallback = batchCallback;
            return this;
        }

        /// <summary>
        /// Takes the store's state; the snapshot goes out before any batch.
        /// </summary>
        internal void Activate(IList<object> snapshot)
        {
            lock (_pending)
            {
                _snapshot = snapshot;
                _activated = true;
                _draining = true;
            }
            _taskFactory.StartNew(new UserAction(Drain));
        }

        /// <summary>
        /// Batches that arrive before activation or after Dispose are dropped.
        /// </summary>
        public void HandleBatchEvent(BatchEventArgs args)
        {
            if (!_activated)
                return;

            lock (_pending)
            {
                _pending.Enqueue(args);
                if (_draining)
                    return;
                _draining = true;
            }
            _taskFactory.StartNew(new UserAction(Drain));
        }

        private void Drain()
        {
            while (true)
            {
                IList<object> snapshot;
                BatchEventArgs args = null;
                lock (_pending)
                {
                    snapshot = _snapshot;
                    _snapshot = null;
                    if (snapshot == null)
                    {
                        if (_pending.Count == 0)
                        {
                            _draining = false;
                            return;
                        }
                        args = _pending.Dequeue();
                    }
                }

                if (snapshot != null)
                    _snapshotCallback?.Invoke(snapshot);
                else if (_activated)
                    _batchCallback?.Invoke(args);
            }
        }

        public void Dispose()
        {
            _activated = false;
            _db.UnregisterBatchObserver(this);
        }
    }
}
