/*
 * Buffers add, remove and update events for one observed database resource and hands them to
 * registered callbacks in batches. Activate registers the instance with the records DB, and
 * ActivateInternal stores the initial snapshot and turns on Activated. While active, the Handle
 * methods append events to an ordered buffer guarded by _eventsLock. DispatchEvents swaps out that
 * buffer and any pending snapshot under the same lock, then runs the callbacks outside it while
 * timing the run. Counters in Stats are published to a stats controller when one is registered,
 * and Dispose removes them and deactivates the observable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.Core.Benchmarks;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Stats;
using ZalriVio.ConfigurationModels;
using paCommon.Core.Common;
using log4net;

namespace CalnoRix.ZalriVio.Client.Observables
{
    /// <summary>
    /// Generic over the snapshot item type T and the three event payload types; the On methods
    /// store callbacks and return this so they can be chained before Activate.
    /// </summary>
    public abstract class DBObservable<T, TAdd, TRemove, TUpdate> : IBenchmarkedDBObservable
    {
        private static readonly ILog logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Observables.DBObservable");

        #region Properties

        public ResourceDescriptor ObservedResource { get; private set; }

        public int MaxHistory
        {
            get { return _MaxHistory; }
        }
        public float AverageExecutionTime => _monitor.AverageExecutionTime;

        public float AverageEventsPerCall => _listLength.CalculateAverageListLength;

        public IRecordsDB DB
        {
            get { return _db; }
        }

        public Guid Uuid { get; private set; }

        public DateTime LastRaiseTime { get; set; }

        public bool Activated
        {
            get { return _IsActivated; }
        }

        #endregion Properties

        #region Events

        public event EventHandler DBObservableDispose;

        public ObservableStat Stats { get; private set; }

        #endregion Events

        #region Private fields
        /// <summary>
        /// Window size shared by the two rolling averages below, so AverageExecutionTime and
        /// AverageEventsPerCall cover the same number of recent dispatches.
        /// </summary>
        private readonly int _MaxHistory;
        private RecordsDB  _db;
        private readonly MethodExecutionMonitorSafe _monitor;
        private readonly ListLengthAverageCalculatorSafe _listLength;
        private IObservableLoggerFactory _observableLoggerFactory;
        private PartitionQueue<Guid> _queue;
        private bool _statsEnabled;
        /// <summary>
        /// Set by OnSnapshot; receives the initial snapshot at most once, on the first dispatch
        /// after activation.
        /// </summary>
        public Action<IList<T>> snapshotCallback;
        private Action<TAdd> _addCallback;
        private Action<TRemove> _removeCallback;
        private Action<TUpdate> _updateCallback;
        /// <summary>
        /// When set, the whole batch goes to this handler and the per-event add, remove and update
        /// callbacks are not called.
        /// </summary>
        private Action<OrderedEventBuffer<TAdd, TRemove, TUpdate>> _dispatch;
        /// <summary>
        /// Holds the activation snapshot until the next DispatchEvents takes it and resets it to
        /// null.
        /// </summary>
        private IList<T> _snapshot;
        /// <summary>
        /// Volatile because the Handle methods and DispatchEvents read it without taking
        /// _eventsLock.
        /// </summary>
        private volatile bool _IsActivated;
        private StatModel<ObservableStat> _stat;
        private OrderedEventBuffer<TAdd, TRemove, TUpdate> _events = new OrderedEventBuffer<TAdd, TRemove, TUpdate>();
        /// <summary>
        /// Guards _events, _snapshot and Stats.Buffer so a batch swap and a concurrent enqueue
        /// cannot interleave.
        /// </summary>
        private object _eventsLock = new object();

        #endregion

        #region Activation

        internal
        DBObservable(
            ResourceDescriptor              descriptor,
            RecordsDB                       db,
            IObservableLoggerFactory        observableLoggerFactory,
            IPartitionedTaskFactory<Guid>   taskFactory,
            int                             maxHistory = 10)
        {
            _observableLoggerFactory = observableLoggerFactory;
            _db                      = db;

            ObservedResource         = descriptor;
            _MaxHistory              = maxHistory;
            _listLength              = new ListLengthAverageCalculatorSafe(MaxHistory);
            _monitor                 = new MethodExecutionMonitorSafe(MaxHistory);
            Uuid                     = Guid.NewGuid();
            _statsEnabled            = descriptor.ResourceName == "Events";
            _queue                   = new PartitionQueue<Guid>(taskFactory);
            InitStats();
        }

        private void InitStats()
        {
            var statModelBuilder = new ModelBuilder<ObservableStat>();
            // Keys identify the observable by Uuid, database name and resource query, alongside
            // the mutable Owner, Buffer and TotalEvents values read from the state object.
            statModelBuilder
                    .Module("Observables")
                    .AppendKeyValue("Id", m => Uuid)
                    .AppendKeyValue("DB", m => _db.Name)
                    .AppendKeyValue("Resource", m => ObservedResource.ResourceName)
                    .AppendKeyValue("Prop", m => ObservedResource.IndexProperty)
                    .AppendKeyValue("Key", m => ObservedResource.Key)
                    .AppendKeyValue("Type", m => (int)ObservedResource.QueryType)
                    .AppendKeyValue("Owner", m => m.Owner)
                    .AppendKeyValue("Buffer", m => m.Buffer)
                    .AppendKeyValue("Events", m => m.TotalEvents)
            ;
            _stat = statModelBuilder.BuildStatModel();
            _stat.Level = LogLevel.Debug;
            // Stats is the model's own state instance, so the counters changed by the Handle
            // methods are the values the controller reports.
            Stats = _stat.State;

            // No controller registered means the stat is simply not published; the observable
            // still works.
            IStatsController controller = ServiceDirector.TryGetService<IStatsController>();
            controller?.AddStat(_stat);
        }


        /// <summary>
        /// Any exception from registration is swallowed; SetOwner then does not run and the
        /// observable stays inactive until ActivateInternal is called.
        /// </summary>
        public void Activate()
        {
            try
            {
                _db.ActivateObservable(this);
                SetOwner();
            }
            catch {}
        }

        public void SetOwner()
        {
            // Frame 0 is SetOwner and frame 1 its caller, so when reached through Activate the
            // owner is the type that called Activate; it is recorded only once.
            if (string.IsNullOrEmpty(Stats.Owner)) 
                Stats.Owner = new StackFrame(2).GetMethod().DeclaringType.Name;
        }

        /// <summary>
        /// Example: a lambda target nested privately in a class named Orders, observing resource
        /// Items by PropertyIndex with IndexProperty Status and Key Open, gives
        /// "Orders-Items.Status:Open".
        /// </summary>
        private string BuildCallbackName()
        {
            var sb = new StringBuilder();
            foreach(var callback in new Delegate[] { _dispatch, _addCallback, _removeCallback, _updateCallback })
                if (callback != null && callback.Target != null)
                {
                    var type = callback.Target.GetType();
                    if (type.IsNestedPrivate && type.ReflectedType != null)
                        sb.Append(type.ReflectedType.Name);
                    else
                        sb.Append(type.Name);
                    sb.Append('-');
                    // Only the first callback that has a target contributes a name.
                    break;
                }

            sb.Append(ObservedResource.ResourceName);
            // Query types other than these two add no suffix.
            switch (ObservedResource.QueryType)
            {
                case RecordsDBQueryType.PropertyIndex:
                    sb.AppendFormat(".{0}:{1}", ObservedResource.IndexProperty, ObservedResource.Key);
                    break;

                case RecordsDBQueryType.SeconderyIndex:
                    sb.AppendFormat(".{0}", ObservedResource.Key);
                    break;
            }

            return sb.ToString();
        }
        #endregion Activation

        #region Interface

        void IObservable.OnDispatchQueued() {}

        void IDBObservable.ActivateInternal(IList<object> snapshot)
        {
            // Copies into a typed list; an item that is not a T makes Cast throw and the
            // observable stays inactive.
            _snapshot    = snapshot.Cast<T>().ToList();
            _IsActivated = true;
        }

        internal void HandleAdd(TAdd e)
        {
            // Events that arrive before activation or after Dispose are dropped, not buffered.
            if (!Activated) return;
            // TotalEvents is incremented atomically outside the lock; Buffer is only changed
            // inside it.
            Interlocked.Increment(ref Stats.TotalEvents);

            lock (_eventsLock)
            {
                Stats.Buffer++;
                _events.EnqueueAdd(e);
            }
        }

        internal void HandleRemove(TRemove e)
        {
            if (!Activated) return;
            Interlocked.Increment(ref Stats.TotalEvents);

            lock (_eventsLock)
            {
                Stats.Buffer++;
                _events.EnqueueRemove(e);
            }
        }

        internal virtual void HandleUpdate(TUpdate e)
        {
            if (!Activated) return;
            Interlocked.Increment(ref Stats.TotalEvents);

            lock (_eventsLock)
            {
                Stats.Buffer++;
                _events.EnqueueUpdate(e);
            }
        }

        void IDBObservable.DispatchEvents()
        {
            // Inactive observables deliver nothing, including a pending snapshot.
            if (!Activated) return;

            IList<T> snapshot = null;
            OrderedEventBuffer<TAdd, TRemove, TUpdate> events;


            lock (_eventsLock)
            {
                Stats.Buffer = 0;
                // Taking the whole buffer lets events raised while callbacks run collect in a
                // fresh buffer for the next dispatch.
                events = _events.DequeueAll();
                Interlocked.Increment(ref Stats.TotalEvents);

                snapshot  = _snapshot;
                // Clearing the field ensures the snapshot reaches snapshotCallback only once.
                _snapshot = null;
            }


            // Set on every dispatch, even when the batch is empty.
            LastRaiseTime = DateTime.UtcNow;
            // Empty batches also enter the average, so idle dispatches lower AverageEventsPerCall.
            _listLength.AddListLength(events.Count);

            
            // Callbacks run outside the lock, so slow handlers do not block HandleAdd,
            // HandleRemove or HandleUpdate.
            _monitor.ExecMethod(
                () => Internal_DispatchEvents(snapshot, events));
        }

        private void Internal_DispatchEvents(IList<T> snapshot, OrderedEventBuffer<TAdd, TRemove, TUpdate> events)
        {
            // The snapshot is delivered before that dispatch's events, so handlers see the initial
            // state first.
            if (snapshot != null)
            {
                if (snapshotCallback != null)
                    snapshotCallback(snapshot);
            }

            if (events.Count == 0) return;

            if (_dispatch != null)
            {
                _dispatch(events);
            }
            else
            {
                // Adds go through CallAddCallback, which skips a missing add callback.
                events.Run(CallAddCallback, _removeCallback, _updateCallback);
            }
        }

        public DBObservable<T, TAdd, TRemove, TUpdate> OnSnapshot(Action<IList<T>> snapshotCallback)
        {
            this.snapshotCallback = snapshotCallback;
            return this;
        }

        public DBObservable<T, TAdd, TRemove, TUpdate> OnAdd(Action<TAdd> addCallback)
        {
            this._addCallback = addCallback;
            return this;
        }

        public DBObservable<T, TAdd, TRemove, TUpdate> OnRemove(Action<TRemove> removeCallback)
        {
            this._removeCallback = removeCallback;
            return this;
        }

        public DBObservable<T, TAdd, TRemove, TUpdate> OnUpdate(Action<TUpdate> updateCallback)
        {
            this._updateCallback = updateCallback;
            return this;

        }

        /// <summary>
        /// Setting a batch handler takes precedence over any OnAdd, OnRemove or OnUpdate callbacks.
        /// </summary>
        public DBObservable<T, TAdd, TRemove, TUpdate> OnDispatch(Action<OrderedEventBuffer<TAdd, TRemove, TUpdate>> batchCallback)
        {
            this._dispatch = batchCallback;
            return this;
        }

        public void Dispose()
        {
            // Failure to unregister the stat does not stop deactivation or the dispose event.
            try
            {
                ServiceDirector.TryGetService<IStatsController>()?.RemoveStat(_stat);
            }
            catch { }

            // Cleared before notifying listeners so later Handle calls and dispatches stop at
            // once.
            _IsActivated = false;

            if (DBObservableDispose != null)
                DBObservableDispose(this, EventArgs.Empty);
        }
        #endregion Interface

        #region Partition

        /// <summary>
        /// Returns a copy of the list and empties the original; callers must serialize access
        /// themselves.
        /// </summary>
        private List<TaskType> DequeueList<TaskType>(List<TaskType> queue)
        {
            var clonned = queue.ToList();
            queue.Clear();
            return clonned;
        }

        #endregion

        #region MultiThreads

        /// <summary>
        /// Delegates to a partition queue built from the task factory passed to the constructor.
        /// </summary>
        public void Enqueue(UserAction task)
        {
            _queue.Enqueue(task);
        }

        public UserAction Dequeue(UserAction task)
        {
            return _queue.Dequeue(task);
        }

        #endregion

        #region Dispatcher

        private void CallAddCallback(TAdd e)
        {
            if (_addCallback != null)
                _addCallback(e);
        }

        #endregion

        #region Nested

        /// <summary>
        /// Carries the added, removed and updated items of one batch as three separate lists.
        /// </summary>
        public class DispatchEventArgs
        {
            public DispatchEventArgs(List<TAdd> added, List<TRemove> removed, List<TUpdate> Updated)
            {
                this.Added = added;
                this.Removed = removed;
                this.Updated = Updated;
            }

            public List<TAdd> Added { get; private set; }

            public List<TRemove> Removed { get; private set; }

            public List<TUpdate> Updated { get; private set; }
        }

        #endregion
    }
}
