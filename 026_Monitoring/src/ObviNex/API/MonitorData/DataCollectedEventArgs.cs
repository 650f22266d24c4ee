/*
 * Carries the outcome of one data collection pass to event handlers: the snapshot, whether the
 * last snapshot succeeded, how long the pass took, any exception, when the last successful
 * snapshot was taken, and whether the pass was a full reload. All values are set once in the
 * constructor and only read afterwards.
 */
using System;

namespace ObviNex.API.MonitorData
{
    public class DataCollectedEventArgs<TSnapshot>
    {
        private readonly TSnapshot _Snapshot;
        private readonly bool _IsLastSnapshotSuccessful;
        private readonly TimeSpan _Duration;
        private readonly Exception _Exception;
        private readonly DateTimeOffset? _LastSuccessfulSnapshotTimestamp;
        private readonly bool _IsFullReload;

        /// <summary>
        /// Nothing is validated. The exception defaults to null, the reload flag to false, and the
        /// timestamp may be null.
        /// </summary>
        public DataCollectedEventArgs(TSnapshot snapshot, bool isLastSnapshotSuccessful, DateTimeOffset? lastSuccessfulSnapshotTimestamp, TimeSpan duration, Exception exception = null, bool isFullReload = false)
        {
            _Snapshot = snapshot;
            _IsLastSnapshotSuccessful = isLastSnapshotSuccessful;
            _Duration = duration;
            _Exception = exception;
            _LastSuccessfulSnapshotTimestamp = lastSuccessfulSnapshotTimestamp;
            _IsFullReload = isFullReload;
        }

        public TSnapshot Snapshot
        {
            get { return _Snapshot; }
        }

        public bool IsLastSnapshotSuccessful
        {
            get { return _IsLastSnapshotSuccessful; }
        }

        public TimeSpan Duration
        {
            get { return _Duration; }
        }

        public Exception Exception
        {
            get { return _Exception; }
        }

        public DateTimeOffset? LastSuccessfulSnapshotTimestamp
        {
            get { return _LastSuccessfulSnapshotTimestamp; }
        }

        public bool IsFullReload
        {
            get { return _IsFullReload; }
        }
    }
}
