using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// What one batch update did to the records store: the record events and channel changes in
    /// the order they were applied, and the observables they touched, each named once.
    /// </summary>
    public class BatchEventArgs : EventArgs
    {
        private readonly List<IRecordEventArgs> _events = new List<IRecordEventArgs>();
        private readonly List<ChannelInfo> _addedChannels = new List<ChannelInfo>();
        private readonly List<ChannelInfo> _removedChannels = new List<ChannelInfo>();
        private readonly List<IDBObservable> _dirtyObservables = new List<IDBObservable>();
        private readonly HashSet<IDBObservable> _dirtySet = new HashSet<IDBObservable>();

        public DBTransactionType TransactionType { get; set; }

        public DateTime StartTime { get; set; }

        public Guid ClientId { get; set; }

        public IList<IRecordEventArgs> Events => _events;

        public IList<ChannelInfo> AddedChannels => _addedChannels;

        public IList<ChannelInfo> RemovedChannels => _removedChannels;

        public IEnumerable<IDBObservable> DirtyObserables => _dirtyObservables;

        public void Enqueue(IRecordEventArgs e)
        {
            _events.Add(e);
        }

        public void ChannelAdded(ChannelInfo channel)
        {
            _addedChannels.Add(channel);
        }

        public void ChannelRemoved(ChannelInfo channel)
        {
            _removedChannels.Add(channel);
        }

        public void AddDirtyObservables(IEnumerable<IDBObservable> observables)
        {
            if (observables == null)
                return;
            foreach (var observable in observables)
            {
                if (_dirtySet.Add(observable))
                    _dirtyObservables.Add(observable);
            }
        }
    }
}
